/*
 * Holds profile details for a report as plain settable values; nothing here is read lazily from an
 * image. CopyFromIR seeds a profile from a thermal image. It builds an IR proxy for that image and
 * copies its unit settings and page number. Title, image number and pixel size stay at their
 * defaults for the caller to set. PageNumber reads as -1 until something is assigned.
 */
using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects {
    /// <summary>
    /// This object provide access to all Profile information on the image for creation of a report.
    /// </summary>
    /// <example>
    /// This is how you access the Profile information
    /// <code>
    /// var proxyObject = AltPdfReport.CreateProxyObject(thermalImage);
    /// Generator.Replace("PROFILE_NAME", proxyObject.Profile.Name)
    /// </code>
    /// </example>
    public class Profile : CachedLabelsProxyObject, IWithPageNumber, IWithImageNumber, IProxyWithPixelSize {
        private int? pageNumber;
        private string title;
        /// <summary>
        /// Default to 0 until assigned.
        /// </summary>
        private int imageNumber;
        private int pixelHeight;
        private int pixelWidth;

        public Profile() {
        }

        /// <summary>
        /// Copies only the four unit properties and the page number; the IR instance stays local to
        /// this call.
        /// </summary>
        public static Profile CopyFromIR(Image.ThermalImageFile thermalImage) {
            var ir = new IR(thermalImage);
            return new Profile {
                DistanceUnit = ir.DistanceUnit,
                DistanceUnitEnum = ir.DistanceUnitEnum,
                TemperatureUnit = ir.TemperatureUnit,
                TemperatureUnitEnum = ir.TemperatureUnitEnum,
                PageNumber = ir.PageNumber
            };
        }

        /// <summary>
        /// Adds nothing beyond the base class's disposal.
        /// </summary>
        public override void Dispose() {
            base.Dispose();
        }
        /// <summary>
        /// Gets PageNumber
        /// </summary>
        [LocalizedLabel("Fields_PageNumber")]
        public int PageNumber {
            get {
                // -1 marks that no page was assigned. The first get stores it, so afterwards it
                // cannot be told apart from an explicit -1.
                if (!pageNumber.HasValue) pageNumber = -1;
                return pageNumber.Value;
            }
            set { pageNumber = value; }
        }

        /// <summary>
        /// Gets Title
        /// </summary>
        [LocalizedLabel("Fields_ImageTitle")]
        public string Title {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Gets ImageNumber
        /// </summary>
        [LocalizedLabel("Fields_ImageNumber")]
        public int ImageNumber {
            get { return imageNumber; }
            set {
                // Skips the write when the value is unchanged; the stored result is the same
                // either way.
                if (imageNumber == value) return;
                imageNumber = value;
            }
        }

        [LocalizedLabel("Fields_PixelHeight")]
        public int PixelHeight {
            get { return pixelHeight; }
            set {
                if (pixelHeight == value) return;
                pixelHeight = value;
            }
        }

        [LocalizedLabel("Fields_PixelWidth")]
        public int PixelWidth {
            get { return pixelWidth; }
            set {
                if (pixelWidth == value) return;
                pixelWidth = value;
            }
        }
    }
}
