using System;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.DocXEngine.Extraction
{
    /// <summary>
    /// How images are extracted into a report: units and the size of the extracted picture and thumbnail.
    /// </summary>
    public class StateExtractionParameters : ICloneable
    {
        public static StateExtractionParameters Default { get; } = new StateExtractionParameters();

        public TemperatureUnit? TemperatureUnit { get; set; }

        public DistanceUnit? DistanceUnit { get; set; }

        /// <summary>
        /// Longest side of the extracted picture in pixels; 0 keeps the image's size.
        /// </summary>
        public int MaxExtractSize { get; set; }

        public int ThumbSize { get; set; } = 128;

        /// <summary>
        /// The group and image the extraction is for.
        /// </summary>
        public GroupAndImageState ImageFieldWrapper { get; private set; }

        public void ReplaceImageFieldWrappers(GroupAndImageState groupAndImage)
        {
            ImageFieldWrapper = groupAndImage;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public StateExtractionParameters CloneTyped()
        {
            return (StateExtractionParameters)Clone();
        }
    }
}
