using Valvobex.CrossCutting.Common;
using Valvobex.Cronos.Diagnostics.Log;
using Valvobex.Cronos.Extensions;
using Valvobex.Cronos.Model;
using Valvobex.Model.Entities.Interfaces;
using Microsoft.Practices.Unity;
using System;
using System.IO;
using System.Linq;

namespace Valvobex.Model.Entities
{
    /// <summary>
    /// Utilities that are useful for making entity stuff work
    /// Note: this is due to a project limitation that did not allow
    ///       for greater flexibility between these entities and UI elements.
    /// </summary>
    public static class EntitiesUtilities
    {

        private static string[] _multiFrameFileExtensions;

        internal static IUnityContainer Container { get; private set; }

        /// <summary>
        /// Receives a container for resolving at initialize
        /// </summary>
        /// <param name="container"></param>
        public static void Initialize(IUnityContainer container)
        {
            // Initialize must run once before Dispose; a second call without Dispose trips this
            // check.
            Log.Logger.Ensure(Container == null, "_container == null");
            Container = container;
        }

        /// <summary>
        /// Release the container.
        /// </summary>
        public static void Dispose()
        {
            Log.Logger.Ensure(Container != null, "_container != null");
            Container = null;
        }

        /// <summary>
        /// Make the file writaeable by removing the readonly bit if it is set.
        /// </summary>
        /// <param name="fileName">name of file to change</param>
        /// <returns>read only file attributes, used to "unmake" read only when finished</returns>
        public static FileAttributes? MakeWriteable(string fileName)
        {
            if (File.Exists(fileName))
            {
                FileAttributes attributes = File.GetAttributes(fileName);
                if (attributes.HasFlag(FileAttributes.ReadOnly))
                {
                    File.SetAttributes(fileName, attributes & ~FileAttributes.ReadOnly);
                    return attributes;
                }
            }
            return null;
        }

        /// <summary>
        /// Utility method to set the group id on the ModelJpeg header of an image.
        /// </summary>
        /// <param name="fullName">file to set</param>
        /// <param name="groupId"></param>
        public static void SetGroupId(string fullName, Guid groupId)
        {
            try
            {
                // Guid.Empty for the site id means the site id is left as it is.
                SetGroupAndSiteId(fullName, groupId, Guid.Empty);
            }
            catch (Exception ex)
            {
                Log.Logger.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// Utility method to set the group id on the ModelJpeg header of an image.
        /// </summary>
        /// <param name="fullName">file to set</param>
        /// <param name="groupId">group id to set, use Guid.Empty if you do not wish to set a value</param>
        /// <param name="siteId">site id to set, use Guid.Empty if you do not wish to set a value</param>
        public static void SetGroupAndSiteId(string fullName, Guid groupId, Guid siteId)
        {
            // The read-only bit is cleared before opening for ReadWrite; otherwise the open fails
            // on a read-only file.
            FileAttributes? saveAttributes = MakeWriteable(fullName);
            FileStream fileStream = null;
            try
            {
                FileInfo fileInfo = new FileInfo(fullName);
                // FileShare.None keeps other handles off the file while the header is rewritten.
                fileStream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                JpegHelper.SetGroupAndSiteId(fileStream, groupId, siteId);
            }
            catch (Exception ex)
            {
                Log.Logger.TraceError(ex.ToString());
            }
            finally
            {
                // The stream is closed before the attributes are restored, so the read-only bit
                // returns only after the write has finished.
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                if (saveAttributes != null)
                {
                    File.SetAttributes(fullName, (FileAttributes)saveAttributes);
                }
            }
        }

        /// <summary>
        /// Method that allows us to get the local timezone offset for a date
        /// </summary>
        /// <param name="dateTime">date and time to work with</param>
        /// <returns>the offset in hours from UTC, accounting for DST</returns>
        public static double GetLocalUtcOffset(this DateTime dateTime)
        {
            TimeSpan timeSpan = TimeZoneInfo.Local.GetUtcOffset(dateTime);
            // Hours plus minutes over 60 gives fractional zones, for example 5 h 30 min gives 5.5;
            // seconds are dropped.
            return timeSpan.Hours + (timeSpan.Minutes / 60.0);
        }

        /// <summary>
        /// Get a readable name from a type.
        /// </summary>
        /// <param name="type">type of thing to make readable</param>
        /// <returns></returns>
        public static string ReadableNameOf(Type type)
        {
            string typeAsString = type.ToString();

            String proxyText = "";
            if (typeAsString.StartsWith("System.Data.Entity.DynamicProxies."))
            {
                proxyText = "(Proxy)";
            }

            // Keeps the text after the last dot, for example "A.B.Item_1F2" gives "Item_1F2",
            // which is then cut at the underscore.
            string shortName = typeAsString.Substring(typeAsString.LastIndexOf(".") + 1);
            if (shortName.Contains("_")) // removing concatenation order tag
                return shortName.Substring(0, shortName.IndexOf("_")) + " " + proxyText;
            // The trailing space is kept even when proxyText is empty, so names look like "Item ".
            return shortName + " " + proxyText;
        }

        /// <summary>
        /// Get a list of the multi frame file ext's we know about
        /// </summary>
        public static string[] MultiFrameFileExtensions
        {
            get
            {
                // The list is resolved once and cached; if the factory resolves to null the cache
                // stays empty and the next read tries again.
                if (_multiFrameFileExtensions == null)
                {
                    // Requires Initialize to have run, since Container is null before it and after
                    // Dispose.
                    IModelFactory factory = Container.Resolve<IModelFactory>();
                    if (factory != null)
                    {
                        _multiFrameFileExtensions = factory.SupportedMultiFrameFileExtensions();
                    }
                }
                return _multiFrameFileExtensions;
            }
        }

        /// <summary>
        /// Check to see if this image data item appears to be a collection of images
        /// within a file
        /// 
        /// Note:
        ///     we really need to make the determination from the file itself
        ///     this method only examines the file extension to check to see if
        ///     it matched a pattern that we know of
        /// </summary>
        /// <param name="entity">the entity to check</param>
        /// <returns>true if the item is a multi-image (frame) item; false otherwise</returns>
        /// 
        public static bool IsSequence(IDataEntity entity)
        {
            // With no known extensions every entity is treated as a single frame.
            if (MultiFrameFileExtensions != null)
            {
                // net turn the extensions to lower case
                var extensions = MultiFrameFileExtensions.Select(x => x.ToLower());
                // The extension keeps its leading dot, so stored extensions only match if they
                // include it too.
                string extension = Path.GetExtension(entity.FullName);
                if (extension != null)
                {
                    // check to see if we have a match in our know multi-frame file extensions 
                    return extensions.Contains(extension.ToLower());
                }
            }
            // seems that this is not one of them...
            return false;
        }


        /// <summary>
        /// Gets a FusionInfo from an entity
        /// </summary>
        /// <param name="entity">the input entity</param>
        /// <returns>FusionInfo or null</returns>
        public static FusionImageDataItem GetFusionContent(this IPersistenceEntity entity)
        {
            FusionImageDataItem fusionInfo = entity as FusionImageDataItem;
            if (fusionInfo != null)
            {
                return fusionInfo;
            }
            if (entity is InspectionItemGroup)
            {
                InspectionItemGroup group = entity as InspectionItemGroup;
                // SingleOrDefault throws when a group holds more than one FusionImageDataItem;
                // none gives null.
                return group.ImageDataEntities.OfType<FusionImageDataItem>().SingleOrDefault();
            }
            return null;

        }

        /// <summary>
        /// Convert a model identifier to an image type
        /// </summary>
        /// <param name="modelID">the model id to convert from</param>
        /// <returns></returns>
        public static ImageType ToImageType(this ModelIdentifier modelID)
        {
            switch (modelID.ModelType)
            {
                case ModelType.Unknown:
                    return ImageType.Unknown;
                case ModelType.JpegFFF:
                    string oldImageType = modelID.ImageType;
                    switch (oldImageType)
                    {
                        case "JPEGFFF":
                            return ImageType.MSX;
                        // "JPEGFFF_FUSION" maps to DynaMite here but to UltraMax under
                        // ModelType.Jpeg below, so the outer model type decides the result.
                        case "JPEGFFF_FUSION":
                            return ImageType.DynaMite;
                        // Unrecognised JpegFFF subtypes fall back to MSX rather than Unknown.
                        default:
                            return ImageType.MSX;
                    }
                case ModelType.Jpeg:
                    string jpegImageType = modelID.ImageType;
                    switch (jpegImageType)
                    {
                        case "JPEG_DIGITAL_IMAGE":
                            return ImageType.DigitalPicture;
                        case "JPEG_SKETCH":
                            return ImageType.Sketch;
                        case "JPEG_PLAIN":
                            return ImageType.Plain;
                        case "JPEGFFF_FUSION":
                            return ImageType.UltraMax;
                        default:
                            return ImageType.Plain;
                    }
                default:
                    return ImageType.Unknown;
            }
        }
    }


}
