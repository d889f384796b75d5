using Valvobex.Cronos.Measurements;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Source of each operand of a delta; Unknown is the default and is rejected by IDeltas.Add.
    /// </summary>
    public enum DeltaType
    {
        Unknown,
        Analysis,
        Image,
        Isotherm,
        // Names used by callers in other parts.
        NONE = Unknown,
        MEASUREMENT = Analysis,
        IMAGE = Image,
        Measurement = Analysis,
    }

    //
    // DELTA-T 
    // ΔTmax   = Ttarget - Tamb
    //
    // ΔT      = T1      - Tamb 
    // Example: Units are °C:
    // Tamb    = 26.0 °C
    // Tpos    = 48.2 °C
    // DT      = 22.22 °C (Max analysis with temperature span 26.00 °C – 48.20 °C)
    //
    public interface IDeltaT : IMeasurement
    {
        /// <summary>
        /// ValueMember1 and ValueMember2 pick which statistic of each operand is used.
        /// </summary>
        ValueMember ValueMember1 { get; set; }
        ValueMember ValueMember2 { get; set; }
        DeltaType DeltaType1 { get; set; }
        DeltaType DeltaType2 { get; set; }

        IMeasurement Measurement1 { get; set; }

        IMeasurement Measurement2 { get; set; }

        IRValue Value { get; }
    }
}
