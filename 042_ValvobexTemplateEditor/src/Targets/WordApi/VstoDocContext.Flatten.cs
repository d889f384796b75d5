using System.Linq;
using Microsoft.Office.Tools.Word;

namespace Valvobex.Template.Editor.Targets.WordApi
{
    public partial class VstoDocContext
    {
        /// <summary>
        /// Removes every content control of the document, keeping its content.
        /// </summary>
        public void Flatten()
        {
            foreach (var control in doc.Controls.OfType<ContentControlBase>().ToList())
                new VstoContentControl(control).Flatten();
        }
    }
}
