namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Default is Red.
    /// </summary>
    public enum ContrastColor
    {
        Red,
        Blue,
        Green,
        Yellow,
        Cyan,
        Magenta,
        Gray,
        Palette1,
        Palette2,
        YCbCr,
        // Names used by callers in other parts.
        Grey = Gray,
    }
}
