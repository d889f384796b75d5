namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces
{
    /// <summary>
    /// A proxy that holds the page of the report it stands on.
    /// </summary>
    public interface IWithPageNumber
    {
        int PageNumber { get; set; }
    }
}
