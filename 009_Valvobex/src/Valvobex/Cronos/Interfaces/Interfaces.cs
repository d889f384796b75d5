namespace Valvobex.Cronos.Interfaces
{
    using System;

    /// <summary>
    /// Generic interface for images with simple access to pixel data.
    /// </summary>
    /// <remarks>Design decision: The Width and Height properties are part of this interface instead
    /// of forcing the implementation to inherit something specific as there is no suitable framework
    /// class to inherit from. In particular this avoids repeating basic properties in each class
    /// inheriting from this interface. Another advantage is that this also allows to use other
    /// classes like DataTable or SQL.BitmapData for implementing crucial image classes like Frame
    /// and Jpg.
    /// </remarks>
    public interface IPixels
    {
        /// <summary>
        /// The image width in pixels. For example, the width of a QVGA picture is calculated as 320.
        /// <b>Do not change this value manually, use SetSize instead.</b>
        /// </summary>
        int Width {
            // Width and Height are read-only here. SetSize is the only way to change them, and it
            // replaces the buffer and updates both together.
            get;
        }
        /// <summary>
        /// The image height in pixels. For example, the height of a QVGA picture is calculated as 240.
        /// <b>Do not change this value manually, use SetSize instead.</b>
        /// </summary>
        int Height {
            get;
        }
        /// <summary>
        /// Gets a value that specifies the format of the individual pixels.
        /// </summary>
        ImagePixelFormat PixelFormat {
            get;
        }
        /// <summary>
        /// Gets the format-dependent stride for the row size values in bytes.
        /// The stride for the row size indicates the width in pixels of the row and aligns to the memory.
        /// It may be larger than the image width if the image width is not a multiple of the alignment,
        /// which is typically 4 bytes on today's computers.
        /// For example, a row of 10 pixels of Format32bppArgb has a stride of 10 * 4 = 40 bytes.
        /// All rows of an image together with some paddding bytes in each row are known as the image's buffer.
        /// </summary>
        int Stride {
            // Stride is counted in bytes and can be larger than Width times bytes per pixel. Step
            // from row to row by Stride, not by Width. For example, 10 pixels of Format24bppRgb
            // need 30 bytes, which 4-byte alignment pads to a stride of 32.
            get;
        }
        /// <summary>
        /// Gets a C pointer for direct memory access to the pixel data.
        /// </summary>
        IntPtr PixelData {
            // The pointer is only meaningful between LockPixelData and UnlockPixelData. SetSize
            // discards the previous buffer, so do not keep a pointer across a resize.
            get;
        }
        /// <summary>
        /// Locks the pixel data for direct memory access.
        /// For example, you must not resize the image if the pixel data was locked.
        /// You should immediately unlock the pixel data after having done the memory access.
        /// Typically, this method locks a critical section and thus pauses the current thread waiting for
        /// other threads to release the pixels.
        /// </summary>
        void LockPixelData();
        /// <summary>
        /// Unlocks the pixel data.
        /// Typically, this method releases a critical section and unpauses other threads waiting for this
        /// pixels object.
        /// </summary>
        void UnlockPixelData();
        /// <summary>
        /// Allocates a new buffer of the given size.
        /// The Width and Height properties will be updated accordingly.
        /// The previous buffer if any will be discarded.
        /// </summary>
        /// <param name="width">The desired width in pixels.</param>
        /// <param name="height">The desired height in pixels.</param>
        void SetSize(int width, int height);
    }
    /// <summary>
    /// These numeric values match PixelFormat in Valvobex.Cronos.IR.Formats member for member, so a
    /// cast between the two enums keeps its meaning. Add new members to both with the same values.
    /// </summary>
    public enum ImagePixelFormat
    {
        /// <summary>
        /// Zero is the default of an unset field, so an image whose format was never assigned
        /// reports FormatUndefined.
        /// </summary>
        FormatUndefined = 0,
        /// <summary>Unsigned 8 bit format, e.g. for RGB pictures.</summary>
        Format8u = 1,
        /// <summary>Unsigned 16 bit format, e.g. for 16-bit thermal or grayscale images.</summary>
        Format16u = 2,
        /// <summary>Unsigned 32 bit format, e.g. for 24-bit thermal images without 8-bit overflow.</summary>
        Format32bppArgb = 3,
        /// <summary>Unsigned 24 bit format, e.g. for 24-bit thermal images with 8-bit overflow.</summary>
        Format24bppRgb = 4,

        /// <summary>32 bit floating point format, e.g. for 32-bit temperature data.</summary>
        Format32f = 5,
        /// <summary>32 bit integer format, e.g. for 32-bit thermal images.</summary>
        Format32s = 6,
        /// <summary>32 bit floating point, 3 channels format, e.g. for 32-bit temperature data.</summary>
        Format32f_C3 = 7,
    }
}
