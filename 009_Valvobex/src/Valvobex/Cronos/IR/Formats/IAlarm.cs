/*
 * Declares alarm enumerations and three interfaces. IAlarm holds a name and an identifier and
 * composes an IAlarmBeep and an IAlarmTransient as sub-objects.
 */
namespace Valvobex.Cronos.IR.Formats
{
    public enum AlarmCondition
    {
        Below,
        Above,
        Match,
        Invalid
    }

    public enum ArrowType
    {
        Plain,
        Arrow,
        // Names used by callers in other parts.
        None = Plain,
        /// <summary>
        /// FilledArrow shares Arrow's value 1, and None shares Plain's value 0.
        /// </summary>
        FilledArrow = Arrow,
    }

    /// <summary>
    /// Each value is a single bit, so IsoIndication | IsoCoverage is 3 and HasFlag tests each bit
    /// independently; None (0) means neither is set.
    /// </summary>
    [System.Flags]
    public enum AlarmFlags
    {
        None = 0,
        IsoIndication = 1 << 0,
        IsoCoverage = 1 << 1
    }

    public interface IAlarm
    {
        bool IsoIndication { get; set; }
        bool IsoCoverage { get; set; }

        string Name { get; set; }

        IAlarmBeep AlarmBeep { get; set; }
        IAlarmTransient AlarmTransient { get; set; }
        int Identifier { get; set; }
    }

    public interface IAlarmBeep
    {
        bool Visual { get; set; }
        bool Audio { get; set; }
    }

    public interface IAlarmTransient
    {
        long Duration { get; set; }
        double Hysteresis { get; set; }
    }
}
