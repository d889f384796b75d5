using System;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces
{
    /// <summary>
    /// File details of an image proxy.
    /// </summary>
    public interface IImageFileInfo
    {
        DateTime DateTime { get; set; }

        string FileName { get; set; }

        string ImageDate { get; set; }

        string Path { get; set; }

        string Time { get; set; }

        string Title { get; set; }
    }
}
