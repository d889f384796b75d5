namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Default is Color.
    /// </summary>
    public enum ColorMode
    {
        Color,
        BlackAndWhite
    }
}
