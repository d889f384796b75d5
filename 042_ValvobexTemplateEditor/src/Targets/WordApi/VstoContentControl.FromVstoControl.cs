using Microsoft.Office.Tools.Word;

namespace Valvobex.Template.Editor.Targets.WordApi
{
    public partial class VstoContentControl
    {
        /// <summary>
        /// Wraps the Word content control inside a VSTO control.
        /// </summary>
        public VstoContentControl(ContentControlBase contentControl)
            : this(contentControl == null ? null : contentControl.InnerObject)
        {
        }
    }
}
