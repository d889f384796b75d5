using Microsoft.Office.Interop.Word;
using Valvobex.Template.Editor.Helpers;
using VstoDocument = Microsoft.Office.Tools.Word.Document;
using ContentControlBase = Microsoft.Office.Tools.Word.ContentControlBase;

namespace Valvobex.Template.Editor.Extensions
{
    public static partial class WordDocumentExtensions
    {
        /// <summary>
        /// The VSTO host item of this Word document.
        /// </summary>
        public static VstoDocument GetVstoDoc(this Document document)
        {
            return Globals.Factory.GetVstoObject(document);
        }

        /// <summary>
        /// The VSTO control of this Word content control.
        /// </summary>
        public static ContentControlBase Get(this ContentControl contentControl)
        {
            return VstoControlHelpers.Get(contentControl);
        }
    }
}
