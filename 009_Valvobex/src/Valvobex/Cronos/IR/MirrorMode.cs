using System;

namespace Valvobex.Cronos.IR
{
    /// <summary>
    /// Flags, so Horizontal | Vertical (3) means both mirrors at once.
    /// </summary>
    [Flags]
    public enum MirrorMode
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2
    }
}
