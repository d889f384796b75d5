namespace Valvobex.Cronos.IR
{
	///<summary>
	/// Contains methods to perform unit conversion operations for Kelvin, Celsius and Fahrenheit temperature units.
	/// The conversion is based entirely on steps and offsets. The Kelvin and Celsius unit both share the same step
	/// size - 1 Kelvin == 1 Celsius, they differ only in the offset (zeroth point) - 273.15K = 0C. There is no
	/// rounding performed.
	///</summary>
	[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class Temperature
	{
		/// <summary>
		/// Offset between the zero points of Kelvin and Celsius. Both scales use the same step
		/// size.
		/// </summary>
		private const double ZERO_C = 273.15; // The temperature scale is based either on the Kelvin or Celsius scales

		#region Unit change event
		/// <summary>
		/// Occurs when the Temperature.Unit property changes.
		/// </summary>
		public event System.EventHandler<TemperatureUnitEventArgs> UnitChanged;

		/// <summary>
		/// Raises the TemperatureUnitChanged event.
		/// </summary>
		/// <param name="e">A TemperatureUnitEventArgs that contains the event data.</param>
		internal virtual void OnChanged(TemperatureUnitEventArgs e)
		{
			// The handler is copied first, so an unsubscribe on another thread between the null
			// check and the call cannot lead to a null invocation.
			var handler = this.UnitChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}
		#endregion

		public static double KelvinToCelsius(double value)
		{
			return value - ZERO_C;
		}

		public static double CelsiusToKelvin(double value)
		{
			value += ZERO_C;
			return value;
		}

		/// <summary>
		/// For example 273.15 K gives 0 °C, which gives 32 °F, and 373.15 K gives 212 °F.
		/// </summary>
		public static double KelvinToFahrenheit(double value)
		{
			value -= ZERO_C;
			value = value * 9d / 5d;
			value += 32d;
			return value;
		}

		/// <summary>
		/// This is the inverse of KelvinToFahrenheit. For example 212 °F gives 100 °C, which gives
		/// 373.15 K.
		/// </summary>
		public static double FahrenheitToKelvin(double value)
		{
			value -= 32d;
			value = value * 5d / 9d;
			value += ZERO_C;
			return value;
		}
	}
}
