using System;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    /// <summary>
    /// Used by the Atlas DocumentReport proxy object properties, to identify specific properties of embedded image sensor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SensorFormatAttribute : Attribute
    {
    }
}
