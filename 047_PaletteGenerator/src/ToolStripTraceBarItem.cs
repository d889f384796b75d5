/*
 * Hosts a TrackBar as a strip item so it can sit in a ToolStrip or StatusStrip.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;
using System.Security;

namespace Palette_Generator
{
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
    public class ToolStripTraceBarItem : ToolStripControlHost
    {
        /// <summary>
        /// ToolStripControlHost exposes the TrackBar made here through its Control property.
        /// </summary>
        public ToolStripTraceBarItem() : base(new TrackBar())
        {
        }
    }
}
