namespace Valvobex.Cronos.IR.Formats
{
    using System;
    using Interfaces;
    using Metadata;

    /// <summary>Maintains most of extended lifetime information of a IR Format object.
    /// Please provide access to IFusion and IMeterLink
    /// See IFormat for more information</summary>
    public interface IFormat2 : IFormat, IDisposable
    {
        /// <summary>Maintains alignment settings and synchronization.</summary>
        bool IsAlignmentEnabled { get; set; }
        /// <summary>
        /// The arguments come in the same order as in LoadWithCropping: size, then rotation, zoom
        /// and pan. Keep the two calls in step when passing alignment data.
        /// </summary>
        void SetAlignmentData(int width, int height, float rotation, float zoom, int panX, int panY);
        /// <summary>
        /// The buffer is read from offset for length bytes. Cropping uses the same width, height,
        /// rotation, zoom and pan meaning as SetAlignmentData.
        /// </summary>
        void LoadWithCropping(byte[] buffer, int offset, int length, int width, int height, float rotation, float zoom, int panX, int panY);
    }

    public interface IFormat3 : IFormat, IDisposable
    {
        byte[] GetData();
        byte[] GetFormattedImageData();

        /// <summary>Loads the IR format in memory. The image data is optional for efficiency reasons.</summary>
        void Load(byte[] buffer, int offset, int count, bool loadImageData);
    }

    public interface IFormat4 : IFormat, IDisposable
    {
        TimeSpan Duration {
            get;
        }
    }
    /// <summary>
    /// Interface for formats where play functions are needed
    /// </summary>
    public interface IFormat5 : IFormat, IDisposable
    {
        void ForceReLoad();
    }
    /// <summary>
    /// Interface for formats which support video recording
    /// </summary>
    public interface IFormat6 : IFormat5, IDisposable
    {
        /// <summary>
        /// The image goes into the back buffer first and only becomes current after SwapBackBuffer.
        /// Calling them in this order keeps readers away from a partly written frame.
        /// </summary>
        bool UpdateBackBuffer(byte[] image);
        void SwapBackBuffer();
    }
    /// <summary>
    /// Interface allowing to load a frame with just one MemoryCopy
    /// </summary>
    public interface IFormat7 : IFormat6
    {
        /// <summary>
        /// This loads a whole frame from the array in one copy instead of the back-buffer pair.
        /// </summary>
        void FastLoadFrame(byte[] image);
    }
    /// <summary>
    /// Interface allowing to move backbuffer into a stream thus save one MemoryCopy
    /// </summary>
    public interface IFormat8 : IFormat7
    {
        /// <summary>
        /// This overload writes into the given stream rather than returning a new array, which
        /// saves one copy of the back buffer.
        /// </summary>
        bool GetData(System.IO.Stream image);
    }

}
