using System;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    /// <summary>
    /// Used by the Atlas DocumentReport editor, to identify proxy object properties to hide.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class HideInEditorAttribute : Attribute
    {
    }
}
