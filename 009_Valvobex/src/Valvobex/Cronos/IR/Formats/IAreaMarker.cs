using System.Drawing;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// This interface provides a method to update the area of the markers-rect.
    ///
    /// This is mainly to enhance performance of update graphics.
    /// </summary>
    public interface IAreaMarker
    {
        /// <summary>
        /// Gets or sets the area rect.
        /// </summary>
        /// <value> The area rect. </value>
        Rectangle AreaRect { get; set; }
    }
}
