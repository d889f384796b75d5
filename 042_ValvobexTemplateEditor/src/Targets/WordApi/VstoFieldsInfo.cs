using System.Collections.Generic;
using Valvobex.Atlas.DocXEngine.Exceptions;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Atlas.DocXEngine.UI.Tags;
using Valvobex.Atlas.DocXEngine.Validation;
using Valvobex.Atlas.DocXEngine.ValidationSupport.TagHelpers;
using Valvobex.Reporting.Common;
using Valvobex.Template.Editor.Extensions;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Interop.Word.Extensions;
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
    }
}
