/*
 * Fills an ImageState from an already loaded image. It records the pixel size and the image type,
 * then builds a proxy: a thermal IR with optional unit overrides, or a Photo built from the file's
 * path. It then writes two JPEGs, the extract and the thumbnail, to temp files and adds them to
 * the container that holds the state's Full file. It returns a one-item list holding the same
 * state, or an empty list when the image or container is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.DocXEngine.Extraction
{
    /// <summary>
    /// Makes an image state ready for a report from its loaded image: the proxy its fields read,
    /// the extracted picture placed into image fields and a thumbnail, both stored in the container
    /// that holds the image's Full file.
    /// </summary>
    public static class StateExtractor
    {
        public static List<ImageState> Extract(ImageBase image, ImageState imageState, StateExtractionParameters parameters)
        {
            // A null Full, or a Full with no parent container, gives a null container; the early
            // return then leaves the state untouched.
            var container = imageState.Full?.ParentContainer;
            if (image == null || container == null)
            {
                return new List<ImageState>();
            }

            // A null argument falls back to the shared Default instance, whose units, if unset,
            // leave the IR proxy with its own units.
            parameters = parameters ?? StateExtractionParameters.Default;
            var bitmap = image.Image;
            imageState.PixelWidth = bitmap.Width;
            imageState.PixelHeight = bitmap.Height;

            var thermal = image as ThermalImageFile;
            if (thermal != null)
            {
                imageState.ImageType = ReportState.ContentParsing.IR;
                var ir = new IR(thermal) { FileName = imageState.Full.Name };
                if (parameters.TemperatureUnit.HasValue)
                {
                    ir.TemperatureUnitEnum = parameters.TemperatureUnit.Value;
                }

                if (parameters.DistanceUnit.HasValue)
                {
                    ir.DistanceUnitEnum = parameters.DistanceUnit.Value;
                }

                imageState.Proxy = new ProxyState { Thermal = ir };
            }
            else
            {
                imageState.ImageType = ReportState.ContentParsing.Photo;
                // The original source path is preferred over the container's disk copy when
                // building the photo's file info.
                var fileInfo = new FileInfo(imageState.Full.OriginalPath ?? imageState.Full.DiskPath);
                imageState.Proxy = new ProxyState { Photo = new Photo(fileInfo, bitmap) { PixelWidth = bitmap.Width, PixelHeight = bitmap.Height } };
            }

            // Files are named from the state's Id: an Id of "a1" gives "a1_extract.jpg" and
            // "a1_thumb.jpg".
            imageState.Extract = AddJpeg(container, Scale(bitmap, parameters.MaxExtractSize), imageState.Id + "_extract.jpg");
            imageState.ThumbFile = AddJpeg(container, Scale(bitmap, parameters.ThumbSize), imageState.Id + "_thumb.jpg");
            return new List<ImageState> { imageState };
        }

        private static Bitmap Scale(Bitmap bitmap, int maxSize)
        {
            var longest = Math.Max(bitmap.Width, bitmap.Height);
            // A size of zero or less, or an image already within the limit, returns the same
            // bitmap unscaled.
            if (maxSize <= 0 || longest <= maxSize)
            {
                return bitmap;
            }

            // Both sides are scaled by the same factor and truncated, with at least 1 pixel each:
            // 4000x3000 with a limit of 128 gives a factor of 0.032 and a 128x96 result.
            var factor = (double)maxSize / longest;
            return new Bitmap(bitmap, Math.Max(1, (int)(bitmap.Width * factor)), Math.Max(1, (int)(bitmap.Height * factor)));
        }

        private static FileState AddJpeg(Containers.IPackageContainer container, Bitmap bitmap, string name)
        {
            // The temp folder is named from Path.GetRandomFileName, so the file can keep its given
            // name.
            var tempPath = Path.Combine(IOHelpers.GetTempFolder(Path.GetRandomFileName()), name);
            bitmap.Save(tempPath, ImageFormat.Jpeg);
            try
            {
                return container.Add(tempPath);
            }
            finally
            {
                // The temp file is deleted whether Add returns or throws; the caller keeps only
                // the FileState the container returned.
                IOHelpers.DeleteFileAndFolder(tempPath, true);
            }
        }
    }
}
