/*
 * Models one reading from an external sensor: its quantity, auxiliary mode, measurement kind,
 * value type, precision, flags and raw value bytes. Value decodes the raw bytes according to Type.
 * GetLabel and GetLabelResourceId turn Quantity and Auxiliary into display text or a lookup key,
 * and ResolveMeasInfo supplies a short suffix for the measurement kind. Apart from SetUnit, the
 * members here only read the fields, and disposing drops the reference to the raw byte array.
 */
using Valvobex.Cronos.Metadata;
using Valvobex.IRSdk;
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class ExternalSensorValue : IExternalSensorValue, IDisposable
    {
        private unsafe IImage* _image;

        private ushort _precision;

        private bool _isDifferential;

        private bool _isValid;

        /// <summary>
        /// Quantity, Auxiliary and, for temperature, IsDifferential together choose the text
        /// GetLabel returns and the key GetLabelResourceId builds.
        /// </summary>
        private Valvobex.Cronos.Metadata.ExternalSensorQuantity _quantity;

        private Valvobex.Cronos.Metadata.ExternalSensorAuxiliary _aux;

        /// <summary>
        /// Decides how Value reads _valueData: as a double, as a 32-bit integer, as UTF-8 text or
        /// as the raw array.
        /// </summary>
        private Valvobex.Cronos.Metadata.ExternalSensorValueType _type;

        /// <summary>
        /// Chooses the suffix returned by ResolveMeasInfo.
        /// </summary>
        private Valvobex.Cronos.Metadata.ExternalSensorMeasurementInfo _measurementInfo;

        private string _unit;

        /// <summary>
        /// Written by SetUnit; the Unit getter below goes through ResolveUnit and does not return
        /// _unit directly.
        /// </summary>
        private OutputUnit _tempUnit;

        private string _label;

        /// <summary>
        /// Raw value bytes read by Value starting at offset 0: Double needs at least 8 bytes and
        /// Int32/UInt32 need at least 4, and any bytes beyond those are ignored.
        /// </summary>
        private byte[] _valueData;

        /// <summary>
        /// Clears the reference so the array can be garbage-collected; a second call finds null and
        /// does nothing.
        /// </summary>
        private void ReleaseData()
        {
            if (this._valueData != null)
            {
                this._valueData = null;
            }
        }

        /// <summary>
        /// Has the same effect as ReleaseData and is the branch Dispose(false) takes.
        /// </summary>
        private void FinalizeData()
        {
            if (this._valueData != null)
            {
                this._valueData = null;
            }
        }

        public virtual ushort Precision
        {
            get
            {
                return this._precision;
            }
        }

        public virtual bool IsDifferential
        {
            // U1 marshals the bool as a single byte for interop callers; the same attribute
            // appears on the other bool members and parameters here.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this._isDifferential;
            }
        }

        public virtual bool IsValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this._isValid;
            }
        }

        public virtual Valvobex.Cronos.Metadata.ExternalSensorQuantity Quantity
        {
            get
            {
                return this._quantity;
            }
        }

        public virtual Valvobex.Cronos.Metadata.ExternalSensorAuxiliary Auxiliary
        {
            get
            {
                return this._aux;
            }
        }

        public virtual Valvobex.Cronos.Metadata.ExternalSensorValueType Type
        {
            get
            {
                return this._type;
            }
        }

        public virtual Valvobex.Cronos.Metadata.ExternalSensorMeasurementInfo MeasurementInfo
        {
            get
            {
                return this._measurementInfo;
            }
        }

        public virtual string Unit
        {
            get
            {
                // Computed by ResolveUnit on every read, so the result can differ between reads if
                // whatever it depends on changes.
                return this.ResolveUnit();
            }
        }

        /// <summary>
        /// Decodes _valueData according to Type. UInt32 is read as a signed Int32, so values above
        /// int.MaxValue come back negative. String data is returned as text decoded from UTF-8
        /// bytes. Unknown types return null, and null
        /// or short data throws.
        /// </summary>
        public virtual object Value
        {
            get
            {
                // BitConverter reads in the machine's byte order, so the stored bytes must match
                // that order to give the intended number.
                if (this.Type == Valvobex.Cronos.Metadata.ExternalSensorValueType.Double)
                {
                    return BitConverter.ToDouble(this._valueData, 0);
                }
                // Int32 and UInt32 both skip this block and reach the ToInt32 at the end; for
                // example, bytes FF FF FF FF on a little-endian machine give -1 for either type.
                if (this.Type != Valvobex.Cronos.Metadata.ExternalSensorValueType.UInt32 && this.Type != Valvobex.Cronos.Metadata.ExternalSensorValueType.Int32)
                {
                    if (this.Type == Valvobex.Cronos.Metadata.ExternalSensorValueType.String)
                    {
                        // An empty array gives an empty string, and invalid UTF-8 sequences become
                        // replacement characters instead of throwing.
                        return Encoding.UTF8.GetString(this._valueData);
                    }
                    if (this.Type == Valvobex.Cronos.Metadata.ExternalSensorValueType.Blob)
                    {
                        // Returns the same array instance held in _valueData, so a caller that
                        // writes into it changes what later reads return.
                        return this._valueData;
                    }
                    return null;
                }
                return BitConverter.ToInt32(this._valueData, 0);
            }
        }

        /// <summary>
        /// Stores the chosen output unit.
        /// </summary>
        internal void SetUnit(OutputUnit unit)
        {
            this._tempUnit = unit;
        }

        /// <summary>
        /// Builds a key of the form Quantity|Auxiliary from the enum names, e.g. Current with DC
        /// gives "Current|DC"; a numeric value with no named member shows up as its number.
        /// </summary>
        internal string GetLabelResourceId()
        {
            string auxiliaryName = this.Auxiliary.ToString();
            string separator = "|";
            return this.Quantity.ToString() + separator + auxiliaryName;
        }

        /// <summary>
        /// Switches on Quantity first and, for Current, Voltage, Frequency, Power, Temperature and
        /// Moisture, then on Auxiliary. When abbreviation is true it returns the short form, which
        /// often drops the quantity: Voltage with AC gives "Voltage AC" or just "AC", and "DC" is
        /// the same short label for Current, Voltage, Frequency and Power.
        /// </summary>
        internal string GetLabel([MarshalAs(UnmanagedType.U1)] bool abbreviation)
        {
            string result;
            switch (this.Quantity)
            {
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Current:
                    switch (this.Auxiliary)
                    {
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.DC:
                            result = ((!abbreviation) ? "Current DC" : "DC");
                            break;
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.AC:
                            result = ((!abbreviation) ? "Current AC" : "AC");
                            break;
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.AC_DC:
                            result = ((!abbreviation) ? "Current AC+DC" : "AC+DC");
                            break;
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.VFD:
                            result = ((!abbreviation) ? "Variable Frequency Drives" : "VFD");
                            break;
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.THD:
                            result = ((!abbreviation) ? "Total Harmonic Mode" : "THD");
                            break;
                        // Any other auxiliary value, including one with no specific case, falls
                        // back to the bare quantity name.
                        default:
                            result = ((!abbreviation) ? "Current" : "Curr.");
                            break;
                    }
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Voltage:
                    switch (this.Auxiliary)
                    {
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.DC:
                            result = ((!abbreviation) ? "Voltage DC" : "DC");
                            break;
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.AC:
                            result = ((!abbreviation) ? "Voltage AC" : "AC");
                            break;
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.AC_DC:
                            result = ((!abbreviation) ? "Voltage AC+DC" : "AC+DC");
                            break;
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.VFD:
                            result = ((!abbreviation) ? "Variable Frequency Drives" : "VFD");
                            break;
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.THD:
                            result = ((!abbreviation) ? "Total Harmonic Mode" : "THD");
                            break;
                        default:
                            result = ((!abbreviation) ? "Voltage" : "Volt.");
                            break;
                    }
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Resistance:
                    result = ((!abbreviation) ? "Resistance" : "R");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Reactance:
                    result = ((!abbreviation) ? "Reactance" : "Reac.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Impedance:
                    result = ((!abbreviation) ? "Impedance" : "Imp.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Conductance:
                    result = ((!abbreviation) ? "Conductance" : "Cond.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Capacitance:
                    result = ((!abbreviation) ? "Capacitance" : "Cap.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Inductance:
                    result = ((!abbreviation) ? "Inductance" : "Ind.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.MagneticField:
                    result = ((!abbreviation) ? "Magnetic Field" : "MgFld.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.MagneticFlux:
                    result = ((!abbreviation) ? "Magnetic Flux" : "Flux.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Charge:
                    result = ((!abbreviation) ? "Charge" : "Chrg.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Temperature:
                    // The differential flag is checked before Auxiliary, so a differential reading
                    // gets "Temperature Differential" even when Auxiliary is IR, K or DEW.
                    if (this.IsDifferential)
                    {
                        result = ((!abbreviation) ? "Temperature Differential" : "Diff.");
                        break;
                    }
                    switch (this.Auxiliary)
                    {
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.DEW:
                            result = ((!abbreviation) ? "Temperature DEW" : "Dew");
                            break;
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.IR:
                            result = ((!abbreviation) ? "Temperature IR" : "IR");
                            break;
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.K:
                            result = ((!abbreviation) ? "Temperature K" : "K T");
                            break;
                        // Every auxiliary value other than DEW, IR and K, including any without a
                        // meaning for temperature, is labelled as air temperature.
                        default:
                            result = ((!abbreviation) ? "Temperature AIR" : "Air");
                            break;
                    }
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.AirSpeed:
                    result = ((!abbreviation) ? "Air Speed" : "AirS.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Time:
                    result = ((!abbreviation) ? "Time" : "Time");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Frequency:
                    switch (this.Auxiliary)
                    {
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.DC:
                            result = ((!abbreviation) ? "Frequency DC" : "DC");
                            break;
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.AC:
                            result = ((!abbreviation) ? "Frequency AC" : "AC");
                            break;
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.AC_DC:
                            result = ((!abbreviation) ? "Frequency AC+DC" : "AC+DC");
                            break;
                        default:
                            result = ((!abbreviation) ? "Frequency" : "Freq.");
                            break;
                    }
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Mass:
                    result = ((!abbreviation) ? "Mass" : "Mass.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Force:
                    result = ((!abbreviation) ? "Force" : "Force");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Pressure:
                    result = ((!abbreviation) ? "Vapor Pressure" : "P");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Momentum:
                    result = ((!abbreviation) ? "Momentum" : "Mom.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Torque:
                    result = ((!abbreviation) ? "Torque" : "Torq.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Acceleration:
                    result = ((!abbreviation) ? "Acceleration" : "Acc.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Energy:
                    result = ((!abbreviation) ? "Energy" : "Energy");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Power:
                    switch (this.Auxiliary)
                    {
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.DC:
                            result = ((!abbreviation) ? "Power DC" : "DC");
                            break;
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.AC:
                            result = ((!abbreviation) ? "Power AC" : "AC");
                            break;
                        case Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.AC_DC:
                            result = ((!abbreviation) ? "Power AC+DC" : "AC+DC");
                            break;
                        default:
                            result = ((!abbreviation) ? "Power" : "Pow.");
                            break;
                    }
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Enthalpy:
                    result = ((!abbreviation) ? "Enthalpy" : "Enth.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.RelativeHumidity:
                    result = ((!abbreviation) ? "Relative Humidity" : "RH");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Humidity:
                    result = ((!abbreviation) ? "Absolute Humidity" : "Hum.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Moisture:
                    // The @ prefix is needed because internal is a C# keyword; any other auxiliary
                    // value gives the generic relative-moisture label.
                    if (this.Auxiliary == Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.external)
                    {
                        result = ((!abbreviation) ? "External Moisture (relative)" : "EXT");
                    }
                    else if (this.Auxiliary == Valvobex.Cronos.Metadata.ExternalSensorAuxiliary.@internal)
                    {
                        result = ((!abbreviation) ? "Internal Moisture (relative)" : "INT");
                    }
                    else
                    {
                        result = ((!abbreviation) ? "Moisture (relative)" : "RM");
                    }
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Distance:
                    result = ((!abbreviation) ? "Distance" : "Dist.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.AngularQuantity:
                    result = ((!abbreviation) ? "Angle" : "Angle");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Radioactivity:
                    result = ((!abbreviation) ? "Radioactivity" : "Rad.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.MassFraction:
                    // Some short forms repeat across quantities ("Hum." here and for Humidity,
                    // "Flux." for MagneticFlux, RadiantFlux and LuminousFlux), so an abbreviation
                    // alone does not identify the quantity.
                    result = ((!abbreviation) ? "Mass mass frac" : "Hum.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.RadiantFlux:
                    result = ((!abbreviation) ? "Radiant Flux" : "Flux.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.LuminousFlux:
                    result = ((!abbreviation) ? "Luminous Flux" : "Flux.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Illuminance:
                    result = ((!abbreviation) ? "Illuminance" : "Illum.");
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.PowerFactor:
                    result = ((!abbreviation) ? "Power Factor" : "PF");
                    break;
                default:
                    // An unmatched quantity yields an empty label, not null and not an exception.
                    result = string.Empty;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Every non-empty result starts with a space, so appending it to a label reads naturally:
        /// GetLabel(false) for Voltage with AC plus this for Maximum gives "Voltage AC max".
        /// </summary>
        internal string ResolveMeasInfo()
        {
            string text = "";
            switch (this.MeasurementInfo)
            {
                case Valvobex.Cronos.Metadata.ExternalSensorMeasurementInfo.Minimum:
                    text += " min";
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorMeasurementInfo.Maximum:
                    text += " max";
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorMeasurementInfo.PMin:
                    text += " Pmin";
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorMeasurementInfo.PMax:
                    text += " Pmax";
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorMeasurementInfo.P2P:
                    text += " P2P";
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorMeasurementInfo.Average:
                    text += " mean";
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorMeasurementInfo.Rms:
                    text += " RMS";
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorMeasurementInfo.Median:
                    text += " median";
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorMeasurementInfo.Alarm:
                    text += " alarm";
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorMeasurementInfo.Hold:
                    text += " hold";
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorMeasurementInfo.ErrorCode:
                    text += " error";
                    break;
            }
            return text;
        }

        /// <summary>
        /// Both branches only clear the managed byte-array reference, so calling this more than
        /// once is harmless.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseData();
            }
            else
            {
                this.FinalizeData();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Tells the runtime not to run a finalizer for this object, because Dispose(true) has
            // already done the cleanup.
            GC.SuppressFinalize(this);
        }
    }
}
