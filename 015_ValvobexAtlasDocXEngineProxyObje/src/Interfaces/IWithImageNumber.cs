namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces
{
    /// <summary>
    /// A proxy that holds the number of its image in the report.
    /// </summary>
    public interface IWithImageNumber
    {
        int ImageNumber { get; set; }
    }
}
