namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Utils
{
    using System;
    using System.IO;
    using System.Linq;
    using Exif;

    /// <summary>
    /// Tools for helping with proxy objects where you need to resolve information on the underlying file
    /// </summary>
    public class ProxyFileHelpers
    {
        /// <summary>
        /// Retrieves a title for a file based on the exif data or file name
        /// </summary>
        /// <param name="filePath">File path to a JPEG</param>
        /// <param name="useExif">If true, EXIF data will be searched first before the file name.</param>
        /// <returns>A title as determined by the supported options</returns>
        public static string GetTitleFromFilePath(string filePath, bool useExif = true)
        {
            // Default title is the file name without extension, with underscores as spaces, e.g.
            // "roof_north_01.jpg" gives "roof north 01".
            string pureFileName = Path.GetFileNameWithoutExtension(filePath);
            string result = pureFileName;
            result = result.Replace('_', ' ');

            string extension = Path.GetExtension(filePath).ToLowerInvariant();
            string[] jpegExtensions = { ".jpg", ".jpeg" };
            // Only .jpg and .jpeg, in any letter case, are opened for EXIF; other files keep the
            // name-based title.
            if (!useExif || !jpegExtensions.Contains(extension))
                return result;

            // Matched case-insensitively anywhere in the name, so "IMG_Thumb.jpg" also skips EXIF.
            if (pureFileName.ToLowerInvariant().Contains("extract") || pureFileName.ToLowerInvariant().Contains("thumb"))
            {
                // Don't use the actual EXIF title, since this is an extracted image
                return result;
            }

            // Any failure while opening or reading the tags leaves the name-based title in place.
            try
            {
                // XPTitle is tried before ImageDescription; the first non-blank value wins.
                ExifTags[] tagPriority = new ExifTags[] { ExifTags.XPTitle,  ExifTags.ImageDescription};
               
                using (var instance = new ExifReader(filePath))
                {
                    if (instance.IsValid)
                    {
                        string tempString = string.Empty;
                        foreach (var tag in tagPriority)
                        {
                            if (instance.GetTagValue(tag, out tempString))
                            {
                                if (!string.IsNullOrWhiteSpace(tempString))
                                {
                                    result = tempString;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return result;
        }
    }
}
