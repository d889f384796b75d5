using System;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    /// <summary>
    /// Used by the Atlas DocumentReport proxy object properties, to identify an area specific value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AreaAttribute : Attribute
    {
    }
}
