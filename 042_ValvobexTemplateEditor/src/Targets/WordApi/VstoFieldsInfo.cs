using System.Collections.Generic;
using System.Linq;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Reporting.Common;
using Valvobex.Template.Editor.Extensions;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Word;

using Document = Microsoft.Office.Tools.Word.Document;
using Field = Valvobex.Atlas.DocXEngine.TemplateParts.Field;
using ContentControl = Microsoft.Office.Interop.Word.ContentControl;

namespace Valvobex.Template.Editor.Targets.WordApi
{
    //This is an accessor class to build a list of fields based on the arrangement of Structured Content
    //Controls in a Word.Document.
    internal class VstoFieldsInfo
    {
        private static void LogMessage(string msg)
        {
            Log.Message(msg);
        }

        /// <summary>
        /// The two dictionaries map the same pairs in opposite directions and must be kept in step.
        /// </summary>
        public Dictionary<Field, ContentControl> FieldCCDict { get; private set; }
        public Dictionary<ContentControl, Field> CCFieldDict { get; private set; }

        public List<Field> Fields { get; private set; }
        public List<ContentControl> ContentControls { get; private set; }

        /// <summary>
        /// Reads every content control of the document; a control whose tag names a field is paired
        /// with it (GUID tags are looked up in the document variables).
        /// </summary>
        public static VstoFieldsInfo Create(Document doc)
        {
            var wordDoc = doc.InnerObject;
            var info = new VstoFieldsInfo
            {
                FieldCCDict = new Dictionary<Field, ContentControl>(),
                CCFieldDict = new Dictionary<ContentControl, Field>(),
                Fields = new List<Field>(),
                ContentControls = wordDoc.ContentControls.Cast<ContentControl>().ToList()
            };

            foreach (var contentControl in info.ContentControls)
            {
                var field = FieldFactory.CreateFromWordId(contentControl.GetId(), wordDoc.FindDocumentVariable);
                if (field == null) continue;

                info.Fields.Add(field);
                info.FieldCCDict[field] = contentControl;
                info.CCFieldDict[contentControl] = field;
            }

            return info;
        }
    }
}
