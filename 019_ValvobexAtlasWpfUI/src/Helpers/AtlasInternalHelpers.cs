using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Wpf.UI.Helpers
{
    /// <summary>
    /// Atlas holder class to contain helper and wrapper methods around Atlas built in capablities
    /// </summary>
    public static class AtlasInternalHelpers
    {
        /// <summary>
        /// Create an instance of [ThermalImage/VisualImageFile] based on the stream data. If changes xml is passed will apply those modifications.
        /// </summary>
        /// <param name="stream">The input stream</param>
        /// <param name="fileMetaData">Optional file metadata if known.</param>
        /// <param name="xmlChanges">xml changes element</param>
        /// <returns></returns>
        public static ImageBase CreateFromStream(Stream stream, FileMetaData fileMetaData = null, XElement xmlChanges = null)
        {
            // Returns whatever the library gives back, which may be null; the null check below
            // depends on that.
            ImageBase image = ImageBase.CreateFromStream(stream, fileMetaData);

            // Edits are applied only to thermal images; for visual files, or when there is no
            // changes element, the image comes back exactly as loaded.
            if (xmlChanges != null && image != null)
            {
                ThermalImage thermal = image as ThermalImage;
                if (thermal != null)
                {
                    SerializeThermalImageFile.DeSerialize(thermal, xmlChanges);
                }
            }

            return image;
        }

        /// <summary>
        /// Get the xml fragment containing the changes that has been made to the thermal image relative to the xml version.
        /// </summary>
        /// <param name="thermalImage"></param>
        /// <returns>An xml element with the modified changes relative to the xml version. If no changes, returns null</returns>
        public static XElement GetImageChanges(ThermalImage thermalImage)
        {
            // Per the contract above, null means there are no edits, so callers must treat a null
            // result as "nothing to store".
            return SerializeThermalImageFile.Serialize(thermalImage);
        }

        /// <summary>
        /// Applies the changes stored in the xmlChanges element to the passed in thermal image.
        /// </summary>
        /// <param name="thermalImage"></param>
        /// <param name="xmlChanges">The xml contains the changes</param>
        public static void ApplyImageChanges(ThermalImage thermalImage, XElement xmlChanges)
        {
            SerializeThermalImageFile.DeSerialize(thermalImage, xmlChanges);
        }

        /// <summary>
        /// Load the image from file. Returns the image or null if failed.
        /// </summary>
        /// <param name="filePath"></param>
        public static ImageBase LoadFromFile(string filePath)
        {
            // A missing file yields null rather than an exception, matching the "null if failed"
            // contract.
            if (!File.Exists(filePath))
            {
                return null;
            }

            // Multi-frame recordings are never loaded through this path and also yield null. The
            // match is on the exact extension string, so an upper-case extension such as ".SEQ" is
            // not caught here.
            if (ExtensionHelpers.SequenceExtensions.Contains(Path.GetExtension(filePath)))
            {
                return null;
            }

            ImageBase image = null;

            // Metadata is read from the path before the stream is opened, so the file dates
            // describe the file on disk.
            var fileMetaData = FileMetaData.FromPath(filePath);
            using (var fileStream = File.OpenRead(filePath))
            {
                // The stream is closed as soon as loading returns, so the image must not rely on
                // reading from it later.
                image = LoadFromStream(fileStream, fileMetaData);
            }

            return image;
        }

        /// <summary>
        /// Load the image from stream. Returns the image or null if failed.
        /// </summary>
        /// <param name="stream">Input <see cref="Stream"/> to load the image from</param>
        /// <param name="fileMetaData">Optional <see cref="FileMetaData"/>, if not spcified the metadata will be loaded from the local OS</param>
        public static ImageBase LoadFromStream(Stream stream, FileMetaData fileMetaData = null)
        {
            return CreateFromStream(stream, fileMetaData);
        }

        /// <summary>
        /// Sequences are written through their own file's Save, ignoring any target path, stream or
        /// overlay. Returns true when that happened so callers can stop.
        /// </summary>
        private static bool OnlySaveSequence(IDisposable image)
        {
            var tfile = image as ThermalImageFile;
            if (tfile != null)
            {
                bool isSequence = IsSequence(image);
                if (isSequence)
                {
                    ((ThermalImageFile)image).Save();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Saves the image to disk.
        /// </summary>
        /// <param name="image">The currently displayed thermal image</param>
        /// <param name="filePath">The path where to save the image file</param>
        /// <param name="overlayBitmap">Optional bitmap to be included in the image save</param>
        public static void SaveToFile(IDisposable image, string filePath = null, Bitmap overlayBitmap = null)
        {
            // Must run before the path is resolved, because a sequence never writes to the given
            // path.
            if (OnlySaveSequence(image))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(filePath))
            {
                //Try to determine the file name from image based on type
                if (image is ThermalImageFile)
                {
                    filePath = ((ThermalImageFile)image).FileName;
                }
                else if (image is VisualImageFile)
                {
                    filePath = ((VisualImageFile)image).FileName;
                }
            }

            // Still empty after the fallback when the image is neither a thermal nor a visual
            // file, or its FileName is blank.
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentException("File path is null");
            }


            // Create truncates an existing file, so no old bytes remain after the new content.
            using (var fileStream = File.Create(filePath))
            {
                Save(image, fileStream, overlayBitmap);
            }

            // Runs after the stream is disposed, so the write cannot overwrite the date that is
            // set here.
            UpdateCreationTime(image, filePath);
        }

        /// <summary>
        /// Serialize the image into the provided targetStream.
        /// </summary>
        /// <param name="image">The image to persist</param>
        /// <param name="targetStream">The stream to persist the image in</param>
        /// <param name="overlayBitmap">Optional bitmap to be included in the image save</param>
        public static void Save(IDisposable image, Stream targetStream, Bitmap overlayBitmap = null)
        {
            if (OnlySaveSequence(image))
            {
                return;
            }

            // Any other kind of image falls through both branches and nothing is written, with no
            // error raised.
            if (image is ThermalImage)
            {
                var thermImage = image as ImageBase;
                if (thermImage == null)
                {
                    throw new ArgumentException("image is null");
                }

                // Must run before the frame is written so that pending edits end up in the saved
                // data.
                thermImage.PreprocessSave(false);

                thermImage.IrsdkWrapper.Frame.Save(targetStream, overlayBitmap);
            }
            else if (image is VisualImageFile)
            {
                var vsImage = image as VisualImageFile;

                vsImage.Save(targetStream, overlayBitmap);
            }
        }

        /// <summary>
        /// Indicates wether the given image contians more than 1 frame. I.e it is a sequence
        /// </summary>
        public static bool IsSequence(IDisposable image)
        {
            var thermalFile = image as ThermalImageFile;
            // A single-frame file counts as a still image. Count() walks the whole player, which
            // costs one pass per call.
            if (thermalFile != null && thermalFile.ThermalSequencePlayer.Count() > 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Update the creation date in the OS file-attribute if there is a value to work with
        /// </summary>
        /// <param name="image">The image currently handeling</param>
        /// <param name="filePath">The path the file is/or should be</param>
        private static void UpdateCreationTime(IDisposable image, string filePath)
        {
            DateTime? createdDate = null;

            // The date is chosen in this order: the file metadata's CreatedDate, then DateTaken if
            // it is set, then DateTime.
            if (image is ThermalImageFile)
            {
                var thermalImage = image as ThermalImageFile;
                if (thermalImage.FileMetaData != null)
                {
                    createdDate = thermalImage.FileMetaData.CreatedDate;
                }
                else if (thermalImage.DateTaken > DateTime.MinValue)
                {
                    createdDate = thermalImage.DateTaken;
                }
                else
                {
                    createdDate = thermalImage.DateTime;
                }
            }
            else if (image is VisualImageFile)
            {
                var visualImage = image as VisualImageFile;
                if (visualImage.FileMetaData != null)
                {
                    createdDate = visualImage.FileMetaData.CreatedDate;
                }
            }

            // If no date was found, the file keeps the creation time the OS gave it.
            if (createdDate.HasValue)
            {
                File.SetCreationTime(filePath, createdDate.Value);
            }
        }
    }
}
