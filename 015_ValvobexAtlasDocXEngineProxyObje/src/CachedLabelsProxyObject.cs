namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    /// <summary>
    /// This type of proxy class was used to cache localization values.
    /// It now is a subclass of BaseProxyObject, and only retains some internal code reference legacy.
    /// </summary>
    public abstract class CachedLabelsProxyObject : BaseProxyObject
    {
        /// <summary>
        /// CachedLabelsProxyObject constructor, to only be used by sub classes.
        /// </summary>
        protected CachedLabelsProxyObject()
        {
        }
    }
}
