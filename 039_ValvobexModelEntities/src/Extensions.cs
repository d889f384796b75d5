using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Media.Imaging;
using Valvobex.CrossCutting.Common;

namespace Valvobex.Model.Entities
{
    /// <summary>
    /// 	Static class placeholder for extension methods	
    /// </summary>
    public static class Extensions
    {
        #region Public Methods

        /// <summary>
        /// Deep clone a collection of items received. 
        /// </summary>
        /// <typeparam name="T">a class implementing IPersistenceEntiry</typeparam>
        /// <param name="collection">List of stuff</param>
        /// <param name="copy">false - retain unique ids - greater for fixups pre save; true create new unique ids.</param>
        /// <param name="exact"> set this to true to esacptially make a clone of the original - read only, usefule for copy to clipboard</param>
        /// <returns></returns>
        public static ICollection<T> DeepClone<T>(this ICollection<T> collection, bool copy, bool exact) where T : class, IPersistenceEntity
        {
            // Results go into a FixupCollection, so an item already added is skipped; two equal
            // copies collapse to one entry.
            FixupCollection<T> results = new FixupCollection<T>();
            IPersistenceEntity entity;
            foreach (T item in collection)
            {
                entity = item as IPersistenceEntity;
                // The copy flag wins over exact: when both are true, DeepCopy is used and
                // ExactCopy is never reached.
                if (copy)
                {
                    results.Add(entity.DeepCopy() as T);
                }
                else if (exact)
                {
                    results.Add(entity.ExactCopy() as T);
                }
                else
                {
                    results.Add(entity.DeepClone() as T);
                }
            }

            return results;
        }

        /// <summary>
        /// Calculate a hash code for a source file
        /// Note:
        ///     provided to deal with Silverlight
        /// </summary>
        /// <param name="sourceStream"></param>
        /// <returns></returns>
        public static byte[] CalcHashCode(this Stream sourceStream)
        {
            // The caller's stream position is restored in the finally block, so hashing never
            // moves the reader it was handed.
            long currentStreamPosition = sourceStream.Position;
            try
            {
                sourceStream.Position = 0;
                // it turns out that sometimes the stream does not have the 
                // entire JPEG content.  it may be a thumbnail, so it is 
                // complicated.  implement what we have here using md5 since
                // that performs well (about the same as crc32).  the original
                // implementation loaded the entire stream into a memory stream
                // and then called ComputHash on it, which is not good as it
                // took way too long to execute.  the assumption is that files
                // much over 1MB will cause this issue.  so, to this end, is 
                // limited to reading the first megabyte versus the whole file.
                using (HashAlgorithm jpegAlg = HashAlgorithm.Create("MD5"))
                {
                    byte[] hashValue = null;
                    // The threshold is 1,024,000 bytes, not 1,048,576; only streams longer than
                    // that take the partial path.
                    if (sourceStream.Length > 1024 * 1000)
                    {
                        // read the first megabyte since it will fail miserably
                        // if there is garbage at the end of the stream as ComputeHash
                        // does not perform a partial hash (at least it does not appear to)
                        using (MemoryStream memStream = new MemoryStream(1024 * 1000))
                        {
                            byte[] workArray = new byte[1024 * 1000];
                            // A single Read may return fewer bytes than asked, so the hash covers
                            // at most 1,024,000 bytes and possibly fewer.
                            int bytesRead = sourceStream.Read(workArray, 0, workArray.Length);
                            // On an empty read hashValue stays null, so callers must accept a null
                            // result for a long stream that yields nothing.
                            if (bytesRead > 0)
                            {
                                memStream.Write(workArray, 0, bytesRead);
                                memStream.Position = 0;
                                hashValue = jpegAlg.ComputeHash(memStream);
                            }
                        }
                    }
                    else
                    {
                        // Short streams are hashed in full from position 0, so two files of the
                        // same content hash alike regardless of where the caller left the stream.
                        hashValue = jpegAlg.ComputeHash(sourceStream);
                    }
                    return hashValue;
                }
            }
            finally
            {
                sourceStream.Position = currentStreamPosition;
            }
        }


        /// <summary>
        /// Decode a file into a BitmapImage
        /// </summary>
        /// <param name="image"></param>
        /// <param name="stream"></param>
        /// <param name="decodePixelWidth"></param>
        /// <param name="cachedOrientation"></param>
        /// <returns></returns>
        public static BitmapImage Decode(this BitmapImage image, Stream stream, int decodePixelWidth, ref ushort? cachedOrientation)
        {
            // Everything between BeginInit and EndInit is applied as one decode, so rotation and
            // width must be set before EndInit.
            image.BeginInit();
            if (cachedOrientation == null)
            {
                // Orientation is read only once; the ref parameter carries it back so later
                // decodes of the same picture skip the EXIF read.
                cachedOrientation = ExifHelper.GetOrientation(stream);
            }
            SetRotationFromOrientation(image, cachedOrientation.Value);
            // Reading EXIF advances the stream, so it is rewound before decoding or the image
            // would start mid-file.
            stream.Position = 0;
            image.StreamSource = stream;
            image.DecodePixelWidth = decodePixelWidth;
            image.EndInit();
            return image;
        }

        /// <summary>
        /// Decode a file into a Bitmap Image.
        /// </summary>
        /// <param name="image"></param>
        /// <param name="path"></param>
        /// <param name="decodePixelWidth"></param>
        /// <param name="cachedOrientation"></param>
        /// <returns></returns>
        public static BitmapImage Decode(this BitmapImage image, string path, int decodePixelWidth, ref ushort? cachedOrientation)
        {
            // Passing None for both options leaves the image's own cache and create settings
            // untouched.
            return Decode(image, path, decodePixelWidth, BitmapCacheOption.None, BitmapCreateOptions.None, ref cachedOrientation);
        }

        /// <summary>
        /// Decode a file into a BitmapImage
        /// </summary>
        /// <param name="image"></param>
        /// <param name="path"></param>
        /// <param name="decodePixelWidth"></param>
        /// <param name="bitmapCacheOption"></param>
        /// <param name="bitmapCreateOptions"></param>
        /// <param name="cachedOrientation"></param>
        /// <returns></returns>
        public static BitmapImage Decode(this BitmapImage image, string path, int decodePixelWidth, BitmapCacheOption bitmapCacheOption, BitmapCreateOptions bitmapCreateOptions, ref ushort? cachedOrientation)
        {
            image.BeginInit();
            if (cachedOrientation == null)
            {
                try
                {
                    // note: this originally used File.Open but it does not seem to allow reads when the file
                    // is open via the FileInfo.Open call.  some processing that we do seems to open the file 
                    // early on and in order to allow that we end up getting the Orientation via a stream.
                    using (Stream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // FileShare.ReadWrite lets this read succeed while another handle still
                        // holds the file open for writing.
                        cachedOrientation = ExifHelper.GetOrientation(fileStream);
                    }
                }
                catch (Exception)
                {
                    // missing files or missing exif may occur.  since EXIF is an optional thing,
                    // carry on with the default orientation.
                    cachedOrientation = (ushort)1;
                }
            }
            SetRotationFromOrientation(image, cachedOrientation.Value);
            // Only non-default options are copied, so the image's existing settings survive when
            // the caller has no preference.
            if (bitmapCacheOption != BitmapCacheOption.Default)
            {
                image.CacheOption = bitmapCacheOption;
            }
            if (bitmapCreateOptions != BitmapCreateOptions.None)
            {
                image.CreateOptions = bitmapCreateOptions;
            }
            image.UriSource = new Uri(path);
            // A decode width of 0 leaves the picture at its stored size.
            image.DecodePixelWidth = decodePixelWidth;
            image.EndInit();
            return image;
        }

        /// <summary>
        /// Only EXIF orientations 3, 6 and 8 rotate; mirrored values and unknown values fall
        /// through and keep the current rotation.
        /// </summary>
        private static void SetRotationFromOrientation(BitmapImage image, ushort orientation)
        {
            // note: mirroring detection not working on xap/silverlight versions
            switch (orientation)
            {
                case 6:
                    image.Rotation = Rotation.Rotate90;
                    break;
                case 3:
                    image.Rotation = Rotation.Rotate180;
                    break;
                case 8:
                    image.Rotation = Rotation.Rotate270;
                    break;
            }
        }


        #endregion
    }
}
