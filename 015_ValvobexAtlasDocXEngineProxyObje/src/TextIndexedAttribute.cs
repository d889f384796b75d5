using System;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    /// <summary>
    /// Used for in-table target specification of item within it's collection.
    /// </summary>
    public class TextIndexedAttribute : Attribute
    {
    }
}
