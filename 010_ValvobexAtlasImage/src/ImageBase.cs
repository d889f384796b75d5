using Valvobex.Atlas.Image.ImageProcessing;
using Valvobex.Cronos.Filter;
using Valvobex.Cronos.Filter.Adapter;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Atlas.Image.Interfaces;
using Valvobex.Atlas.Image.Helpers;
using System.Threading;
using System.Reflection;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Abstract class defining behaviors and properties supported by all image classes.
    /// <b>Note:</b> Not to be confused with <c>ImageSource</c> commonly used in WPF to display images.
    /// </summary>
    public abstract class ImageBase : DisposableObject
    {
        private IrsdkWrapper _irsdk;
        private bool _dirty;
        /// <summary>
        /// Abstraction for <c>ImageProcessing</c> functionality. 
        /// </summary>
        protected ImageProcessing.ImageProcessing _imageProcessing;
        private ThermalPipeline _thermalPipeline;
        private ThermalColorizationPipeline _thermalColorizationPipeline;
        /// <summary>
        /// Rotation angle of the image.
        /// </summary>
        protected RotateFlipType? _RotationAngle;

        private RotateFlipType? _lastAngle = null;
        private object _lockBackBuffer = new object();

        private bool _firstImageLoaded;

        private readonly object _lock = new object();

        /// <summary>
        /// Gets an <c>Image</c> of the image composition. Dependent on underlying pipeline usage.
        /// </summary>
        public abstract Bitmap Image { get; }

        /// <summary>
        /// Used to render the filtered IR Pixel Map through the current filters
        /// </summary>
        /// <param name="imagePixels">
        /// Pixel target to render into.
        /// </param>
        public abstract void RenderTo(Interfaces.IPixels imagePixels);

        internal ImageBase()
        {
            // Default size until the first load replaces it from the frame dimensions.
            OriginalSize = new Size(320, 240);
            _lastAngle = null;
        }

        /// <summary>
        /// To be overridden by deriving classes. Releases managed resources as properties of this class.
        /// </summary>
        protected override void DisposeManagedResources()
        {
            // The pipeline is disposed before the wrapper it works on.
            if (Pipeline != null)
            {
                Pipeline.Dispose();
                Pipeline = null;
            }

            if (_irsdk != null)
            {
                _irsdk.Dispose();
                _irsdk = null;
            }

            base.DisposeManagedResources();
        }

        internal IrsdkWrapper IrsdkWrapper
        {
            get { return _irsdk; }
            // The previous wrapper is cleared, not disposed, when replaced.
            set
            {
                if (_irsdk != null)
                {
                    _irsdk.Clear();
                }
                _irsdk = value;
            }
        }

        /// <summary>
        /// Copies the content of another image. Does nothing in the base class.
        /// </summary>
        /// <param name="src">Image to copy from.</param>
        public virtual void Copy(ImageBase src)
        {
        }

        /// <summary>
        /// Creates an empty image of the given format.
        /// </summary>
        /// <param name="formatId">Identity of the format to create.</param>
        /// <param name="loadAll">Whether all parts of the image are loaded.</param>
        /// <returns>Returns <c>true</c> if the image was created else <c>false</c>.</returns>
        public virtual bool Create(string formatId, bool loadAll = true)
        {
            return IrsdkWrapper.Create(formatId, loadAll ? LoadParameters.All : LoadParameters.None);
        }

        /// <summary>
        /// Gets/Sets the original image size.
        /// </summary>
        internal Size OriginalSize { get; set; }

        internal bool InternalLoadData(byte[] imageData)
        {
            try
            {
                // The dirty flag follows the back-buffer update, so a failed update leaves Swap
                // with nothing to do.
                _dirty = IrsdkWrapper.Format.UpdateBackBuffer(imageData, 0, imageData.Length);
                return _dirty;
            }
            catch (Exception)
            {
                // Any failure is reported as false rather than thrown.
                return false;
            }
        }

        /// <summary>
        /// Override to derive and extend Load operation
        /// </summary>
        /// <returns>Returns <c>true</c> if load success else <c>false</c>.</returns>
        public virtual bool Load(byte[] image, int size)
        {
            try
            {
                if (image == null)
                {
                    throw new InvalidOperationException("Image is null");
                }
                _dirty = true;

                bool returnVal = true;
                
                // After the first image only the back buffer is refreshed; the next Swap makes it
                // current. The first load instead parses fully and takes its size from the frame.
                if (_firstImageLoaded == true)
                    returnVal = IrsdkWrapper.Format.UpdateBackBuffer(image, 0, size);
                else
                {
                    // The Format3 path is preferred when present.
                    if (IrsdkWrapper.Format3 != null)
                        IrsdkWrapper.Format3.Load(image, 0, size, true);
                    else
                        IrsdkWrapper.Format.Load(image, 0, size);

                    OriginalSize = new Size(IrsdkWrapper.Frame.Width, IrsdkWrapper.Frame.Height);
                    _firstImageLoaded = true;
                    // The subclass hook runs only after OriginalSize is set, so overrides can read
                    // the new size.
                    Load();

                }
                
                RaiseChangedEvent();
                return returnVal;
            }
            catch (Exception ex)
            {
                // Every failure, including a null image, leaves as a ThermalException wrapping the
                // cause.
                throw new ThermalException(AllResources.IRImage_FailedToOpen, ex);
            }
        }

        /// <summary>
        /// Override to derive and extend Load operation
        /// </summary>
        public virtual bool Load(byte[] image)
        {
            // A null array throws NullReferenceException here before reaching the wrapped checks.
            return Load(image, image.Length);
        }

        /// <summary>
        /// Override to derive and extend Load operation
        /// </summary>
        public virtual bool Load(byte[] image, ImageLoadParameters loadParams)
        {
            try
            {
                LoadParameters loadParameters = (LoadParameters)loadParams;
                _dirty = true;
                // The format's load parameters are swapped only for this call and restored after
                // the subclass hook. On an exception they are not restored.
                LoadParameters loadParamsSave = IrsdkWrapper.Format.LoadParameters;
                IrsdkWrapper.Format.LoadParameters = loadParameters;

                if (IrsdkWrapper.Format3 != null)
                    IrsdkWrapper.Format3.Load(image, 0, image.Length, true);
                else
                    IrsdkWrapper.Format.Load(image, 0, image.Length);

                OriginalSize = new Size(IrsdkWrapper.Frame.Width, IrsdkWrapper.Frame.Height);

                _firstImageLoaded = true;

                Load();
                IrsdkWrapper.Format.LoadParameters = loadParamsSave;

                RaiseChangedEvent();
                return true;
            }
            catch (Exception ex)
            {
                throw new ThermalException(AllResources.IRImage_FailedToOpen, ex);
            }
        }

        internal virtual void Load() { }

        /// <summary>
        /// Obtains raw image data as a byte array.
        /// </summary>
        /// <returns>Raw image data as byte array.</returns>
        public virtual byte[] GetData()
        {
            try
            {
                var format3 = IrsdkWrapper.Format3;

                // Returns null when the format has no Format3 support.
                return format3 != null ? format3.GetData() : null;
            }
            catch (Exception ex)
            {
                throw new ThermalException(AllResources.IRImage_FailedToOpen, ex);
            }

        }

        /// <summary>
        /// Obtains formatted image data as a byte array.
        /// </summary>
        /// <returns>Formatted image data as byte array.</returns>
        public virtual byte[] GetFormattedImageData()
        {
            try
            {
                var format3 = IrsdkWrapper.Format3;

                return format3 != null ? format3.GetFormattedImageData() : null;
            }
            catch (Exception ex)
            {
                throw new ThermalException(AllResources.IRImage_FailedToOpen, ex);
            }
        }

        /// <summary>
        /// Obtains data as a stream. The caller must close this stream.
        /// </summary>
        /// <param name="stream"> The stream to put the image data into.</param>
        /// <returns><c>True</c> if image data could be obtained, else <c>false</c>.</returns>
        public virtual bool GetData(Stream stream)
        {
            try
            {
                // Without Format8 the raw bytes are written; false when none exist. Errors are
                // traced and give false, not thrown.
                var format8 = IrsdkWrapper.Format8;
                if (format8 == null)
                {
                    var data = GetData();
                    if (data != null)
                    {
                        stream.Write(data, 0, data.Length);
                        return true;
                    }
                    return false;
                }
                return format8.GetData(stream);

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                return false;
            }
        }

        internal string GetFormatId()
        {
            return IrsdkWrapper.Format.Identity;
        }

        /// <summary>
        /// Save the image to a file.
        /// </summary>
        public void SaveSnapshot(string filename)
        {
            // The Image bitmap is disposed after saving, so each Image getter call is taken to
            // hand out its own bitmap.
            using (var bitmap = Image)
            {
                SaveSnapshot(filename, bitmap);
            }
        }

        private MirrorMode CurrentImageMirrorMode { get; set; }

        private IFrame CurrentFrame
        {
            get
            {
                return IrsdkWrapper.Frame;
            }
        }

        /// <summary>
        /// Detaches the frame and its radiometric, fusion and sketch parts under the frame write
        /// lock, remapping the fusion region into unrotated, unmirrored coordinates. Example at
        /// 90°: on a 320 wide source, roi (10,20,50,30) becomes (320-(20+30), 10, 30, 50) =
        /// (270,10,30,50).
        /// </summary>
        private void DetachFrame()
        {
            EnterWriteLock();
            try
            {
                if (CurrentFrame != null)
                {
                    CurrentFrame.Detach();
                    var radiometric = CurrentFrame as IRadiometric;
                    if (radiometric != null)
                    {
                        radiometric.Detach();
                        var measurable = CurrentFrame as IMeasurements;
                        if (measurable != null)
                        {
                            // Measurements are refreshed from the just-detached radiometry so they
                            // do not point at the shared data.
                            measurable.UpdateRadiometry(radiometric);
                        }
                    }
                    var f = CurrentFrame as IFusion;
                    if (f != null && f.IsValid)
                    {
                        // The region is copied before Detach, which may replace it.
                        var roi = new Rectangle(f.RegionOfInterest.Location, f.RegionOfInterest.Size);
                        var attached = f.IsAttached;
                        f.Detach();
                        if (attached)
                        {
                            var source = CurrentFrame;
                            if (CurrentImageMirrorMode != MirrorMode.Off)
                            {
                                // Left mirroring flips vertically: y becomes height - (top +
                                // height), x is kept.
                                if ((CurrentImageMirrorMode & MirrorMode.Left) == MirrorMode.Left)
                                {
                                    var x = roi.Left;
                                    var y = source.Height - (roi.Height + roi.Top);
                                    roi = new Rectangle(x, y, roi.Width, roi.Height);
                                }
                                // Top mirroring flips horizontally: x becomes width - (left +
                                // width), y is kept.
                                if ((CurrentImageMirrorMode & MirrorMode.Top) == MirrorMode.Top)
                                {
                                    var x = source.Width - (roi.Width + roi.Left);
                                    var y = roi.Top;
                                    roi = new Rectangle(x, y, roi.Width, roi.Height);
                                }
                            }
                            if (_RotationAngle != null)
                            {
                                var x = roi.X;
                                var y = roi.Y;
                                var width = roi.Width;
                                var height = roi.Height;
                                switch (_RotationAngle)
                                {
                                    case RotateFlipType.Rotate90FlipNone:
                                        x = source.Width - (roi.Y + roi.Height);
                                        y = roi.X;
                                        width = roi.Height;
                                        height = roi.Width;
                                        break;
                                    case RotateFlipType.Rotate270FlipNone:
                                        x = roi.Y;
                                        y = source.Height - (roi.X + roi.Width);
                                        width = roi.Height;
                                        height = roi.Width;
                                        break;
                                    case RotateFlipType.Rotate180FlipNone:
                                        x = source.Width - roi.X - roi.Width;
                                        y = source.Height - roi.Y - roi.Height;
                                        width = roi.Width;
                                        height = roi.Height;
                                        break;
                                }
                                roi = new Rectangle(x, y, width, height);
                            }
                            f.RegionOfInterest = roi;
                        }
                    }
                    var sketchable = CurrentFrame as ISketch;
                    if (sketchable != null && sketchable.Sketch != null)
                    {
                        sketchable.Sketch.Detach();
                    }
                }
            }
            finally
            {
                ExitWriteLock();
            }
        }

        internal void EnterWriteLock()
        {
            if (CurrentFrame != null)
            {
                CurrentFrame.LockWrite();
            }
        }

        internal void ExitWriteLock()
        {
            if (CurrentFrame != null)
            {
                CurrentFrame.UnlockWrite();
            }
        }

        /// <summary>
        /// Bakes the pipeline rotation and flip into the frame pixels, then clears the pipeline
        /// rotation. With saveAngle, an unchanged angle since the last save marks the rotation as
        /// not dirty so it is not applied again.
        /// </summary>
        internal void PreprocessSave(bool saveAngle = false)
        {
            if (Pipeline != null)
            {
                if (Pipeline.RotateFlip != null || Pipeline.Flip != MirrorMode.Off)
                {
                    // DetachFrame takes the same write lock again, so LockWrite must allow
                    // re-entry by one thread.
                    EnterWriteLock();
                    try
                    {
                        DetachFrame();
                        using (var rotation = new RotationFilter(false))
                        {
                            if (Pipeline.RotateFlip != null)
                            {
                                rotation.RotateFlip = Pipeline.RotateFlip.Value;

                                if (saveAngle)
                                {
                                    if (Pipeline != null && Pipeline.RotateFlip != null)
                                        if (Pipeline.RotateFlip == _lastAngle)
                                            rotation._isDirtyRotation = false;

                                    _lastAngle = Pipeline.RotateFlip;
                                }
                            }
                            rotation.Flip = Pipeline.Flip;
                            var frame = CurrentFrame;
                            rotation.Update(ref frame, frame);

                            // Cleared because the frame now holds rotated pixels; leaving it set
                            // would rotate twice.
                            _RotationAngle = null;
                            Pipeline.RotateFlip = null;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
        }

        /// <summary>
        /// Save the image to a file with an overlay.
        /// </summary>
        /// <param name="filename">The file name to save to. Filename must include a 3 letter format extender i.e .png or .jpeg</param>
        /// <param name="overlay">Overlay image for the image being saved.</param>
        public virtual void SaveSnapshot(string filename, Bitmap overlay)
        {
            InternalSaveSnapshot(filename, overlay);
        }

        /// <summary>
        /// Save the image to a file with an overlay.
        /// </summary>
        /// <param name="filename">The file name to save to. Filename must include a 3 letter format extender i.e .png or .jpeg</param>
        /// <param name="overlay">Overlay image for the image being saved.</param>
        public void InternalSaveSnapshot(string filename, Bitmap overlay)
        {
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentException(AllResources.PathMustBeValid, "filename");
            }

            // A name without an extension is saved as JPEG.
            if (string.IsNullOrEmpty(Path.GetExtension(filename)))
            {
                filename += ".jpg";
            }

#pragma warning disable 0168
            try
            {
                if (Pipeline != null)
                {
                    // Rotation state is restored after baking so the on-screen view keeps its
                    // rotation; only the saved pixels change.
                    var rotationAngleSave = _RotationAngle;
                    var rotationFlip = Pipeline.RotateFlip;
                    PreprocessSave(true);
                    _RotationAngle = rotationAngleSave;
                    Pipeline.RotateFlip = rotationFlip;
                }

                // The overlay is copied so the caller keeps ownership of its bitmap; a null
                // overlay fails here and surfaces as ThermalException.
                IrsdkWrapper.SaveSnapshot(filename, new Bitmap(overlay));
            }
            catch (Exception ex)
            {
                throw new ThermalException(AllResources.IRIMage_SaveFailed, ex);
            }
#pragma warning restore 0168       
        }

        /// <summary>
        /// Used to swap the next frame with the current frame.
        /// </summary>
        public void Swap()
        {
            // Only a loaded back buffer is swapped; repeated calls without a new load do nothing.
            if (!_dirty)
            {
                return;
            }
            // The flag is cleared before the swap, so a failed swap is not retried and raises no
            // event.
            _dirty = false;

            try
            {
                if (IrsdkWrapper != null && IrsdkWrapper.Format != null)
                    IrsdkWrapper.Format.Swap();

                OriginalSize = new Size(IrsdkWrapper.Frame.Width, IrsdkWrapper.Frame.Height);
            }
            catch
            {
                return;
            }

            RaiseChangedEvent();
        }

        /// <summary>
        /// Externally controlled switch to enable and disable raising changed events.
        /// </summary>
        public bool IsSilent { get; set; }

        /// <summary>
        /// Raise the <c>Changed</c> event safely, if and only if delegates are attached to receive them.
        /// </summary>
        protected virtual void RaiseChangedEvent()
        {
            var e = ImageChangedEventArgs.Empty;
            OnChanged(e);
        }

        /// <summary>
        /// Event raised when the bitmap data or images content changes.
        /// </summary>
        public event EventHandler<ImageChangedEventArgs> Changed;

        internal void OnChanged(ImageChangedEventArgs e)
        {
            // While silent, change events are dropped, not queued.
            if (IsSilent)
                return;

            var changed = Changed;
            if (changed != null)
                changed(this, e);
        }

        internal void FireChanged()
        {
            RaiseChangedEvent();
        }

        /// <summary>
        /// Returns an abstraction for <c>ImageProcessing</c> functionality.
        /// </summary>
        public ImageProcessing.ImageProcessing ImageProcessing
        {
            get { return _imageProcessing; }
        }

        internal ThermalColorizationPipeline ThermalColorizationPipeline
        {
            // Created on first use and kept for the life of the image.
            get { return _thermalColorizationPipeline ?? (_thermalColorizationPipeline = new ThermalColorizationPipeline()); }
        }

        /// <summary>
        /// Returns an abstraction for <c>ThermalPipeline</c> functionality.
        /// </summary>
        public ThermalPipeline ThermalPipeline
        {
            get { return _thermalPipeline ?? (_thermalPipeline = new ThermalPipeline(this)); }
        }

        /// <summary>
        /// Returns an abstraction for <c>Pipeline</c> functionality.
        /// </summary>
        protected internal Pipeline Pipeline { get; set; }

        /// <summary>
        /// Returns the width of the image.
        /// </summary>
        public virtual int Width
        {
            get
            {
                return FindSize().Width;
            }
        }

        /// <summary>
        /// Returns the height of the image.
        /// </summary>
        public virtual int Height
        {
            get
            {
                return FindSize().Height;
            }
        }

        /// <summary>
        /// Returns the size (width and height).
        /// </summary>
        public virtual Size Size
        {
            get
            {
                return FindSize();
            }
        }

        /// <summary>
        /// A 90 or 270 degree rotation swaps width and height, e.g. 320x240 reports 240x320; 180
        /// and none keep it.
        /// </summary>
        internal Size FindSize()
        {
            if (Pipeline == null || Pipeline.RotateFlip == null)
            {
                return OriginalSize;
            }

            if (Pipeline.RotateFlip.Value == RotateFlipType.Rotate90FlipNone ||
                Pipeline.RotateFlip.Value == RotateFlipType.Rotate270FlipNone)
            {
                return new Size(OriginalSize.Height, OriginalSize.Width);
            }
            return OriginalSize;
        }

        /// <summary>
        /// Holds current GPS information (<c>null</c> if not available).
        /// </summary>
        public GPSInfo GpsInformation
        {
            get
            {
                // Returns a fresh copy each call, or null when the frame has no valid GPS.
                if (IrsdkWrapper.Frame is IGPS && (IrsdkWrapper.Frame as IGPS).IsValid)
                {
                    var gpsInformation = new GPSInfo();
                    var gps = IrsdkWrapper.Frame as IGPS;
                    gpsInformation.IsValid = gps.IsValid;
                    gpsInformation.LatitudeRef = gps.LatitudeRef;
                    gpsInformation.Latitude = gps.Latitude;
                    gpsInformation.LongitudeRef = gps.LongitudeRef;
                    gpsInformation.Longitude = gps.Longitude;
                    gpsInformation.AltitudeRef = gps.AltitudeRef;
                    gpsInformation.Altitude = gps.Altitude;
                    gpsInformation.Timestamp = gps.Time;
                    gpsInformation.Dop = gps.DOP;
                    gpsInformation.Satellites = gps.Satellites;
                    gpsInformation.MapDatum = gps.MapDatum;
                    return gpsInformation;
                }
                return null;
            }
        }

        /// <summary>
        /// Holds the compass reading (<c>null</c> if not available).
        /// </summary>
        public CompassInfo CompassInformation
        {
            get
            {
                int deg, roll, pitch;
                if (IrsdkWrapper.Frame is ICompassInfo compass && compass.GetCompassInformation(out deg, out roll, out pitch))
                {
                    return new CompassInfo(deg, roll, pitch);
                }
                return null;
            }
        }

        private string descriptionPriv;

        /// <summary>
        /// Description of the Image.
        /// </summary>
        public virtual string Description
        {
            get
            {
                // With EXIF data the comment lives there; otherwise a local field holds it, and it
                // is not carried into EXIF later.
                var comment = string.Empty;

                if (IrsdkWrapper.ExifData != null)
                {
                    comment = IrsdkWrapper.ExifData.UserComment;
                }
                else
                {
                    comment = descriptionPriv;
                }

                return comment;
            }
            set
            {
                if (IrsdkWrapper.ExifData != null)
                {
                    IrsdkWrapper.ExifData.UserComment = value;
                }
                else
                {
                    descriptionPriv = value;
                }

                // The change event fires even if the value is the same.
                OnChanged(new ImageChangedEventArgs());
            }
        }

        /// <summary>
        /// Perform blocking timeout-less acquire of the instances critical section.
        /// </summary>
        public void EnterLock()
        {
            // EnterLock must be paired with ExitLock on the same thread, as Monitor requires.
            Monitor.Enter(_lock);
        }

        /// <summary>
        /// Attempts to enter the critical mutex of this <c>ImageBase</c>
        /// </summary>
        public bool TryEnterLock()
        {
            return Monitor.TryEnter(_lock);
        }

        /// <summary>
        /// Exits the critical mutex region of this <c>ImageBase</c>
        /// </summary>
        public void ExitLock()
        {
            Monitor.Exit(_lock);
        }

        /// <summary>
        /// Gets value indicating whether instance is disposed.
        /// </summary>
        public bool IsDisposed
        {
            get { return Disposed; }
        }

        /// <summary>
        /// Returns an image version
        /// </summary>
        public static string Version
        {
            get
            {
                var version = GetVer();
                if (version == null)
                    return string.Empty;

                return version.FileVersion;
            }
        }

        private static System.Diagnostics.FileVersionInfo GetVer()
        {
            var ass = System.Reflection.Assembly.GetExecutingAssembly();

            // An assembly loaded from bytes has an empty location; the version is then reported as
            // an empty string.
            if (ass.Location == string.Empty)
                return null;
            
            return System.Diagnostics.FileVersionInfo.GetVersionInfo(ass.Location);
        }

        /// <summary>
        /// Method to determine whether the image contains a sketch
        /// </summary>
        public virtual bool HasSketch()
        {
            var sketchable = IrsdkWrapper.Frame as ISketch;
            if (sketchable != null && sketchable.Sketch != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Method to determine whether the image's sketch is currently enabled
        /// </summary>
        public bool IsSketchEnabled()
        {
            var sketchable = IrsdkWrapper.Frame as ISketch;
            if (sketchable != null && sketchable.Sketch != null && sketchable.Enabled)
            {
                return true;
            }
            return false;
        }

        internal static ImageBase CreateFromStream(Stream stream)
        {
            // The stream decides the class: IR data gives a thermal image, anything else a visual
            // one.
            if (IrsdkWrapper.IsIrImage(stream))
            {
                return new ThermalImageFile(stream);
            }
            return new VisualImageFile(stream);
        }

        internal static ImageBase CreateFromStream(Stream stream, FileMetaData fileMetaData)
        {
            if (IrsdkWrapper.IsIrImage(stream))
            {
                return new ThermalImageFile(stream, fileMetaData);
            }
            return new VisualImageFile(stream, fileMetaData);
        }

        internal FileMetaData FileMetaData { get; set; }
    }
}
