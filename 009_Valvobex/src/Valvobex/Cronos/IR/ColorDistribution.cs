namespace Valvobex.Cronos.IR
{
    /// <summary>
    /// Default value is TemperatureLinear.
    /// </summary>
    public enum ColorDistribution
    {
        TemperatureLinear,
        HistogramEqualization,
        SignalLinear,
        DDE,
        Ade,
        Entropy,
        PlateauHistogramEq,
        GuidedFilterDDE
    };
}
