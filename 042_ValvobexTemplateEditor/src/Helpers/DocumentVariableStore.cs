/*
 * Keeps one store per interop Word document and fills its dictionary of DocumentVariable objects
 * lazily from the document's Variables collection on first access. Get, GetValue and All read only
 * from that cache. Set, Add and Delete change the Word document first and then the cache. Sync
 * compares each cached entry with the document by name, adds any variable the document lacks and
 * overwrites any value that differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Word = Microsoft.Office.Interop.Word;
using VstoDocument = Microsoft.Office.Tools.Word.Document;

namespace Valvobex.Template.Editor.Helpers
{
    /// <summary>
    /// The variables of one Word document, read once and kept in a cache. Writes through Add, Set and
    /// Delete go to the document at once; values changed on the cached variables reach the document
    /// with Sync.
    /// </summary>
    public class DocumentVariableStore
    {
        /// <summary>
        /// GetValue creates a store the first time a document object is asked for, so repeated
        /// ForDocument calls on that object share one cache. The table does not keep the document
        /// alive.
        /// </summary>
        private static readonly ConditionalWeakTable<Word.Document, DocumentVariableStore> stores = new ConditionalWeakTable<Word.Document, DocumentVariableStore>();

        private readonly Word.Document document;
        private Dictionary<string, DocumentVariable> cache;

        private DocumentVariableStore(Word.Document document)
        {
            this.document = document;
        }

        public static DocumentVariableStore ForDocument(Word.Document document)
        {
            return stores.GetValue(document, x => new DocumentVariableStore(x));
        }

        /// <summary>
        /// The VSTO host item is unwrapped, and the store is keyed by its interop document.
        /// </summary>
        public static DocumentVariableStore ForDocument(VstoDocument document)
        {
            return ForDocument(document.InnerObject);
        }

        private Dictionary<string, DocumentVariable> Cache
        {
            get
            {
                // The first read through Cache fills it; variables changed in Word after that are
                // not read again.
                if (cache == null)
                    Load();
                return cache;
            }
        }

        /// <summary>
        /// Writes the cached values that differ from the document's into the document.
        /// </summary>
        public void Sync()
        {
            // Before any read or write the cache is null, so there is nothing to push.
            if (cache == null)
                return;
            foreach (var variable in cache.Values)
            {
                // Find scans the document's variables for every cached entry, so the cost is the
                // cached count times the document's count.
                var wordVariable = Find(variable.Name);
                if (wordVariable == null)
                {
                    object wordValue = variable.Value;
                    document.Variables.Add(variable.Name, ref wordValue);
                }
                else if (wordVariable.Value != variable.Value)
                {
                    wordVariable.Value = variable.Value;
                }
            }
        }

        private void Load()
        {
            // Names are compared ordinally, matching the == in Find, so "Title" and "title" are
            // separate entries.
            cache = new Dictionary<string, DocumentVariable>(StringComparer.Ordinal);
            foreach (Word.Variable variable in document.Variables)
                cache[variable.Name] = new DocumentVariable { Name = variable.Name, Value = variable.Value };
        }

        public IEnumerable<DocumentVariable> All()
        {
            // Returns a copy, so callers can enumerate it while Set or Delete changes the cache.
            return Cache.Values.ToList();
        }

        /// <summary>
        /// Returns null when the document has no variable of that name.
        /// </summary>
        public DocumentVariable Get(string name)
        {
            DocumentVariable variable;
            // A null name gives null instead of letting TryGetValue throw.
            if (name == null || !Cache.TryGetValue(name, out variable))
                return null;
            return variable;
        }

        public string GetValue(string name)
        {
            var variable = Get(name);
            return variable == null ? null : variable.Value;
        }

        /// <summary>
        /// Adds the variable, or sets its value when it exists already.
        /// </summary>
        public DocumentVariable Add(string name, string value)
        {
            return Set(name, value);
        }

        public DocumentVariable Set(string name, string value)
        {
            var wordVariable = Find(name);
            if (wordVariable != null)
            {
                wordVariable.Value = value;
            }
            else
            {
                object wordValue = value;
                document.Variables.Add(name, ref wordValue);
            }

            // A new instance replaces the cached one, so its original value is the value just
            // written and IsModified is false. For example, after Set("a","2") on an entry that
            // was "1", IsModified is false. A DocumentVariable handed out earlier is no longer the
            // cached one.
            var variable = new DocumentVariable { Name = name, Value = value };
            Cache[name] = variable;
            return variable;
        }

        public void Delete(string name)
        {
            var wordVariable = Find(name);
            if (wordVariable != null)
                wordVariable.Delete();
            Cache.Remove(name);
        }

        private Word.Variable Find(string name)
        {
            return document.Variables.Cast<Word.Variable>().FirstOrDefault(x => x.Name == name);
        }
    }
}
