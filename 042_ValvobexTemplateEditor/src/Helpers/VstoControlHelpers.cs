using System;
using System.Drawing;
using System.Linq;
using Valvobex.Template.Editor.Extensions;
using Microsoft.Office.Tools.Word;
using Word = Microsoft.Office.Interop.Word;

namespace Valvobex.Template.Editor.Helpers
{
    public static class VstoControlHelpers
    {
        /// <summary>
        /// The VSTO control that wraps a Word content control of an open document, or null.
        /// </summary>
        public static ContentControlBase Get(Word.ContentControl contentControl)
        {
            if (contentControl == null)
                return null;
            var vstoDoc = contentControl.Range.Document.GetVstoDoc();
            return vstoDoc.Controls.Cast<object>().OfType<ContentControlBase>().FirstOrDefault(x => x.InnerObject == contentControl);
        }

        /// <summary>
        /// Points (1/72 inch) to screen pixels, vertically or horizontally by the screen's resolution.
        /// </summary>
        public static int ConvertPointsToPixels(float points, bool vertical)
        {
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                var dpi = vertical ? graphics.DpiY : graphics.DpiX;
                return (int)Math.Round(points * dpi / 72f);
            }
        }
    }
}
