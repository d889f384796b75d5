/*
 * Gathers XML element and attribute names for metadata as shared static XName values, so readers
 * and writers of that XML can share one spelling. Each field is built from a plain string by
 * XName's implicit conversion, so none has a namespace and each matches only an unqualified name
 * of exactly that spelling and case. XName instances are atomized, so fields built from the same
 * string are the same object and compare equal.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// The class is not static, but all its members are static readonly. Nothing needs an instance,
    /// and none of the names can be reassigned.
    /// </summary>
    public class XNames
    {
        public static readonly XName UnitsXName = "Units";
        public static readonly XName UnitPrefixXName = "UnitPrefix";
        public static readonly XName UnitXName = "Unit";
        /// <summary>
        /// The XML spelling is CameraInformation, which differs from the field name. Only the
        /// string matters when reading or writing.
        /// </summary>
        public static readonly XName SourceInfoXName = "CameraInformation";
        public static readonly XName ChannelsXName = "Channels";
        public static readonly XName InfoXName = "Info";
        public static readonly XName NameAttributeXName = "Name";
        public static readonly XName OutputUnitXName = "OutputUnit";

        public static readonly XName RangeMaxAttributeXName = "RangeMax";
        public static readonly XName RangeMinAttributeXName = "RangeMin";

        public static readonly XName ModelAttributeXName = "Model";
        /// <summary>
        /// Serial and SerialNumber (SerialNumberAttributeXName) are different attribute names, so a
        /// lookup with one does not find the other.
        /// </summary>
        public static readonly XName SNAttributeXName = "Serial";
        public static readonly XName FilterAttributeXName = "Filter";
        public static readonly XName LensAttributeXName = "Lens";

        public static readonly XName WidthAttributeXName = "Width";
        public static readonly XName HeightAttributeXName = "Height";

        public static readonly XName ZoomFactorAttributeXName = "ZoomFactor";

        public static readonly XName PanXAttributeXName = "PanX";
        public static readonly XName PanYAttributeXName = "PanY";

        public static readonly XName ZoomActiveAttributeXName = "ZoomActive";

        /// <summary>
        /// PanXOrg and PanYOrg are attributes separate from PanX and PanY, so both pairs can appear
        /// on one element.
        /// </summary>
        public static readonly XName PanXOrgAttributeXName = "PanXOrg";
        public static readonly XName PanYOrgAttributeXName = "PanYOrg";

        public static readonly XName ZoomRotateAttributeXName = "ZoomRotate";

        public static readonly XName FrameRateAttributeXName = "FrameRate";
        public static readonly XName IntegrationTimeAttributeXName = "IntegrationTime";

        public static readonly XName ApertureAttributeXName = "Aperture";


        /// <summary>
        /// These three strings match the ImageID, GroupID and SiteID field names of ExifData, just
        /// as the four stitch names below match its Stitch fields.
        /// </summary>
        public static readonly XName ImageIDAttributeXName = "ImageID";
        public static readonly XName GroupIDAttributeXName = "GroupID";
        public static readonly XName SiteIDAttributeXName = "SiteID";


        public static readonly XName StitchXCoorAttributeXName = "StitchXCoor";
        public static readonly XName StitchYCoorAttributeXName = "StitchYCoor";
        public static readonly XName StitchStitchSeqIDAttributeXName = "StitchSeqID";
        /// <summary>
        /// The string is StitchLastImage; the extra XName in the field name is not part of it.
        /// </summary>
        public static readonly XName StitchLastImageXNameAttributeXName = "StitchLastImage";


        public static readonly XName MinimumMeasureRadiusAttributeXName = "MinimumMeasureRadius";

        /// <summary>
        /// Compass, roll, pitch and tilt each get their own attribute, while ICompassInfo's out
        /// parameters cover only the first three.
        /// </summary>
        public static readonly XName CompassDegAttributeXName = "CompassDeg";
        public static readonly XName RollDegAttributeXName = "RollDeg";
        public static readonly XName PitchDegAttributeXName = "PitchDeg";
        public static readonly XName TiltDegAttributeXName = "TiltDeg";

        public static readonly XName GPSXYAccuracyAttributeXName = "GPSXYAccuracy";
        public static readonly XName GPSZAccuracyAttributeXName = "GPSZAccuracy";

        public static readonly XName GyroRateAttributeXName = "GyroRate";


        public static readonly XName FocalLengthAttributeXName = "FocalLength";

        public static readonly XName BandNameAttributeXName = "BandName";
        public static readonly XName CentralWavelengthAttributeXName = "CentralWavelength";
        public static readonly XName WavelengthFWHMAttributeXName = "WavelengthFWHM";

        public static readonly XName UserCommentAttributeXName = "UserComment";
        /// <summary>
        /// The attribute is TitleComment, not Title as the IExif property is named.
        /// </summary>
        public static readonly XName TitleCommentAttributeXName = "TitleComment";
        public static readonly XName IsUserCommentSupportedXName = "IsUserCommentSupported";


        public static readonly XName FovAttributeXName = "Fov";
        public static readonly XName FovValidAttributeXName = "FovValid";

        public static readonly XName GFScaleAttributeXName = "GFScale";
        public static readonly XName JLSAttributeXName = "JLS";

        public static readonly XName RotationAttributeXName = "Rotation";

        public static readonly XName UltraMaxOffAttributeXName = "UltraMaxOff";

        /// <summary>
        /// The string is MultiITCount with a capital IT. XML names are case sensitive, so
        /// MultiItCount would not match.
        /// </summary>
        public static readonly XName MultiItCountXName = "MultiITCount";

        /// <summary>
        /// ChannelXName and ChannelAttributeXName further down are the same atomized XName, so
        /// either field serves for an element or an attribute named Channel.
        /// </summary>
        public static readonly XName ChannelXName = "Channel";
        public static readonly XName IndexAttributeXName = "Index";

        public static readonly XName SelectedChanneltAttributeXName = "SelectedChannel";
        public static readonly XName TypeAttributeXName = "Type";

        public static readonly XName ImageXName = "Image";
        public static readonly XName LayoutXName = "Layout";

        public static readonly XName MinXName = "Min";
        public static readonly XName MaxXName = "Max";


        /// <summary>
        /// The strings are TiltPanX and TiltPanY; unlike PanXOrg above, no Org appears in them
        /// despite the field names.
        /// </summary>
        public static readonly XName TiltOrgPanXAttributeXName = "TiltPanX";
        public static readonly XName TiltOrgPanYAttributeXName = "TiltPanY";

        public static readonly XName FusionModeXName = "FusionMode";
        public static readonly XName FusionModesXName = "FusionModes";
        public static readonly XName FusionXName = "Fusion";
        public static readonly XName ParametersXName = "Parameters";
        public static readonly XName ParameterXName = "Parameter";
        /// <summary>
        /// Value is also the string of ValueAttributeXName, so both fields are one XName.
        /// </summary>
        public static readonly XName ValueXName = "Value";
        public static readonly XName ValueScaleFactorXName = "ValueScaleFactor";
        /// <summary>
        /// The string is FusionModeUniqueId, with Mode rather than the Model in the field name, and
        /// it differs from the plain UniqueId used below.
        /// </summary>
        public static readonly XName FusionModelUniqueidAttributeXName = "FusionModeUniqueId";

        public static readonly XName VisualImageBlackAndWhiteAttributeXName = "VisualImageBlackAndWhite";

        public static readonly XName LevelAttributeXName = "Level";

        public static readonly XName LevelSpanModeAttributeXName = "LevelSpanMode";

        public static readonly XName HCFAlphaAttributeXName = "HCFAlpha";

        /// <summary>
        /// The XML names are LevelMin and LevelMax; the Fusion prefix exists only in the field
        /// names.
        /// </summary>
        public static readonly XName FusionLevelMinAttributeXName = "LevelMin";
        public static readonly XName FusionLevelMaxAttributeXName = "LevelMax";

        public static readonly XName FusionROIYAttributeXName = "ROIY";
        public static readonly XName FusionROIXAttributeXName = "ROIX";
        public static readonly XName FusionROIWidthAttributeXName = "ROIWidth";
        public static readonly XName FusionROIHeightAttributeXName = "ROIHeight";

        /// <summary>
        /// FusionNameAttributeXName equals NameAttributeXName, and FusionUniqueidAttributeXName
        /// equals UniqueidAttributeXName, so the XML does not show which field produced them.
        /// </summary>
        public static readonly XName FusionNameAttributeXName = "Name";
        public static readonly XName FusionUniqueidAttributeXName = "UniqueId";

        public static readonly XName OrgWidthAttributeXName = "OrgWidth";
        public static readonly XName OrgHeightAttributeXName = "OrgHeight";

        public static readonly XName HistogramXName = "Histogram";

        public static readonly XName ExternalSensorsXName = "ExternalSensors";
        public static readonly XName ExternalSensorXName = "ExternalSensor";
        public static readonly XName UniqueidAttributeXName = "UniqueId";
        public static readonly XName LabelAttributeXName = "Label";
        public static readonly XName LabelResourceIdAttributeXName = "LabelResourceId";
        public static readonly XName TimeSpanAttributeXName = "TimeSpan";
        public static readonly XName SerialNumberAttributeXName = "SerialNumber";
        public static readonly XName ChannelAttributeXName = "Channel";
        public static readonly XName ButtonPressedAttributeXName = "ButtonPressed";
        public static readonly XName LowBatteryAttributeXName = "LowBattery";
        public static readonly XName PrecisionAttributeXName = "Precision";

        public static readonly XName CalFilePathAttributeXName = "CalFilePath";
        public static readonly XName IRIGBUsedAttributeXName = "IRIGBUsed";

        public static readonly XName IsUltraMaxAttributeXName = "IsUltraMax";

        public static readonly XName HasContourAttributeXName = "HasContour";
        public static readonly XName ContourHeightAttributeXName = "ContourHeight";
        public static readonly XName ContourWidthAttributeXName = "ContourWidth";

        public static readonly XName FiltersParametersXName = "FiltersParameters";
        public static readonly XName IdAttributeXName = "Id";
        public static readonly XName ValueAttributeXName = "Value";
    }
}
