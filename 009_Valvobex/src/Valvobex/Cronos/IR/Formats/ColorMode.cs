namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Default is Color.
    /// </summary>
    public enum ColorMode
    {
        Color,
        BlackAndWhite,
        // Names used by callers in other parts.
        Bw = BlackAndWhite,
        Thermal = Color,
        FusionColorMonochrome = BlackAndWhite,
    }
}
