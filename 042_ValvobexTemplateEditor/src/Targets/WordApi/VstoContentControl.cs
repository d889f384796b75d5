/*
 * Wraps a Word Interop content control so the editor can fill it with text, hyperlinks or
 * pictures, change its id, flatten or remove it, and measure picture controls. The control's Tag
 * is the id, read by GetWordId and written by ChangeRefId. Picture work goes through the VSTO
 * control that VstoControlHelpers.Get returns for the same interop object. Both id properties read
 * their value on first use and keep it while it is non-blank.
 */
using System;
using System.Drawing;
using System.IO;
using Valvobex.Atlas.DocXEngine.Targets;
using Valvobex.Template.Editor.Extensions;
using Valvobex.Template.Editor.Helpers;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Word;
using ContentControl = Microsoft.Office.Interop.Word.ContentControl;
using Tuple = System.Tuple;

namespace Valvobex.Template.Editor.Targets.WordApi
{
    /// <summary>
    /// Adapts a Word Interop content control to IContentControl; the control's Tag serves as its
    /// Valvobex id.
    /// </summary>
    public partial class VstoContentControl : WordDocElement, IContentControl
    {
        #region Fields

        private string wordApiId;

        private string valvobexId;

        #endregion

        #region Properties

        public ContentControl WordCC { get; private set; }

        /// <summary>
        /// Reads WordCC.ID on first access and reuses it afterwards; a blank result is read again
        /// on the next access.
        /// </summary>
        public string WordApiId
        {
            get
            {
                if (string.IsNullOrWhiteSpace(wordApiId))
                {
                    wordApiId = WordCC.ID;
                }

                return wordApiId;
            }
        }

        /// <summary>
        /// Caches the Tag from GetWordId. Once a non-blank value is cached, a later ChangeRefId
        /// updates the Tag but not this property.
        /// </summary>
        public string VALVOBEXId
        {
            get
            {
                if (string.IsNullOrWhiteSpace(valvobexId))
                {
                    valvobexId = GetWordId();
                }

                return valvobexId;
            }
        }

        #endregion

        #region  Constructors,Destructors,and Finalizers

        public VstoContentControl(ContentControl contentControl)
        {
            if (contentControl == null)
            {
                throw new ArgumentNullException("contentControl");
            }

            // Object and WordCC hold the same interop control, so base-class operations and this
            // adapter act on one Word element.
            Object = WordCC = contentControl;
        }

        #endregion

        #region IContentControl

        public void ChangeRefId(string newId)
        {
            var id = WordCC.Tag;
            if (string.Equals(newId, id))
            {
                return;
            }

            WordCC.Tag = newId;
        }

        public void FillHyperlink(string text, string link)
        {
            var range = WordCC.Range;
            // The text is written first, so the hyperlink is added over the range holding it and
            // shows the same text.
            range.Text = text;
            range.Document.Hyperlinks.Add(range, link, System.Type.Missing, System.Type.Missing, text);
        }

        /// <summary>
        /// Returns without change when no picture content control stands behind WordCC. The picture
        /// is cloned inside the using block so the loaded image can be disposed. The control's size
        /// is saved before the image is set and restored afterwards, so the picture takes the
        /// control's current size.
        /// </summary>
        public void FillImage(string path, int width, int height, bool fixProportions)
        {
            var control = VstoControlHelpers.Get(WordCC);
            var vstoControl = control as PictureContentControl;
            if (vstoControl == null)
            {
                return;
            }

            vstoControl.InnerObject.UnLock(false);
            Image image = null;
            using (var i = Image.FromFile(path))
            {
                image = (Image) i.Clone();
            }

            var csize = vstoControl.GetSize();
            vstoControl.Image = image;
            vstoControl.SetSize(csize);
            vstoControl.InnerObject.Lock(true);
        }

        /// <summary>
        /// Same steps as the path overload, but the picture is read from source. Only the loaded
        /// image is disposed here, not the stream.
        /// </summary>
        public void FillImage(Stream source, int width, int height, bool fixProportions)
        {
            var control = VstoControlHelpers.Get(WordCC);
            var vstoControl = control as PictureContentControl;
            if (vstoControl == null)
            {
                return;
            }

            Image image = null;
            using (var i = Image.FromStream(source))
            {
                image = (Image) i.Clone();
            }

            vstoControl.InnerObject.UnLock(false);
            var csize = vstoControl.GetSize();
            vstoControl.Image = image;
            vstoControl.SetSize(csize);
            vstoControl.InnerObject.Lock(true);
        }

        public void FillText(string text, string color = null)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                // Blank or null text leaves a single space in the control rather than an empty
                // range.
                WordCC.Range.Text = " ";
            }
            else
            {
                var textOrg = WordCC.Range.Text;
                if (!string.Equals(text, textOrg))
                {
                    WordCC.Range.Text = text;
                }
            }

            if (!string.IsNullOrWhiteSpace(color))
            {
                // The hex color string is converted by WordColor.IntFromHex and applied to the
                // font fill of the whole range.
                WordCC.Range.Font.Fill.ForeColor.RGB = WordColor.IntFromHex(color);
            }
        }

        public string GetWordId()
        {
            return WordCC.Tag;
        }

        public void Flatten()
        {
            // Passing false keeps the contents, so the text stays in the document while the
            // control itself is removed.
            WordCC.Delete(false);
        }

        public override void Remove()
        {
            // The store entry is keyed by the document's id and is removed before the base removal
            // runs.
            var id = WordCC.Range.Document.GetId();
            ControlStore.Remove(id, WordCC);
            base.Remove();
        }

        public int GetHeight()
        {
            // Both size getters return 0 for non-picture controls. Otherwise they convert the
            // picture shape's points to pixels; the width is truncated to int first, and the flag
            // passed differs between the two.
            var control = VstoControlHelpers.Get(WordCC);
            var vstoControl = control as PictureContentControl;
            if (vstoControl == null)
            {
                return 0;
            }

            var heightInPoints = vstoControl.GetPictureShape().Height;
            return VstoControlHelpers.ConvertPointsToPixels(heightInPoints, true);
        }

        public int GetWidth()
        {
            var control = VstoControlHelpers.Get(WordCC);
            var vstoControl = control as PictureContentControl;
            if (vstoControl == null)
            {
                return 0;
            }

            var widthInPoints = (int) vstoControl.GetPictureShape().Width;
            return VstoControlHelpers.ConvertPointsToPixels(widthInPoints, false);
        }

        #endregion
    }
}
