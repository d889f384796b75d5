namespace Valvobex.Cronos.IR
{
    /// <summary>
    /// How a scale range is chosen; the default is Fixed.
    /// </summary>
    public enum ScaleType
    {
        Fixed,
        AutoAdjust,
        Original,
        // Names used by callers in other parts.
        Manual = Fixed,
    }
}
