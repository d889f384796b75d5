namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Default is Fixed.
    /// </summary>
    public enum HistogramScale
    {
        Fixed,
        Auto,
        // Names used by callers in other parts.
        Linear,
    }
}
