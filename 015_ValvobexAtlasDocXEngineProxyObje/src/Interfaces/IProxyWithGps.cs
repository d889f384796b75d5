namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces
{
    /// <summary>
    /// A proxy that may carry the GPS position of its image.
    /// </summary>
    public interface IProxyWithGps
    {
        string Gps { get; }

        string GpsForSearch { get; }

        bool HasGps { get; }

        string Latitude { get; }

        string Longitude { get; }
    }
}
