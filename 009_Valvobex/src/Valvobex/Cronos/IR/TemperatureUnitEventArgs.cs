using System;
namespace Valvobex.Cronos.IR
{

	/// <summary>
	/// Provides data for the Temperature.UnitChanged event.
	/// </summary>
	public class TemperatureUnitEventArgs : EventArgs
	{
		/// <summary>
		/// Both units are fixed at construction and exposed read-only.
		/// </summary>
		private TemperatureUnit _newUnit;
		private TemperatureUnit _oldUnit;

		/// <summary>
		/// Initializes a new instance of the TemperatureUnitEventArgs class
		/// </summary>
		/// <param name="newUnit">A TemperatureUnit that represents the new value of Temperature.Unit.</param>
		/// <param name="oldUnit">A TemperatureUnit that represents the old value of Temperature.Unit.</param>
		internal TemperatureUnitEventArgs(TemperatureUnit newUnit, TemperatureUnit oldUnit)
		{
			this._oldUnit = oldUnit;
			this._newUnit = newUnit;
		}

		/// <summary>
		/// Gets the old value of the temperature unit.
		/// </summary>
		internal TemperatureUnit OldUnit
		{
			get
			{
				return this._oldUnit;
			}
		}

		/// <summary>
		/// Gets the new value of the temperature unit.
		/// </summary>
		internal TemperatureUnit NewUnit
		{
			get
			{
				return this._newUnit;
			}
		}
	}
}
