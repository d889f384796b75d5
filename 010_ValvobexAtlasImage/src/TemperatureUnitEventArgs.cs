using System;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Used internally for event handling.
    /// </summary>
    public class TemperatureUnitEventArgs : EventArgs
    {
        private readonly TemperatureUnit _newUnit;
        private readonly TemperatureUnit _oldUnit;

        /// <summary>
        /// Initializes a new instance of the <see cref="TemperatureUnitEventArgs"/> class. 
        /// </summary>
        /// <param name="newUnit">The new unit.</param>
        /// <param name="oldUnit">The old unit.</param>
        internal TemperatureUnitEventArgs(TemperatureUnit newUnit, TemperatureUnit oldUnit)
        {
            // Both values are set once in the constructor and are readonly, so the arguments
            // cannot change after an event is raised.
            _oldUnit = oldUnit;
            _newUnit = newUnit;
        }

        /// <summary>
        /// Gets the old unit.
        /// </summary>
        internal TemperatureUnit OldUnit
        {
            get { return _oldUnit; }
        }

        /// <summary>
        /// Gets the new unit.
        /// </summary>
        internal TemperatureUnit NewUnit
        {
            get { return _newUnit; }
        }
    }
}
