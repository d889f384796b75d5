/*
 * Presents a GDI+ bitmap as the single frame of FormatImageWrapper: it reports size and pixel
 * format, exposes raw pixel memory through LockBits, and forwards locking to the ImageSync it
 * shares with its format. LockPixelData keeps one BitmapData so that Stride and PixelData return
 * values from that lock until UnlockPixelData releases it. Metadata is a fixed source-info
 * element, and both SetMetaData overloads do nothing.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Drawing;
using System.Drawing.Imaging;

using System.Linq;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.Measurements;
using PixelFormat = Valvobex.Cronos.IR.Formats.PixelFormat;
using Valvobex.Cronos.Panorama;


namespace Valvobex.Atlas.Image.FCFPlugin
{
    class FrameImageWrapper : IFrame
    {
        Bitmap _image;
        /// <summary>
        /// Non-null only between a successful LockPixelData and UnlockPixelData.
        /// </summary>
        BitmapData _lockedImage;
        ImageSync _sync;
        string _fileNamePath;

        public FrameImageWrapper(ImageSync sync, Bitmap image, string fileNamePath)
        {
            _sync = sync;
            _image = image;
            _fileNamePath = fileNamePath;
        }

        public int Index { get { return 0; } }

        public DateTime CreationTime
        {
            get 
            {
                // An empty or missing path fails File.Exists, so frames of non-file streams report
                // 1 January 1970.
                if (File.Exists(_fileNamePath))
                {
                    return File.GetCreationTime(_fileNamePath);
                }
                else
                {
                    return new DateTime(1970, 1, 1);
                }
            }
        }

        /// <summary>
        /// Gets the offset from UTC that PresentationCreationTime is in local time i.e. PresentationCreationTime = CreationTime + OffsetFromUtc
        /// Always contains TimeSpan.Zero for analog format.
        /// </summary>
        public TimeSpan CreationTimeOffset { get { return TimeSpan.Zero; } }

        public XElement MetaData()
        {
            XElement meta = new XElement("Metadata");

            XElement sourceInfoElement = new XElement(XNames.SourceInfoXName);
            // Marks the source as not supporting user comments; no other metadata is reported.
            sourceInfoElement.SetAttributeValue(XNames.IsUserCommentSupportedXName, false);
            meta.Add(sourceInfoElement);

            return meta;
        }

        public void SetMetaData(float panX, float panY, float zoomFactor)
        {
        }

        public void SetMetaData(XElement element)
        {
        }

        public void LockWrite()
        {
            _sync.LockWrite();
        }

        public void UnlockWrite()
        {
            _sync.UnlockWrite();
        }

        public void Lock()
        {
            _sync.Lock();
        }

        public void Unlock()
        {
            _sync.Unlock();
        }

        public void Save(Stream stream, Bitmap thumbnail)
        {
            throw new NotSupportedException();
        }

        public int Width
        {
            // Before FormatImageWrapper opens an image the bitmap is null and both dimensions
            // report 0.
            get { return _image == null ? 0 : _image.Width; }
        }

        public int Height
        {
            get { return _image == null ? 0 : _image.Height; }
        }

        public PixelFormat PixelFormat
        {
            get
            {
                // Only 24bpp RGB and 32bpp ARGB are mapped; bitmaps from FormatImageWrapper.Open
                // and SetSize are 32bpp ARGB, any other layout gives the default value, and a null
                // bitmap throws.
                switch (_image.PixelFormat)
                {
                    case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                        return PixelFormat.LuminanceRGB24;
                    case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                        return PixelFormat.LuminanceARGB32;
                    default:
                        return default(PixelFormat);
                }
            }
        }

        /// <summary>
        /// Every bit of a pixel is reported as significant.
        /// </summary>
        public uint PixelMask { get { return 0xFFFFFFFF; } }

        public int Stride
        {
            get
            {
                if (_lockedImage != null)
                {
                    return _lockedImage.Stride;
                }
                else
                {
                    BitmapData data = null;
                    try
                    {
                        // Without an active lock, the bits are locked read-only just long enough
                        // to read the stride and then released.
                        data = _image.LockBits(new Rectangle(0, 0, _image.Width, _image.Height), ImageLockMode.ReadOnly, _image.PixelFormat);
                        return data.Stride;
                    }
                    finally
                    {
                        if (data != null)
                        {
                            _image.UnlockBits(data);
                        }
                    }
                }
            }
        }

        public IntPtr PixelData
        {
            get
            {
                if(_lockedImage != null)
                {
                    return _lockedImage.Scan0;
                }
                else
                {
                    BitmapData data = null;
                    try
                    {
                        // Without an active lock, the bits are locked and released again inside
                        // this getter before the address is returned.
                        data = _image.LockBits(new Rectangle(0, 0, _image.Width, _image.Height), ImageLockMode.ReadWrite, _image.PixelFormat);
                        return data.Scan0;
                    }
                    finally
                    {
                        if (data != null)
                        {
                            _image.UnlockBits(data);
                        }
                    }
                }
            }
        }

        public void LockPixelData()
        {
            // Any failure is swallowed and leaves _lockedImage unchanged, so callers can't tell
            // from here whether the lock succeeded.
            try
            {
                BitmapData data = new BitmapData();
                // The overload taking a caller-created BitmapData fills that object, which is
                // stored so that the getters and UnlockPixelData use the same lock.
                _image.LockBits(new Rectangle(0, 0, _image.Width, _image.Height),
                    ImageLockMode.ReadWrite, _image.PixelFormat, data);
                _lockedImage = data;
            }
            catch
            { }
        }

        public void UnlockPixelData()
        {
            // Failures are swallowed; if UnlockBits throws, _lockedImage keeps its value.
            try
            {
                _image.UnlockBits(_lockedImage);
                _lockedImage = null;
            }
            catch
            { }
        }

        public void SetSize(int width, int height)
        {
            // Replaces the bitmap with a blank 32bpp ARGB one; the owning FormatImageWrapper keeps
            // its own bitmap reference, so its Save still writes the image it opened.
            _image = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        }

        public void Attach(IPixels pix)
        {
            throw new NotSupportedException();
        }

        public void Detach()
        { }

    }
}
