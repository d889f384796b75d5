/*
 * Extension methods over Word content controls and their VSTO wrappers. They lock and unlock
 * controls, read the tag used as the control's identifier, convert picture controls to WPF images,
 * and read or set the size of a picture control's first inline shape. They also build a bracketed
 * one-line summary of a control from its document view model, identifier, type and default value.
 * The VSTO overloads pass their work to the Word object in InnerObject, so both control kinds give
 * the same results.
 */
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Template.Editor.Models;
using Valvobex.Template.Editor.ViewModels;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Word;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Media.Imaging;
using ContentControl = Microsoft.Office.Interop.Word.ContentControl;

namespace Valvobex.Template.Editor.Extensions
{
    public static class ContentControlExtensions
    {
        /// <summary>
        /// With contentOnly true, only the contents are locked and the control itself can still be
        /// deleted. Failures are logged and not rethrown, so callers keep going.
        /// </summary>
        public static void Lock(this ContentControl control, bool contentOnly = false)
        {
            //If its already locked we get "Command is not available." exception
            try
            {
                control.LockContents = true;
                if (!contentOnly)
                    control.LockContentControl = true;
            }
            catch(Exception exc)
            {
                Log.Exception(exc);
            }
        }
        /// <summary>
        /// Mirrors Lock: the contents are unlocked first, then the control unless contentOnly is
        /// set. Exceptions are logged and swallowed.
        /// </summary>
        public static void UnLock(this ContentControl control, bool contentOnly = false)
        {
            try
            {
                control.LockContents = false;
                if (!contentOnly)
                    control.LockContentControl = false;
            }
            catch (Exception exc)
            {
                Log.Exception(exc);
            }
        }

        /// <summary>
        /// Gets the CC identifier/key
        /// </summary>
        /// <param name="vstoControl"></param>
        /// <returns></returns>
        public static string GetId(this ContentControlBase vstoControl)
        {
            return vstoControl.InnerObject.GetId();
        }

        /// <summary>
        /// Gets the CC identifier/key
        /// </summary>
        /// <param name="wordControl"></param>
        /// <returns></returns>
        public static string GetId(this ContentControl wordControl)
        {
            var id = wordControl.Tag;

            // A null, empty or whitespace-only tag comes back as string.Empty, so callers never
            // receive null.
            if (string.IsNullOrWhiteSpace(id))
                return string.Empty;

            return id;
        }

        public static BitmapImage GetWpfImage(this ContentControlBase vstoControl)
        {
            // Any control that is not a picture control returns null instead of throwing.
            var pictureControl = vstoControl as PictureContentControl;
            if (pictureControl == null)
                return null;

            // Copies the control's image into a new Bitmap before converting it to a WPF
            // BitmapImage.
            Bitmap x = new Bitmap(pictureControl.Image);
            return x.ToWpfBitmap();
        }


        internal static string GetSummary(this ContentControlBase cc)
        {
            return cc.InnerObject.GetSummary();
        }

        /// <summary>
        /// Every argument is optional. A view model can be given directly or looked up from docId,
        /// and both missing gives the error text. Example: ccIdOrVbaId "Temp1", picture type,
        /// defVal "x" gives "[CC: refID: Temp1 type:Pict def: x ]".
        /// </summary>
        internal static string GetSummary(
            DocumentViewModel docVm = null,
            string docId = null,
            string ccIdOrVbaId = null,
            WdContentControlType ccType = WdContentControlType.wdContentControlText,
            string defVal = null)
        {
            if (docVm == null && docId == null)
                return "[CC: ERROR: No DocVM!]";
            if (docVm == null)
                docVm = DocumentViewModel.WithId(docId);
            if (docVm == null)
                return "[CC: ERROR: No DocVM!]";

            string refId = string.Empty;
            string val = string.Empty;
            // When the identifier is null or whitespace, the summary carries a vbaID label and no
            // default value.
            if (string.IsNullOrWhiteSpace(ccIdOrVbaId)) // No refID, get by vbaID
            {
                refId = "vbaID:" + ccIdOrVbaId + " ";
            }
            else
            {
                // A supplied defVal is used as is; otherwise the default comes from the document
                // variable stored under the identifier.
                val = "def: " + (defVal == null ? docVm.Variables.GetValue(ccIdOrVbaId): defVal) + " ";
                refId = "refID: " + ccIdOrVbaId + " ";
            }

            string type = string.Empty;
            // Types other than text, picture and rich text give an empty type part.
            switch (ccType)
            {
                case WdContentControlType.wdContentControlText:
                    type = "type:Text ";
                    break;
                case WdContentControlType.wdContentControlPicture:
                    type = "type:Pict ";
                    break;
                case WdContentControlType.wdContentControlRichText:
                    type = "type:Rich ";
                    break;

            }
            return string.Format("[CC: {0}{1}{2}]", refId, type, val);
        }

        internal static string GetSummary(this ContentControl cc)
        {
            // Reaches the view model through the document that owns the control's range. No defVal
            // is passed, so the default comes from the document variables.
            var docVm = cc.Range.Document.GetVm();
            if (docVm == null)
                return "[CC: ERROR: No DocVM!]";
            return GetSummary(docVm, docVm.DocId, cc.GetId(), cc.Type);
        }

        public static string GetTitle(this ContentControlBase contentControl)
        {
            return contentControl.InnerObject.Title;
        }

        public static InlineShape GetPictureShape(this PictureContentControl contentControl)
        {
            // Only the first inline shape in the control's range counts; with none, the result is
            // null.
            var shape = contentControl.Range.InlineShapes.Cast<InlineShape>().FirstOrDefault();
            if (shape == null)
                return null;
            else
                return shape;
        }

        public static Tuple<float, float> GetSize(this PictureContentControl contentControl)
        {
            InlineShape shape = GetPictureShape(contentControl);

            if (shape == null)
                return null;
            // Item1 is the width and Item2 the height, in the order SetSize reads them back.
            return Tuple.Create(shape.Width, shape.Height);
        }

        public static void SetSize(this PictureContentControl contentControl, Tuple<float, float> size)
        {
            InlineShape shape = GetPictureShape(contentControl);
            
            // Does nothing when the control holds no inline shape. The size argument is not
            // checked for null.
            if (shape == null)
                return;
            shape.Width = size.Item1;
            shape.Height = size.Item2;
        }
    }
}
