using System;
using System.Drawing;
using System.IO;
using System.Security.Permissions;
using System.Xml.Linq;
using System.Xml.XPath;

using Valvobex.Atlas.Image.Playback;
using Valvobex.Cronos;
using Valvobex.Cronos.Filter;
using Valvobex.Cronos.ImageProcessing;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Represents a thermal image file.
    /// </summary>
    public sealed class ThermalImageFile : ThermalImage, IDisposable
    {
        /// <summary>
        /// Created once in each constructor; the Stream and path constructors chain through the
        /// parameterless one and replace its player, disposing it first.
        /// </summary>
        private readonly ThermalSequencePlayer _sequencePlayer;
        
        private bool HasOverlay { get; set; }

        /// <summary>
        /// Creates a new ThermalImageFile.
        /// </summary>
        public ThermalImageFile()
        {
            // Any failure while building the SDK state is wrapped in one ThermalException so
            // callers see a single error type, with the cause as inner exception.
            try
            {
                Initialize();

                // Opens an empty format with no stream, so the object holds a format before any
                // file is loaded.
                IrsdkWrapper.Open();

                ColorDistribution = ColorDistribution.HistogramEqualization;
                PaletteManager.FetchPaletteFromImage();

                _sequencePlayer = new ThermalSequencePlayer(this);
                TemperatureUnit = DefaultTemperatureUnit;
                DistanceUnit = DefaultDistanceUnit;
            }
            catch (Exception e)
            {
                throw new ThermalException(AllResources.CannotCreateInternalObject, e);
            }

            // Checked outside the try so that a missing format gets its own ThermalException
            // without an inner exception.
            if (IrsdkWrapper.Format == null)
            {
                throw new ThermalException(AllResources.CannotCreateInternalObject);
            }
        }
        /// <summary>
        /// Creates a new ThermalImageFile from a thermal image stored in a byte array.
        /// </summary>
        public ThermalImageFile(Byte[] fff)
        {
            Initialize();

            // Change events are held back while the byte array is loaded and switched back on only
            // after the player exists.
            IsSilent = true;

            // Unlike the other constructors this one throws InvalidOperationException, not
            // ThermalException, on bad data.
            if (IrsdkWrapper.OpenFromFff(fff) == false)
            {
                throw new InvalidOperationException("Invalid image.");
            }

            TemperatureUnit = DefaultTemperatureUnit;
            DistanceUnit = DefaultDistanceUnit;

            // Starts a fresh pipeline with histogram equalization as its only filter before the
            // first load, so LoadImage colours the image.
            Pipeline = new Pipeline();
            Pipeline.Add(new HistogramEqualizationColorizationFilter());
            LoadImage(TemperatureUnit, DistanceUnit);
            _sequencePlayer = new ThermalSequencePlayer(this);
            IsSilent = false;
        }

        /// <summary>
        /// Dispose method for ThermalImageFile
        /// </summary>
        public new void Dispose()
        {
            // The player is disposed before the base so it stops using the image before the image
            // state is torn down.
            ThermalSequencePlayer.Dispose();
            base.Dispose();
        }
        
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            FileName = string.Empty;
            FileExtension = string.Empty;
        }

        /// <summary>
        /// Creates a new ThermalImageFile and loads the image specified.
        /// </summary>
        /// <param name="path">The image to load</param>
        public ThermalImageFile(string path) : this()
        {
            Open(path);
            TemperatureUnit = DefaultTemperatureUnit;
            DistanceUnit = DefaultDistanceUnit;
            _sequencePlayer.Dispose();
            _sequencePlayer = new ThermalSequencePlayer(this);
        }

        /// <summary>
        /// Creates a new ThermalImageFile and loads the image specified.
        /// </summary>
        /// <param name="path">The description of a stream from which the image is loaded</param>
        /// <param name="metaData">The metadata for the image</param>
        internal ThermalImageFile(Stream path, FileMetaData metaData = null) : this()
        {
            // Set before Initialize, which resets only FileName and FileExtension, so the metadata
            // survives it.
            FileMetaData = metaData;
            Initialize();
            // Open copies FileName and DateTime from the metadata when it is not null.
            Open(path, metaData);
            TemperatureUnit = DefaultTemperatureUnit;
            DistanceUnit = DefaultDistanceUnit;
            _sequencePlayer.Dispose();
            _sequencePlayer = new ThermalSequencePlayer(this);
        }

        /// <summary>
        /// Creates a new ThermalImageFile and loads the image specified.
        /// </summary>
        /// <param name="path">The stream from which the image is loaded</param>
        public ThermalImageFile(Stream path) : this(path, null)
        {
        }

        /// <summary>
        /// Gets the thermal sequence player for this ThermalImageFile.
        /// </summary>
        /// <value>
        /// The thermal sequence player.
        /// </value>
        public ThermalSequencePlayer ThermalSequencePlayer => _sequencePlayer;

        /// <summary>
        /// Gets the number of frames in this image file.
        /// </summary>
        /// <returns></returns>
        public int Count()
        {
            // Reads the frame count under the image lock so it does not race with a save or frame
            // change that holds the same lock.
            EnterLock();
            try
            {
                // Returns 0 when no format is loaded.
                return IrsdkWrapper.CheckNumberOfFrames();
            }
            finally
            {
                ExitLock();
            }
        }

        /// <summary>
        /// Gets the name of the thermal image file.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        public string FileName { get; internal set; }

        /// <summary>
        /// Gets the file extension of the file e.g ".jpg"
        /// </summary>
        internal string FileExtension { get; set; }

        /// <summary>
        /// Gets if the thermal image file contains UltraMax data that can be manually converted.
        /// </summary>
        /// <value>
        /// true if the thermal image file contains UltraMax data that can be manually converted; otherwise false.
        /// </value>
        public bool ContainsUltraMaxData => IrsdkWrapper.Frame.MetaData().Attribute(XNames.IsUltraMaxAttributeXName) is XAttribute attr && (bool)attr;

        /// <summary>
        /// Converts an JPG+UltraMax image to an SR jpg. May only be applied on UltraMax images. See <see cref="ContainsUltraMaxData"/>.
        /// </summary>
        public void ConvertToUltraMax()
        {
            // Only images flagged with the UltraMax attribute may be converted; other images throw
            // here.
            if (!ContainsUltraMaxData)
            {
                throw new InvalidOperationException("Can only convert UltraMax images.");
            }

            // A frame without ISuperResolution2 passes silently and nothing changes.
            if (IrsdkWrapper.Frame is ISuperResolution2 f)
            {
                f.Create();
                // The frame size changes after conversion, so OriginalSize is refreshed and
                // measurements are invalidated before listeners are told.
                OriginalSize = new Size(IrsdkWrapper.Frame.Width, IrsdkWrapper.Frame.Height);
                Measurements.Invalidate();
                OnChanged(new ImageChangedEventArgs());
            }
        }

        /// <summary>
        /// Gets the stored title of the image.
        /// </summary>
        public string Title
        {
            get
            {
                // With no EXIF data or an empty EXIF title, the file name is used instead; this is
                // an empty string when nothing was opened from a path.
                if (IrsdkWrapper.ExifData == null || String.IsNullOrEmpty(IrsdkWrapper.ExifData.Title))
                {
                    return Path.GetFileName(FileName);
                }
                return IrsdkWrapper.ExifData.Title;
            }
        }

        /// <summary>
        /// Gets/Sets the quality of the image
        /// </summary>
        internal int Quality
        {
            get 
            {
                // Formats without JPG settings report quality 0 and silently ignore writes.
                if (IrsdkWrapper.JpgSettings != null)
                {
                    return IrsdkWrapper.JpgSettings.Quality;
                }
                return 0;
            }
            set
            {
                if (IrsdkWrapper.JpgSettings != null)
                {
                    IrsdkWrapper.JpgSettings.Quality = value;
                }
            }
        }

        /// <summary>
        /// Detects if the image represents a thermal image.
        /// </summary>
        /// <param name="fileName">The thermal image complete path.</param>
        /// <returns>True if it is thermal image, false if not.</returns>
        public static bool IsThermalImage(string fileName)
        {
            // Any exception while probing, including a missing file, gives false instead of an
            // error.
            bool bIRImage;
            try
            {
                bIRImage = IrsdkWrapper.IsIrImage(fileName);
            }
            catch (Exception)
            {
                bIRImage = false;
            }
            return bIRImage;
        }

        /// <summary>
        /// Detects if the image represents a thermal image.
        /// </summary>
        /// <param name="stream">The stream</param>
        /// <returns>True if it is thermal image, false if not.</returns>
        public static bool IsThermalImage(Stream stream)
        {
            // Only a null stream throws; read failures are reported as false.
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            bool bIRImage;
            try
            {
                bIRImage = IrsdkWrapper.IsIrImage(stream);
            }
            catch (Exception)
            {
                bIRImage = false;
            }
            return bIRImage;
        }

        internal override void OnChanged(TemperatureUnitEventArgs e)
        {
            base.OnChanged(e);
        }

        /// <summary>
        /// Opens a thermal image stored in a byte array. The image must be FFF or FPF.
        /// </summary>
        /// <param name="stream">The thermal image. Must be FFF or FPF.</param>
        public void Open(Stream stream)
        {
            Open(stream, null);
        }

        internal void OpenFff(Byte[] image)
        {
            // The units are captured first because a failed open resets the wrapper, and the
            // temperature unit is put back afterwards.
            TemperatureUnit currentTemperatureSetting = TemperatureUnit;
            DistanceUnit currentDistanceUnit = DistanceUnit;
            try
            {
                // Playback is stopped before the format is replaced under the player.
                ThermalSequencePlayer.Stop();
                IsSilent = true;
                if (!IrsdkWrapper.OpenFromFff(image))
                {
                    throw new InvalidOperationException("Invalid image.");
                }
                LoadImage(currentTemperatureSetting, currentDistanceUnit);
            }
            catch (Exception)
            {
                // On failure an empty format is opened so the wrapper never keeps a half-loaded
                // one, and the original error is replaced by ThermalException.
                IrsdkWrapper.Open();
                TemperatureUnit = currentTemperatureSetting;
                throw new ThermalException(AllResources.IRImage_FailedToOpen);
            }
            finally
            {
                IsSilent = false;
                // One change event is raised in every case, success or failure, once silence ends.
                RaiseChangedEvent();
            }

        }

        internal void Open(Stream imageStream, FileMetaData metaData)
        {
            TemperatureUnit currentTemperatureSetting = TemperatureUnit;
            DistanceUnit currentDistanceUnit = DistanceUnit;

            try
            {
                ThermalSequencePlayer.Stop();
                IsSilent = true;
                if (!IrsdkWrapper.Open(imageStream))
                {
                    throw new InvalidOperationException("Invalid image.");
                }
                LoadImage(currentTemperatureSetting, currentDistanceUnit);
                if (metaData != null)
                {
                    FileName = metaData.FileName;
                    DateTime = metaData.CreatedDate;
                }
            }
            catch (Exception)
            {
                // Same recovery as in OpenFff; the distance unit is not restored here, unlike in
                // Open(string).
                IrsdkWrapper.Open();
                TemperatureUnit = currentTemperatureSetting;

                throw new ThermalException(AllResources.IRImage_FailedToOpen);
            }
            finally
            {
                IsSilent = false;
                RaiseChangedEvent();
            }
        }

        /// <summary>
        /// Loads the thermal image specified.
        /// </summary>
        /// <param name="fileName">Name of the file to load</param>
        /// <exception cref="System.ArgumentException">If the file name is null or empty</exception>
        /// <exception cref="System.IO.FileNotFoundException">Generated if the file does not exist</exception>
        /// <exception cref="ThermalException">Generated if the file is not a thermal image file</exception>
        public void Open(string fileName)
        {
            // Null or empty is rejected before the permission demand, because Path.GetFullPath
            // throws on an empty string.
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException(AllResources.PathMustBeValid, "fileName");
            }

            // A security demand on the full path; it throws SecurityException if read access is
            // denied.
            DemandFileIoPermission(FileIOPermissionAccess.Read, fileName);

            if (File.Exists(fileName) == false)
            {
                throw new FileNotFoundException(AllResources.FileDoesNotExist, fileName);
            }

            TemperatureUnit currentTemperatureSetting = TemperatureUnit;
            DistanceUnit currentDistanceUnit = DistanceUnit;

            try
            {
                ThermalSequencePlayer.Stop();
                IsSilent = true;
                // The file stream is owned by the wrapper from here and is closed by its Clear or
                // Close.
                if (!IrsdkWrapper.Open(IrsdkWrapper.CreateFileStream(new FileInfo(fileName))))
                {
                    throw new InvalidOperationException("Invalid image.");
                }
                LoadImage(currentTemperatureSetting, currentDistanceUnit);
            }
            catch (Exception)
            {
                IrsdkWrapper.Open();
                TemperatureUnit = currentTemperatureSetting;
                DistanceUnit = currentDistanceUnit;

                throw new ThermalException(AllResources.IRImage_FailedToOpen);
            }
            finally
            {
                IsSilent = false;
                RaiseChangedEvent();
            }
            // The name and extension are set only after a successful load; the extension is later
            // used to complete save names that have none.
            FileName = fileName;
            FileExtension = Path.GetExtension(fileName);
        }

        /// <summary>
        /// Closes the image file.
        /// </summary>
        public void Close()
        {
            IrsdkWrapper.Close();
        }
        
        /// <summary>
        /// Crops out the rectangle given and saves the image, using filename prefixed with C_ and saves in to the same directory.
        /// </summary>
        /// <param name="rect">The area of the image to crop out.</param>
        /// <param name="path">The save file pattern (including path) where C_ will be added before the name of the file</param>
        public void Crop(Rectangle rect, String path)
        {
            // When a rotation is set, a snapshot is saved before the crop as well as after it.
            if (_RotationAngle != null)
            {
                InternalSaveSnapshot(path, Image);
            }
            IrsdkWrapper.Crop(rect, path);
            InternalSaveSnapshot(path, Image);
        }

        /// <summary>
        /// Saves a new image with the optional overlay.
        /// </summary>
        /// <param name="overlay">The overlay to put on the image. NULL for no overlay.</param>
        /// <exception cref="System.InvalidOperationException">Thrown if an image is not loaded</exception>
        /// <exception cref="ThermalException">Thrown if unable to save the image</exception>
        public void Save(Bitmap overlay)
        {
            if (overlay != null)
            {
                // With no overlay, the current Image is saved as the JPEG image.
                JpegImage = overlay;
                HasOverlay = true;
            }
            else
            {
                JpegImage = Image;
            }

            try
            {
                Save();
            }
            finally
            {
                HasOverlay = false;
            }
        }

        /// <summary>
        /// Saves an image to the filename specified with the optional overlay.
        /// </summary>
        /// <param name="filename">The name of the file to output</param>
        /// <param name="overlay">The overlay to put on the image. NULL for no overlay.</param>
        /// <exception cref="System.ArgumentException">Thrown if no filename is given</exception>
        /// <exception cref="ThermalException">Thrown if unable to save the image</exception>
        public void Save(String filename, Bitmap overlay)
        {
            if (overlay != null)
            {
                JpegImage = overlay;
                // HasOverlay stops Save(filename) from replacing the overlay with Image; it is
                // cleared afterwards, but not if the save throws.
                HasOverlay = true;
            }

            Save(filename);

            HasOverlay = false;
        }

        /// <summary>
        /// Saves a new image with the optional overlay to the <see cref="Stream"/>.
        /// </summary>
        /// <param name="targetStream">The <see cref="Stream"/> to save the image to.</param>
        /// <param name="overlay">The overlay to put on the image. NULL for no overlay.</param>
        /// <exception cref="System.InvalidOperationException">Thrown if an image is not loaded</exception>
        /// <exception cref="ThermalException">Thrown if unable to save the image</exception>
        public void Save(Stream targetStream, Bitmap overlay = null)
        {
            if (overlay != null)
            {
                JpegImage = overlay;
            }
            else
            {
                JpegImage = Image;
            }

            // Events are silenced under the lock, and the earlier silence state is restored, not
            // forced off.
            EnterLock();
            bool currentIsSilent = IsSilent;
            IsSilent = true;
            try
            {
                PreprocessSave(false);
                IrsdkWrapper.Save(targetStream, JpegImage);
                // Reloads after writing to the target stream so the in-memory image matches what
                // was saved.
                LoadImage(TemperatureUnit, DistanceUnit);
            }
            catch (Exception e)
            {
                throw new ThermalException(AllResources.IRIMage_SaveFailed, e);
            }
            finally
            {
                IsSilent = currentIsSilent;
                ExitLock();
            }
        }

        /// <summary>
        /// Saves the opened image to its current location.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Thrown if an image is not loaded</exception>
        /// <exception cref="ThermalException">Thrown if unable to save the image</exception>
        public void Save()
        {
            if (!HasOverlay)
            {
                JpegImage = Image;
            }

            // Needs a file opened by path or metadata, since the save goes back to the wrapper's
            // own stream.
            if (String.IsNullOrEmpty(FileName))
            {
                throw new InvalidOperationException(AllResources.NoIRImageOpened);
            }

            EnterLock();
            bool currentIsSilent = IsSilent;
            IsSilent = true;
            try
            {
                PreprocessSave(false);
                IrsdkWrapper.Save(JpegImage);
            }
            catch (Exception e)
            {
                throw new ThermalException(AllResources.IRIMage_SaveFailed, e);
            }
            finally
            {
                IsSilent = currentIsSilent;
                ExitLock();
            }
        }

        /// <summary>
        /// Saves an image to the filename specified.
        /// </summary>
        /// <param name="filename">The name of the file to output</param>
        /// <exception cref="System.ArgumentException">Thrown if no filename is given</exception>
        /// <exception cref="ThermalException">Thrown if unable to save the image</exception>
        public void Save(String filename)
        {
            if (!HasOverlay)
            {
                JpegImage = Image;
            }

            if (String.IsNullOrEmpty(filename))
            {
                throw new ArgumentException(AllResources.PathMustBeValid, "filename");
            }

            // A name without an extension gets the opened file's extension; for example "out" plus
            // ".jpg" gives "out.jpg".
            if (String.IsNullOrEmpty(Path.GetExtension(filename)))
            {
                filename += FileExtension;
            }

            EnterLock();
            bool currentIsSilent = IsSilent;
            IsSilent = true;
            try
            {
                PreprocessSave(false);
                IrsdkWrapper.Save(filename, JpegImage);
            }
            catch (Exception e)
            {
                throw new ThermalException(AllResources.IRIMage_SaveFailed, e);
            }
            finally
            {
                IsSilent = currentIsSilent;
                ExitLock();
            }
            // From now on the object refers to the new file, because the wrapper keeps the new
            // file stream open.
            FileName = filename;
        }

        internal bool MoveToIndex(int index)
        {
            if (IrsdkWrapper == null || IrsdkWrapper.Format == null)
            {
                return false;
            }

            // Selecting the frame that is already current is a no-op that returns false and raises
            // no event.
            if (index == IrsdkWrapper.Format.SelectedIndex)
            {
                return false;
            }

            IrsdkWrapper.Format.SelectedIndex = index;

            Scale.InvalidateImage();
            Measurements.Invalidate();
            OnChanged(new ImageChangedEventArgs());
            return true;
        }

        internal bool Next()
        {
            if (IrsdkWrapper == null || IrsdkWrapper.Format == null)
            {
                return false;
            }
            // Returns false on the last frame, so Next never wraps around.
            if (IrsdkWrapper.Format.Count - 1 == IrsdkWrapper.Format.SelectedIndex)
            {
                return false;
            }
            IrsdkWrapper.Format.Next();

            OnChanged(new ImageChangedEventArgs());
            Scale.InvalidateImage();
            Measurements.Invalidate();
            return true;
        }

        internal bool Previous()
        {
            // This check does not guard against a null wrapper or format the way Next does.
            if (IrsdkWrapper.Format.SelectedIndex == 0)
            {
                return false;
            }
            IrsdkWrapper.Format.Previous();

            OnChanged(new ImageChangedEventArgs());
            Scale.InvalidateImage();
            Measurements.Invalidate();
            return true;
        }
        internal void First()
        {
            if (IrsdkWrapper != null && IrsdkWrapper.Format != null)
            {
                IrsdkWrapper.Format.First();

                OnChanged(new ImageChangedEventArgs());
                Scale.InvalidateImage();
                Measurements.Invalidate();
            }
        }

        internal void Last()
        {
            if (IrsdkWrapper != null && IrsdkWrapper.Format != null)
            {
                IrsdkWrapper.Format.Last();

                OnChanged(new ImageChangedEventArgs());
                Scale.InvalidateImage();
                Measurements.Invalidate();
            }
        }
        /// <summary>
        /// Demands access on the absolute path so that relative paths are checked against the real
        /// location.
        /// </summary>
        internal static void DemandFileIoPermission(FileIOPermissionAccess access, string path)
        {
            string p = Path.GetFullPath(path);
            var per = new FileIOPermission(access, p);
            per.Demand();
        }
    }
}
