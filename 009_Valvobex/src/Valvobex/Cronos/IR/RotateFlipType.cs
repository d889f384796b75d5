/*
 * Enumerates rotations and flips as distinct values that are not flags, with alias names mapped
 * onto them.
 */
namespace Valvobex.Cronos.IR
{
    public enum RotateFlipType
    {
        Rotate90,
        Rotate180,
        Rotate270,
        FlipX,
        FlipY,
        // Names used by callers in other parts.
        Rotate90FlipNone = Rotate90,
        Rotate180FlipNone = Rotate180,
        Rotate270FlipNone = Rotate270,
        Rotate0FlipHorizontal = FlipX,
        /// <summary>
        /// Rotate180FlipHorizontal maps to FlipY (value 4), not to a combination of members.
        /// </summary>
        Rotate180FlipHorizontal = FlipY,
    }
}
