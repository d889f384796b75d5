using System;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    /// <summary>
    /// Used by the Atlas DocumentReport Fwr converter, to mark and create Fwr property names.
    /// </summary>
    public class FwrAttribute : Attribute
    {
    }
}
