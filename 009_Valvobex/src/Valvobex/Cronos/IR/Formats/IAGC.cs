/*
 * Exposes a single settable rectangle, AGCRectangle, for implementers to read and replace.
 */
using System.Drawing;

namespace Valvobex.Cronos.IR.Formats
{
    public interface IAGC
    {
        Rectangle AGCRectangle { get; set; }
    }
}
