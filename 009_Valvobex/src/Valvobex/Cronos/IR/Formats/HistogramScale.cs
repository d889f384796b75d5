namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Default is Fixed.
    /// </summary>
    public enum HistogramScale
    {
        Fixed,
        Auto
    }
}
