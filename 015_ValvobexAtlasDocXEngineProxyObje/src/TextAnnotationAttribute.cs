using System;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    /// <summary>
    /// Used by the Atlas DocumentReport proxy object properties, to identify text annotation specific values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TextAnnotationAttribute : Attribute
    {
    }
}
