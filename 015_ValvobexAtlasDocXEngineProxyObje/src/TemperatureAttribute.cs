using System;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    /// <summary>
    /// Indicates a property contains a temperature measurement and should be processed accordingly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false)]
    public class TemperatureAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TemperatureAttribute"/> class.
        /// </summary>
        public TemperatureAttribute() : base() { }
    }
}
