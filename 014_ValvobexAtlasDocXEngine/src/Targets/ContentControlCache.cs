namespace Valvobex.Atlas.DocXEngine.Targets
{
    /// <summary>
    /// Record of one content control, listed for later removal or reset.
    /// </summary>
    public class ContentControlCache
    {
    }
}
