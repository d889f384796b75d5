/*
 * Lists color distribution methods, plus alias names that reuse the primary members' values, so an
 * alias compares equal to its primary.
 */
namespace Valvobex.Cronos.IR
{
    public enum ColorDistribution
    {
        TemperatureLinear,
        HistogramEqualization,
        SignalLinear,
        DDE,
        Ade,
        Entropy,
        PlateauHistogramEq,
        GuidedFilterDDE,
        // Names used by callers in other parts.
        DigitalDetailEnhancement = DDE,
        /// <summary>
        /// An alias shares its primary's integer value. Enum.ToString may return either name, and a
        /// switch cannot hold case labels for both.
        /// </summary>
        ADE = Ade,
        PlateauHistogramEqualisation = PlateauHistogramEq,
        Linear = TemperatureLinear,
        LINEAR = TemperatureLinear,
        Temperature_Linear = TemperatureLinear,
        Signal_Linear = SignalLinear,
        Sqrt = HistogramEqualization,
        Gamma = Ade,
        PiecewiseLinear = Entropy,
        Speed = PlateauHistogramEq,
        Aurora = GuidedFilterDDE,
    };
}
