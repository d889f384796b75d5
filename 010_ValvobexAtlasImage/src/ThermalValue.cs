using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Valvobex.Atlas.Image.Helpers;
using Valvobex.Cronos.IR;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// The object that describes a temperature value.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ThermalValue
    {
        /// <summary>
        /// Gets the temperature value.
        /// </summary>
        /// <value>
        /// The double value of the temperature.
        /// </value>
        public double Value { get; internal set; }

        /// <summary>
        /// Gets the temperature state.
        /// </summary>
        /// <value>
        /// The ThermalValueState value of the temperature.
        /// </value>
        public ThermalValueState State { get; internal set; }

        internal ThermalValue(double value)
        {
            State = ThermalValueState.Ok;
            Value = value;
        }

        /// <summary>
        /// Passing false for state discards the given value: the result is Invalid with NaN, so a
        /// caller never sees a stale number next to a failed read.
        /// </summary>
        internal ThermalValue(double value, bool state)
        {
            // Only an explicit false marks the value invalid; true keeps the value with state Ok.
            if (state == false)
            {
                State = ThermalValueState.Invalid;
                Value = Double.NaN;
                return;
            }

            State = ThermalValueState.Ok;
            Value = value;
        }

        /// <summary>
        /// Gets the symbol related to the state of the temperature value. 
        /// Symbols: 
        ///     >  : Overflow
        ///     &lt;  : Underflow
        ///     *  : Warning
        ///     U  : Unknown(or invalid)
        ///     '' : OK or None.
        /// </summary>
        /// <returns></returns>
        public String GetSymbol()
        {
            return GetSymbol(this);
        }

        /// <summary>
        /// Gets the symbol related to the state of the temperature value. 
        /// Symbols: 
        ///     >  : Overflow
        ///     &lt;  : Underflow
        ///     *  : Warning
        ///     U  : Unknown(or invalid)
        ///     '' : OK or None.
        /// </summary>
        /// <returns></returns>
        public static String GetSymbol(ThermalValue thermalValue)
        {
            // Invalid and None both map to "U", so the symbol alone cannot tell an unread value
            // from a failed one. Ok falls through to the empty string.
            switch (thermalValue.State)
            {
                case ThermalValueState.Invalid:
                case ThermalValueState.None:
                    return "U";

                case ThermalValueState.Overflow:
                    return ">";

                case ThermalValueState.Underflow:
                    return "<";

                case ThermalValueState.Warning:
                    return "*";

                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Initializes a new instance of the object that describes a temperature value.
        /// </summary>
        /// <param name="value">The temperature value.</param>
        /// <param name="state">The temperature value state.</param>
        public ThermalValue(double value, ThermalValueState state)
        {
            Value = value;
            State = state;
        }

        /// <summary>
        /// A null source value becomes Invalid with NaN, so callers get an object and never a null
        /// reference.
        /// </summary>
        internal ThermalValue(IRValue value)
        {
            if (value == null)
            {
                State = ThermalValueState.Invalid;
                Value = Double.NaN;
                return;
            }

            // The raw value is copied first and then replaced by NaN for Invalid and unknown
            // states, so only valid states keep the number.
            Value = value.Value;
            switch (value.State)
            {
                case IRValueState.Invalid:
                    State = ThermalValueState.Invalid;
                    Value = Double.NaN;
                    break;

                case IRValueState.None:
                    State = ThermalValueState.None;
                    break;

                case IRValueState.Ok:
                    State = ThermalValueState.Ok;
                    break;

                case IRValueState.Overflow:
                    State = ThermalValueState.Overflow;
                    break;

                case IRValueState.Underflow:
                    State = ThermalValueState.Underflow;
                    break;

                case IRValueState.Warning:
                    State = ThermalValueState.Warning;
                    break;

                // Any state not listed here is treated as Invalid with NaN; new source states must
                // be added above to keep their value.
                default:
                    State = ThermalValueState.Invalid;
                    Value = Double.NaN;
                    break;
            }
        }

        /// <summary>
        /// Maps the state alone, with no value. Invalid and any unlisted state both become Invalid.
        /// </summary>
        internal static ThermalValueState ConvertFromIRValueState(IRValueState iRValueState)
        {
            switch (iRValueState)
            {
                case IRValueState.None:
                    return ThermalValueState.None;

                case IRValueState.Ok:
                    return ThermalValueState.Ok;

                case IRValueState.Overflow:
                    return ThermalValueState.Overflow;

                case IRValueState.Underflow:
                    return ThermalValueState.Underflow;

                case IRValueState.Warning:
                    return ThermalValueState.Warning;

                default:
                    return ThermalValueState.Invalid;
            }
        }

		/// <summary>
		/// Values are compared approximately and states exactly, so NaN values count as equal only
		/// as far as IsApproximatelyEqualTo treats NaN. A null argument throws.
		/// </summary>
		public bool IsEqual(ThermalValue thermalValue)
		{
			if (Value.IsApproximatelyEqualTo(thermalValue.Value) && State == thermalValue.State)
			{
				return true;
			}
			return false;
		}
	}
}
