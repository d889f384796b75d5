/*
 * Maps an external sensor's measured quantity to the unit symbol shown with its value. ResolveUnit
 * reads Quantity and, for temperatures only, the stored _tempUnit. Every other quantity has one
 * fixed symbol, and several quantities share a symbol. The mapping is a plain switch, so a
 * quantity with no case of its own falls to the default branch.
 */
namespace Valvobex.Cronos.IR.Formats
{
    using Valvobex.Cronos.Metadata;

    public partial class ExternalSensorValue
    {
        /// <summary>
        /// The unit symbol of Quantity, as the quantity list (ExternalSensorQuantity) gives it; a
        /// temperature follows the unit SetUnit handed over. A quantity without a unit yields "".
        /// </summary>
        internal string ResolveUnit()
        {
            switch (this.Quantity)
            {
                case ExternalSensorQuantity.Current: return "A";
                case ExternalSensorQuantity.Voltage: return "V";
                // Resistance, reactance and impedance all share the ohm symbol.
                case ExternalSensorQuantity.Resistance:
                case ExternalSensorQuantity.Reactance:
                case ExternalSensorQuantity.Impedance: return "Ω";
                case ExternalSensorQuantity.Conductance: return "S";
                case ExternalSensorQuantity.Capacitance: return "F";
                case ExternalSensorQuantity.Inductance: return "H";
                case ExternalSensorQuantity.ElField: return "V/m";
                case ExternalSensorQuantity.MagField: return "A/m";
                case ExternalSensorQuantity.MagFlux: return "Wb";
                case ExternalSensorQuantity.Charge: return "C";
                case ExternalSensorQuantity.Temperature:
                    // Temperature is the only quantity whose symbol depends on state, namely the
                    // output unit held in _tempUnit.
                    switch (this._tempUnit)
                    {
                        case OutputUnit.Celsius: return "°C";
                        case OutputUnit.Fahrenheit: return "°F";
                        // Kelvin and every output unit other than Celsius or Fahrenheit give K.
                        default: return "K";
                    }
                // Airspeed and speed share m/s.
                case ExternalSensorQuantity.Airspeed:
                case ExternalSensorQuantity.Speed: return "m/s";
                case ExternalSensorQuantity.Time: return "s";
                case ExternalSensorQuantity.Frequency: return "Hz";
                case ExternalSensorQuantity.Mass: return "kg";
                case ExternalSensorQuantity.Force: return "N";
                case ExternalSensorQuantity.Pressure: return "Pa";
                case ExternalSensorQuantity.Momentum: return "J·s";
                case ExternalSensorQuantity.Torque: return "N·m";
                case ExternalSensorQuantity.Acceleration: return "m/s²";
                case ExternalSensorQuantity.Energy: return "J";
                // Power and radiant flux are both given in watts.
                case ExternalSensorQuantity.Power:
                case ExternalSensorQuantity.RadFlux: return "W";
                case ExternalSensorQuantity.Enthalpy: return "kJ/kg";
                // Relative humidity and relative moisture are both shown as a percentage.
                case ExternalSensorQuantity.RelHumidity:
                case ExternalSensorQuantity.RelMoisture: return "%";
                case ExternalSensorQuantity.AbsHumidity: return "g/kg";
                case ExternalSensorQuantity.Distance: return "m";
                case ExternalSensorQuantity.Angle: return "rad";
                case ExternalSensorQuantity.Radioactivity: return "Bq";
                case ExternalSensorQuantity.RadExposure: return "C/kg";
                case ExternalSensorQuantity.RadAbsDose: return "Gy";
                case ExternalSensorQuantity.RadEqDose: return "Sv";
                case ExternalSensorQuantity.MassMassFrac: return "kg/kg";
                case ExternalSensorQuantity.MassVolFrac: return "kg/m³";
                case ExternalSensorQuantity.VolVolFrac: return "m³/m³";
                case ExternalSensorQuantity.LumFlux: return "lm";
                case ExternalSensorQuantity.LumIntensity: return "cd";
                case ExternalSensorQuantity.Illuminance: return "lx";
                // Unlisted quantities fall through to this branch rather than throwing, so callers
                // can append the result to a value without a check.
                default: return "";
            }
        }
    }
}
