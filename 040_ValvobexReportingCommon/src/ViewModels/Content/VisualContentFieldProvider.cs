using System;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Reporting.Common.Helpers;

namespace Valvobex.Reporting.Common.ViewModels.Content
{
    /// <summary>
    /// Class to create content fields for all visual content
    /// </summary>
    public static class VisualContentFieldProvider
    {
        /// <summary>
        /// Identifier for file info content fields group
        /// </summary>
        public const string PredefinedFileInfo = "Predefined_FileInfo";

        /// <summary>
        /// Identifier for geolocation content fields group
        /// </summary>
        public const string PredefinedGeolocation = "Predefined_Geolocation";

        /// <summary>
        /// Identifier for camera info content fields group
        /// </summary>
        public const string CameraInfoIdentifier = "Predefined_CameraInfo";

        /// <summary>
        /// Identifier for notes content fields group
        /// </summary>
        public const string PredefinedNotes = "Predefined_Notes";

        /// <summary>
        /// Creates content fields with all visible images content.
        /// </summary>
        public static ContentFieldsGroup[] CreateAll()
        {
            // Each call builds a new array of new groups, so callers can change a group without
            // affecting later calls. The order file info, geolocation, camera info, notes is the
            // order the groups are returned in.
            return new ContentFieldsGroup[]
            {
                CreateFileInfo(),
                CreateGeolocation(),
                CreateCameraInfo(),
                CreateNotes()
            };
        }

        /// <summary>
        /// Create a content fields for visual content file info
        /// </summary>
        public static ContentFieldsGroup CreateFileInfo()
        {
            // This is a localization key, not display text; LT.T turns it into the title shown to
            // the user, while Identifier below stays fixed across languages.
            const string title = "Addin_Tables_FileInfo";

            // Member names come from lambdas rather than string literals, so renaming a Photo
            // property updates the field list at compile time. The argument order is the field
            // order within the group.
            var fieldsGroup = ContentFieldsFactory.CreateAll(
                    LT.T(title), typeof(Photo),
                    StaticReflection.GetMemberName<Photo>(x => x.DateTime),
                    StaticReflection.GetMemberName<Photo>(x => x.FileName),
                    StaticReflection.GetMemberName<Photo>(x => x.Path), 
                    StaticReflection.GetMemberName<Photo>(x => x.Title), 
                    StaticReflection.GetMemberName<Photo>(x => x.PageNumber),
                    StaticReflection.GetMemberName<Photo>(x => x.PixelWidth),
                    StaticReflection.GetMemberName<Photo>(x => x.PixelHeight)
            );
            // The identifier is set after creation and is the stable key for the group; changing
            // the constant's value would stop it matching any identifier already stored elsewhere.
            fieldsGroup.Identifier = PredefinedFileInfo;
            return fieldsGroup;
        }

        /// <summary>
        /// Create a content fields for visual content geolocation
        /// </summary>
        public static ContentFieldsGroup CreateGeolocation()
        {
            const string title = "Addin_Tables_Geolocation";

            // Gps and GpsForSearch are listed as separate fields next to Longitude and Latitude,
            // so all four can be placed independently.
            var fieldsGroup =  ContentFieldsFactory.CreateAll(
                    LT.T(title), typeof(Photo),
                    StaticReflection.GetMemberName<Photo>(x => x.Gps),
                    StaticReflection.GetMemberName<Photo>(x => x.GpsForSearch),
                    StaticReflection.GetMemberName<Photo>(x => x.Longitude),
                    StaticReflection.GetMemberName<Photo>(x => x.Latitude)
            );

            fieldsGroup.Identifier = PredefinedGeolocation;
            return fieldsGroup;
        }

        /// <summary>
        /// Create a content fields for visual content camera info
        /// </summary>
        public static ContentFieldsGroup CreateCameraInfo()
        {
            const string title = "Addin_Tables_CameraInfo";

            var fieldsGroup = ContentFieldsFactory.CreateAll(
                    LT.T(title), typeof(Photo),
                    StaticReflection.GetMemberName<Photo>(x => x.CameraType),
                    StaticReflection.GetMemberName<Photo>(x => x.CameraLens),
                    StaticReflection.GetMemberName<Photo>(x => x.CameraFilter),
                    StaticReflection.GetMemberName<Photo>(x => x.SerialNumber)
            );

            // This constant's name breaks the Predefined* pattern, but its value still follows the
            // "Predefined_" prefix used by the other groups.
            fieldsGroup.Identifier = CameraInfoIdentifier;
            return fieldsGroup;
          
        }

        /// <summary>
        /// Create a content fields for visual content notes
        /// </summary>
        public static ContentFieldsGroup CreateNotes()
        {
            const string title = "Addin_Tables_Notes";

            // A group with a single field is still a full ContentFieldsGroup, so notes are placed
            // in tables the same way as the larger groups.
            var fieldsGroup = ContentFieldsFactory.CreateAll(
                    LT.T(title), typeof(Photo), 
                    StaticReflection.GetMemberName<Photo>(x => x.Note)
            );

            fieldsGroup.Identifier = PredefinedNotes;
            return fieldsGroup;
         }
    }
}
