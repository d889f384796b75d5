using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Valvobex.Atlas.Image.Interfaces;

using DrawingColor = System.Drawing.Color;
using DrawingImage = System.Drawing.Image;
using DrawingBitmap = System.Drawing.Bitmap;
using Valvobex.Cronos.Filter;
using System.Security.Permissions;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Encapsulates a jpeg-image that can be opened from disc
    /// </summary>
    public sealed class VisualImageFile : VisualImage, IDisposable
    {

        /// <summary>
        /// The bitmap is decoded from underlyingStream, and GDI+ needs that stream open for the
        /// bitmap's whole lifetime. Cleanup therefore disposes both together.
        /// </summary>
        private DrawingBitmap _imageBitmap;
        private MemoryStream underlyingStream;

        private DrawingBitmap _thumbnail;
        /// <summary>
        /// Holds the original bitmap once SetRotate has been called, and every rotation is redrawn
        /// from it. rotation stays null until then.
        /// </summary>
        private DrawingBitmap unrotated;
        private int? rotation;

        /// <summary>
        /// Initializes a new instance of the <see cref="VisualImageFile" /> class.
        /// </summary>
        /// <param name="path">The path to the image.</param>
        public VisualImageFile(string path)
        {
            Open(path);
        }

        internal VisualImageFile(Stream stream, FileMetaData fileMetaData = null, bool skipThermalCheck = false)
        {
            // FileMetaData is information about the file that cannot be inferred from a stream, for example FileName
            this.FileMetaData = fileMetaData;
            Open(stream, fileMetaData, skipThermalCheck);
        }
        
        internal void Open(Stream stream, FileMetaData fileMetaData = null, bool skipThermalCheck = false)
        {
            // if not stream is a thermal image Stream Position is unchanged, otherwise position is 0.
            if (!skipThermalCheck)
            {
                // IsThermalImage may move the stream, so it is rewound to 0 afterwards, which
                // means the stream must be seekable. With skipThermalCheck set, copying starts
                // from the stream's current position instead.
                if (ThermalImageFile.IsThermalImage(stream))
                {
                    throw new InvalidOperationException("Use ThermalImageFile to open thermal images.");
                }
                stream.Seek(0, SeekOrigin.Begin);
            }
         
            // Events are silenced across cleanup and load. One RaiseChangedEvent then fires in
            // finally, whether loading succeeds or fails.
            IsSilent = true;
            // The previous bitmap, unrotated copy and stream are disposed before loading, so a
            // failed load leaves the object with no image.
            Cleanup();

            try
            {
                // copy stream to underlyingStream as otherwise Image and Bitmap into streams
                // into their constructors.
                underlyingStream = new MemoryStream();
                // Copying into a private MemoryStream lets the caller close its own stream while
                // the bitmap keeps the open stream it needs.
                stream.CopyTo(underlyingStream);
                underlyingStream.Seek(0, SeekOrigin.Begin);

                // Now create the image with the new stream
                _imageBitmap = System.Drawing.Image.FromStream(underlyingStream) as System.Drawing.Bitmap;
            }
            catch (Exception)
            {
                throw new ThermalException(AllResources.IRImage_FailedToOpen);
            }
            finally
            {
                IsSilent = false;
                RaiseChangedEvent();
            }
            
            // Without metadata, FileName and FileExtension are left as they were.
            if (fileMetaData != null)
            {
                FileName = fileMetaData.FileName;
                FileExtension = Path.GetExtension(FileName);
            }
        }

        /// <summary>
        /// Opens the specified image from given path.
        /// </summary>
        /// <param name="fileName">Path to the image</param>
        public void Open(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException(AllResources.PathMustBeValid, "fileName");
            }
            // Permission is demanded before the file is touched, including the existence check.
            ThermalImageFile.DemandFileIoPermission(FileIOPermissionAccess.Read, fileName);

            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(AllResources.FileDoesNotExist, fileName);
            }

            // The check runs before Cleanup, so a thermal file leaves the currently loaded image
            // in place.
            if (ThermalImageFile.IsThermalImage(fileName))
            {
                throw new InvalidOperationException("Use ThermalImageFile to open thermal images.");
            }

            IsSilent = true;
            Cleanup();

            try
            {
                // The whole file is read into memory so the bitmap does not hold the file open.
                // Save() can then overwrite the same path.
                var bytes = File.ReadAllBytes(fileName);

                underlyingStream = new MemoryStream(bytes);
                _imageBitmap = new DrawingBitmap(underlyingStream);
            }
            catch (Exception)
            {
                throw new ThermalException(AllResources.IRImage_FailedToOpen);
            }
            finally
            {
                IsSilent = false;
                RaiseChangedEvent();
            }

            // Set only after a successful load.
            FileName = fileName;
            FileExtension = Path.GetExtension(fileName);
        }

        /// <summary>
        /// Saves the entire image currently set to the current file.
        /// </summary>
        /// <param name="overlay">Image of visual type that will be used instead of the image in the view.</param>
        public void Save(DrawingBitmap overlay)
        {
            if (overlay != null)
            {
                JpegImage = overlay;
            }
            Save();
        }

        /// <summary>
        /// Saves the entire image set to the specified filename with the jpeg image set.
        /// </summary>
        /// <param name="filename">New Filename.</param>
        /// <param name="overlay">Image of visual type that will be used instead of the image in the view.</param>
        public void Save(string filename, DrawingBitmap overlay)
        {
            // Unlike Save(overlay), a null overlay is assigned too, which clears any earlier one.
            JpegImage = overlay;
            Save(filename);
        }

        /// <summary>
        /// The output format follows the format the bitmap was decoded from, and unmapped formats
        /// fall back to JPEG. A bitmap rebuilt by SetRotate at a nonzero angle is created in
        /// memory, has no decoder entry and is therefore written as JPEG.
        /// </summary>
        public void Save(Stream targetStream, DrawingBitmap overlay = null)
        {
            if (overlay != null)
            {
                JpegImage = overlay;
            }

            try
            {
                ImageCodecInfoFull outputImageType = _imageBitmap.CodecInfo();
                ImageFormat imageFormat = ImageFormat.Jpeg;
                if (outputImageType != null)
                {
                    switch (outputImageType.Format)
                    {
                        case ImageFormats.Png:
                            imageFormat = ImageFormat.Png;
                            break;
                        case ImageFormats.Icon:
                            imageFormat = ImageFormat.Icon;
                            break;

                        case ImageFormats.Gif:
                            imageFormat = ImageFormat.Gif;
                            break;

                        case ImageFormats.Bmp:
                            imageFormat = ImageFormat.Bmp;
                            break;

                        case ImageFormats.Tiff:
                            imageFormat = ImageFormat.Tiff;
                            break;

                        case ImageFormats.Emf:
                            imageFormat = ImageFormat.Emf;
                            break;

                        case ImageFormats.Wmf:
                            imageFormat = ImageFormat.Wmf;
                            break;
                    }
                }

                JpegImage.Save(targetStream, imageFormat);
            }
            catch (Exception ex)
            {
                throw new ThermalException(AllResources.IRIMage_SaveFailed, ex);
            }
        }

        /// <summary>
        /// Creates the parent directory of path when it is missing. A bare file name has no
        /// directory part, so nothing is created.
        /// </summary>
        internal static void CheckDirectory(string path)
        {
            string p = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(p) && !Directory.Exists(p))
            {
                Directory.CreateDirectory(p);
            }
        }

        /// <summary>
        /// Saves the entire image currently set to the current file.
        /// </summary>
        public void Save()
        {
            // Needs a file name from Open or an earlier Save(filename). A stream opened without
            // metadata has none.
            if (string.IsNullOrEmpty(FileName))
            {
                throw new InvalidOperationException(AllResources.NoIRImageOpened);
            }

            try
            {
                // With no explicit format, GDI+ uses the bitmap's raw format when an encoder
                // exists for it and PNG otherwise, whatever the file extension.
                JpegImage.Save(FileName);
            }
            catch (Exception ex)
            {
                throw new ThermalException(AllResources.IRIMage_SaveFailed, ex);
            }
        }

        /// <summary>
        /// Saves the entire image set to the specified filename.
        /// </summary>
        /// <param name="filename">New Filename.</param>
        public void Save(string filename)
        {
            // An empty name is reported as InvalidOperationException, as in Save().
            if (string.IsNullOrEmpty(filename))
            {
                throw new InvalidOperationException(AllResources.NoIRImageOpened);
            }

            try
            {
                JpegImage.Save(filename);
            }
            catch (Exception ex)
            {
                throw new ThermalException(AllResources.IRIMage_SaveFailed, ex);
            }

            // Updated only after the save succeeds, so a failed save keeps the previous name.
            FileName = filename;
        }

        private DrawingBitmap JpegImage
        {
            set { _thumbnail = value; }
            // Falls back to the current bitmap when no overlay has been set.
            get { return _thumbnail ?? Image; }
        }

        /// <summary>
        /// Returns the full filename of the corresponding thermal image.
        /// </summary>
        public string FileName { get; private set; }

        internal string FileExtension { get; set; }

        /// <summary>
        /// Gets the current jpeg image.
        /// </summary>
        public override DrawingBitmap Image
        {
            get { return _imageBitmap; }
        }

        /// <summary>
        /// Render the image to IPixels
        /// </summary>
        /// <param name="imagePixels">Pixel data to render the image into.</param>
        public override void RenderTo(IPixels imagePixels)
        {
            BitmapData bitmapData = new BitmapData();

            try
            {
                imagePixels.LockPixelData();

                // changing size on probably locked bits is in some cases set and throws exceptions in some other cases
                if (_imageBitmap.Width != imagePixels.Width || _imageBitmap.Height != imagePixels.Height)
                {
                    // The target pixels are locked before they are resized to the bitmap's size.
                    imagePixels.SetSize(_imageBitmap.Width, _imageBitmap.Height);
                }

                // LockBits with Format32bppArgb converts from the bitmap's own format, so the copy
                // always reads 32-bit ARGB.
                _imageBitmap.LockBits(new Rectangle(0, 0, _imageBitmap.Width, _imageBitmap.Height),
                    ImageLockMode.ReadWrite,
                    PixelFormat.Format32bppArgb,
                    bitmapData);

                // Each side passes its own stride because rows may be padded beyond width times 4
                // bytes.
                Pipeline.ConvertBitmapToPixels(bitmapData.Scan0, bitmapData.Stride,
                    imagePixels.PixelData, imagePixels.Stride,
                    _imageBitmap.Width, _imageBitmap.Height);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                _imageBitmap.UnlockBits(bitmapData);
                imagePixels.UnlockPixelData();
            }
        }

        /// <summary>
        /// Gets the width of the associated thermal image.
        /// </summary>
        public override int Width
        {
            get
            {
                return _imageBitmap.Width;
            }
        }

        /// <summary>
        /// Gets the height of the associated thermal image.
        /// </summary>
        public override int Height
        {
            get
            {
                return _imageBitmap.Height;
            }
        }

        /// <summary>
        /// Has no function for VisualImage created on the pc. Use ThermalImageFile.IRImage2 instead
        /// </summary>
        /// <returns>Always false.</returns>
        public override bool HasSketch()
        {
            return false;
        }

        /// <summary>
        /// Sets the rotation angle. Note. Only rotation by some multiple of 180 degrees is supported.
        /// </summary>
        /// <param name="rotAngle"></param>
        public override void SetRotate(int rotAngle)
        {
            // The first call keeps the current bitmap as the original. Each later rotation is
            // drawn from that original rather than from the last result, so repeated rotations do
            // not stack up resampling.
            if (rotation == null)
            {
                // save unrotated image
                unrotated = _imageBitmap;
                rotation = 0;
            }

            // SetRotate modifies our image, so dispose previously used if not unrotated image
            if (unrotated != _imageBitmap)
            {
                // The previous rotated result is disposed, but never the original it was drawn
                // from.
                _imageBitmap.Dispose();
            }
           
            // update total rotation and create new bitmap 
            rotation = (rotation.Value + rotAngle) % 360;
            // Total angle example: 90 then 300 gives 390 % 360 = 30. The C# remainder keeps the
            // sign, so -90 stays -90. A total of 0 yields a copy of the original.
            _imageBitmap = RotateImage(unrotated, rotation.Value, true, true, DrawingColor.Black);

            // notify subscribers that image is updated
            RaiseChangedEvent();
        }

        /// <summary>
        /// Rotates, flips, skews and scales an image.
        /// Based on stackoverflow: http://stackoverflow.com/a/9638240
        /// </summary>
        /// <param name="inputImage">image to rotate</param>
        /// <param name="angleDegrees">Angle to rotate; Positive numbers rotate counter-clockwise, negative numbers rotate clockwise.</param>
        /// <param name="upsizeOk">Specifies whether or not the output should be upsized to permit the complete rotated image to be displayed without clipping; true enables this feature. Keep in mind that upsizing artificializes the stretching of the reformatted pixels.</param>
        /// <param name="clipOk">Specifies whether or not the output bitmap will be clipped to maintain the dimensions of the source bitmap; true enables this feature.</param>
        /// <param name="backgroundColor">Specifies the color of the background with which to fill any area within the output that is not taken up by the rotated image. This does not need to be specified if backgroundBrush is set; otherwise you must either set this value to Color.Transparent or provide a solid color.</param>
        private static DrawingBitmap RotateImage(DrawingImage inputImage, float angleDegrees, bool upsizeOk, bool clipOk, DrawingColor backgroundColor)
        {
            // A copy is returned so the caller can dispose the result independently of the input.
            if (angleDegrees == 0f)
            {
                return (DrawingBitmap)inputImage.Clone();
            }

            int oldWidth = inputImage.Width;
            int oldHeight = inputImage.Height;
            int newWidth = oldWidth;
            int newHeight = oldHeight;
            float scaleFactor = 1;
            // Bounding box of the rotated image. For example, 640x480 at 30 degrees gives
            // 640*0.866+480*0.5 = 794 wide and 640*0.5+480*0.866 = 736 high. At 90 degrees it
            // gives 480x640.
            if (upsizeOk || !clipOk)
            {
                double theta = angleDegrees * Math.PI / 180;
                double cos = Math.Abs(Math.Cos(theta));
                double sin = Math.Abs(Math.Sin(theta));
                newWidth = (int)Math.Round(oldWidth * cos + oldHeight * sin);
                newHeight = (int)Math.Round(oldWidth * sin + oldHeight * cos);
            }

            if (!upsizeOk && !clipOk)
            {
                // Scales the rotated image to fit the original size. Example: 640/794 = 0.806 and
                // 480/736 = 0.652, so 0.652 is used.
                scaleFactor = Math.Min((float)oldWidth / newWidth, (float)oldHeight / newHeight);
                newWidth = oldWidth;
                newHeight = oldHeight;
            }

            // An alpha channel is only needed when the background is transparent.
            var newMat = new DrawingBitmap(newWidth, newHeight, backgroundColor == DrawingColor.Transparent ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb);
            newMat.SetResolution(inputImage.HorizontalResolution, inputImage.VerticalResolution);

            using (Graphics g = Graphics.FromImage(newMat))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                if (backgroundColor != DrawingColor.Transparent)
                {
                    g.Clear(backgroundColor);
                }

                // GDI+ transforms are prepended. The image is therefore first shifted to centre on
                // the origin, then rotated, then scaled, then moved to the centre of the new
                // bitmap.
                g.TranslateTransform(newWidth / 2f, newHeight / 2f);
                if (scaleFactor != 1)
                {
                    g.ScaleTransform(scaleFactor, scaleFactor);
                }

                g.RotateTransform(angleDegrees);
                g.TranslateTransform(-oldWidth / 2f, -oldHeight / 2f);
                g.DrawImage(inputImage, 0, 0);
            }

            return newMat;
        }

        /// <summary>
        /// Exceptions during disposal are swallowed so Open and Dispose always continue. Afterwards
        /// the object has no image, rotation or stream, and a second call finds nothing left to
        /// release.
        /// </summary>
        private void Cleanup()
        {
            try
            {
                rotation = null;
                _thumbnail = null;

                // After a rotation the original and the current bitmap are separate objects, so
                // each is disposed once.
                if (unrotated != null)
                {
                    unrotated.Dispose();
                    unrotated = null;
                }

                if (_imageBitmap != null)
                {
                    _imageBitmap.Dispose();
                    _imageBitmap = null;
                }

                if (underlyingStream != null)
                {
                    underlyingStream.Dispose();
                    underlyingStream = null;
                }
            }
            catch {}
        }

        #region IDisposable Members

        public void Dispose()
        {
            Cleanup();
        }

        #endregion

    }
}
