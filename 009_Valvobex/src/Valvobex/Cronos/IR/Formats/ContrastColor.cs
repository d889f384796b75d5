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
        YCbCr
    }
}
