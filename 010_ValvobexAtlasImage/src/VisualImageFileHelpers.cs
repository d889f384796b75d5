using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Maps a Bitmap's RawFormat to its decoder and to an ImageFormats value.
    /// </summary>
    internal static class ImageCodecInfoX
    {
        /// <summary>
        /// Cashed dictionary of image codecs
        /// </summary>
        private static Dictionary<Guid, ImageCodecInfoFull> _imageCodecsDictionary;

        /// <summary>
        /// Dictionary of image codecs
        /// </summary>
        public static Dictionary<Guid, ImageCodecInfoFull> ImageCodecsDictionary
        {
            get
            {
                // Cash the dictionary
                if (_imageCodecsDictionary == null)
                {
                    // Built once, on first access, from the installed decoders and keyed by
                    // FormatID. ToDictionary throws ArgumentException if two decoders share a
                    // FormatID.
                    _imageCodecsDictionary = ImageCodecInfo.GetImageDecoders().Select(i =>
                    {
                        var format = ImageFormats.Unknown;
                        // Descriptions are compared in lower case. Any description not listed here
                        // keeps ImageFormats.Unknown.
                        switch (i.FormatDescription.ToLower())
                        {
                            case "jpeg":
                                format = ImageFormats.Jpeg;
                                break;

                            case "png":
                                format = ImageFormats.Png;
                                break;

                            case "icon":
                                format = ImageFormats.Icon;
                                break;

                            case "gif":
                                format = ImageFormats.Gif;
                                break;

                            case "bmp":
                                format = ImageFormats.Bmp;
                                break;

                            case "tiff":
                                format = ImageFormats.Tiff;
                                break;

                            case "emf":
                                format = ImageFormats.Emf;
                                break;

                            case "wmf":
                                format = ImageFormats.Wmf;
                                break;
                        }

                        return new ImageCodecInfoFull(i)
                        {
                            Format = format
                        };

                    }).ToDictionary(c => c.CodecInfo.FormatID);
                }
                return _imageCodecsDictionary;
            }
        }
        /// <summary>
        /// Extends System.Drawing.Bitmap class with a method CodecInfo. Given an image return the ImageCodecInfo object related to their format.
        /// </summary>
        /// <param name="image">the image objet to work with</param>
        /// <returns>ImageCodecInfo object</returns>
        public static ImageCodecInfoFull CodecInfo(this Bitmap image)
        {
            ImageCodecInfoFull icf;
            // A raw format with no matching decoder, such as that of a bitmap created in memory,
            // gives null.
            if (!ImageCodecsDictionary.TryGetValue(image.RawFormat.Guid, out icf))
            {
                return null;
            }

            return icf;
        }

        /// <summary>
        /// Extends System.Drawing.Bitmap class with a method Format. Given an image return the type of formated used.
        /// </summary>
        /// <param name="image">the image objet to work with</param>
        /// <returns>type of format</returns>
        public static ImageFormats Format(this Bitmap image)
        {
            ImageCodecInfoFull icf = image.CodecInfo();
            // Returns Unknown when the bitmap's format has no decoder entry.
            return icf != null ? icf.Format : ImageFormats.Unknown;
        }
    }

    internal class ImageCodecInfoFull
    {
        /// <summary>
        /// An instance of a decoder for image saving.
        /// </summary>
        public ImageCodecInfo CodecInfo { get; set; }
        public ImageFormats Format { get; set; }

        /// <summary>
        /// Format starts as Unknown and only changes when the caller sets it.
        /// </summary>
        public ImageCodecInfoFull(ImageCodecInfo codecInfo = null)
        {
            Format = ImageFormats.Unknown;
            CodecInfo = codecInfo;
        }
    }
}
