using System;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    /// <summary>
    /// Used by the Atlas DocumentReport proxy object properties, to identify values that represent a specific distance measurement.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DistanceAttribute : Attribute
    {
    }
}
