/*
 * Declares an alarm collection whose add methods build insulation and humidity alarms from air
 * temperatures plus a factor or humidity level, each linked to an isotherm id.
 */
using System.Collections.Generic;

namespace Valvobex.Cronos.IR.Formats
{
    public interface IAlarms
    {
        /// <summary>
        /// The property is get-only but returns a mutable List, so callers can add or remove
        /// entries without the add methods.
        /// </summary>
        List<IAlarm> Alarms { get; }

        void AddInsulationAlarm(string name, double indoorAirTemperature, double outdoorAirTemperature,
            double insulationFactor, int isothermId);

        void AddHumidityAlarm(string name, double atmosphericTemperature, double relativeAirHumidity,
            double relativeHumidityAlarmLevel, int isothermId);

        void UpdateHumidityAlarm(int id);
        void UpdateInsulationAlarm(int id);
        void Clear();
    }
}
