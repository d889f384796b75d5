namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces
{
    /// <summary>
    /// A proxy that knows the pixel size of its image.
    /// </summary>
    public interface IProxyWithPixelSize
    {
        int PixelWidth { get; }

        int PixelHeight { get; }
    }
}
