/*
 * Flags for mirroring an image horizontally, vertically or both, with many alias names sharing the
 * same bit values.
 */
using System;

namespace Valvobex.Cronos.IR
{
    [Flags]
    public enum MirrorMode
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        // Names used by callers in other parts.
        NoMirror = None,
        HorizontalMirror = Horizontal,
        VerticalMirror = Vertical,
        MirrorNone = None,
        MirrorHorizontal = Horizontal,
        MirrorVertical = Vertical,
        /// <summary>
        /// MirrorBoth is 3, the union of both bits, so HasFlag(Horizontal) and HasFlag(Vertical)
        /// are both true for it.
        /// </summary>
        MirrorBoth = Horizontal | Vertical,
        Off = None,
        /// <summary>
        /// Left maps to Vertical (2) and Top maps to Horizontal (1).
        /// </summary>
        Left = Vertical,
        Top = Horizontal,
    }
}
