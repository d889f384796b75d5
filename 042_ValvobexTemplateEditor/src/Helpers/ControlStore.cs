using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Word;

namespace Valvobex.Template.Editor.Helpers
{
    /// <summary>
    /// The content controls of each open document by tag. A tag is looked up in the document the first
    /// time it is asked for; controls the editor creates or removes afterwards are added or taken out here.
    /// </summary>
    public static class ControlStore
    {
        private static readonly Dictionary<string, Dictionary<string, ControlSet>> documents = new Dictionary<string, Dictionary<string, ControlSet>>();

        public class ControlSet
        {
            public List<ContentControl> Entries { get; } = new List<ContentControl>();
        }

        public static ControlSet GetMany(string docId, string tag)
        {
            var byTag = ForDocument(docId);
            ControlSet set;
            if (!byTag.TryGetValue(tag ?? string.Empty, out set))
            {
                set = new ControlSet();
                set.Entries.AddRange(WordControlHelpers.GetMany(docId, tag));
                byTag[tag ?? string.Empty] = set;
            }
            return set;
        }

        public static void Add(string docId, ContentControl control)
        {
            var set = GetMany(docId, control.Tag);
            if (!set.Entries.Contains(control))
                set.Entries.Add(control);
        }

        public static void Remove(string docId, ContentControl control)
        {
            foreach (var set in ForDocument(docId).Values)
                set.Entries.Remove(control);
        }

        /// <summary>
        /// Forgets what is kept for a document (when it closes).
        /// </summary>
        public static void Clear(string docId)
        {
            documents.Remove(docId);
        }

        private static Dictionary<string, ControlSet> ForDocument(string docId)
        {
            Dictionary<string, ControlSet> byTag;
            if (!documents.TryGetValue(docId ?? string.Empty, out byTag))
            {
                byTag = new Dictionary<string, ControlSet>();
                documents[docId ?? string.Empty] = byTag;
            }
            return byTag;
        }
    }
}
