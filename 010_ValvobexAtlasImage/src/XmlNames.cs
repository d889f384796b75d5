/*
 * Holds the fixed XML vocabulary for four areas of the document model: schema file names plus
 * element and attribute names for the domain model, the image provider, the image processor and
 * triggers. Every member is a static field set once when its nested class is initialized, so code
 * that reads or writes the XML shares one spelling per name instead of repeating literals. Each
 * area declares an XNamespace equal to the empty string, which is the no-namespace value. A name
 * built as namespace plus text is therefore the same atomized XName as one converted straight from
 * a string, and the two compare equal. Changing any string here changes the documents that are
 * produced and which existing documents still match.
 */
namespace Valvobex.Atlas.Image
{
    using System.Xml.Linq;

    /// <summary>
    /// A container only, with no instance members; code reaches the nested static classes through
    /// it, as in XmlNames.ImageProcessor.IsothermXName. It has no access modifier, so it is
    /// internal to its assembly, and the public nested classes are visible only where the outer
    /// class is.
    /// </summary>
    class XmlNames
    {
        /// <summary>
        /// Names for the domain model document: the root element, the Sources/Source and
        /// Identities/Identity groups, the Status and Distributor elements, and their attributes.
        /// Field initializers run in declaration order no later than the first access to this
        /// class.
        /// </summary>
        public static class DomainModel
        {
            /// <summary>
            /// The two schema constants are plain file-name strings, not XName values. Nothing in
            /// this class loads them, so the code that uses them decides how a name is turned into
            /// a schema.
            /// </summary>
            public static readonly string IdentitySchema = "Valvobex.Identity.xsd";
            public static readonly string DomainModelSchema = "Valvobex.Model.xsd";
            /// <summary>
            /// The implicit conversion turns the empty string into the no-namespace value, so every
            /// element name built from it below has only a local name. It must stay above the
            /// fields that add to it. Static initializers run top to bottom, and a null namespace
            /// operand would make type initialization throw.
            /// </summary>
            public static readonly XNamespace DomainModelNS = "";
            /// <summary>
            /// Adding a string to an XNamespace yields the atomized XName for that namespace and
            /// local name. Here that is the plain name DomainModel, the same object a direct string
            /// conversion gives.
            /// </summary>
            public static readonly XName DomainModelXName = DomainModelNS + "DomainModel";
            /// <summary>
            /// Sources/Source and Identities/Identity differ only by the trailing s. A mix-up
            /// between them swaps a collection name for an item name, and nothing flags it at
            /// compile time.
            /// </summary>
            public static readonly XName SourcesXName = DomainModelNS + "Sources";
            public static readonly XName SourceXName = DomainModelNS + "Source";
            public static readonly XName IdentitiesXName = DomainModelNS + "Identities";
            public static readonly XName IdentityXName = DomainModelNS + "Identity";
            public static readonly XName StatusXName = DomainModelNS + "Status";
            public static readonly XName DistributorXName = DomainModelNS + "Distributor";

            #region Attributes
            /// <summary>
            /// Attribute names are converted straight from strings and so also have no namespace.
            /// XName equality compares references on atomized instances, so this Error name and any
            /// other Error name built anywhere in the process are one object.
            /// </summary>
            public static readonly XName ErrorAttributeXName = "Error";
            public static readonly XName HwTypeAttributeXName = "HwType";
            public static readonly XName NameAttributeXName = "Name";
            public static readonly XName ModelNameAttributeXName = "ModelName";
            public static readonly XName DisplayNameAttributeXName = "DisplayName";
            public static readonly XName FormatIDsAttributeXName = "FormatIDs";
            public static readonly XName SelectedFormatIdAttributeXName = "SelectedFormatID";
            public static readonly XName URIAttributeXName = "URI";
            public static readonly XName IPAttributeXName = "IP";
            public static readonly XName MACAddressAttributeXName = "MACAddress";
            public static readonly XName HostnameAttributeXName = "Hostname";
            public static readonly XName DescriptionAttributeXName = "Description";
            public static readonly XName IdentifierAttributeXName = "Identifier";
            public static readonly XName SerialNumberAttributeXName = "SerialNumber";
            public static readonly XName SWVersionAttributeXName = "SWVersion";
            public static readonly XName InterfaceIndexAttributeXName = "InterfaceIndex";
            public static readonly XName ConnectionAttributeXName = "Connection";
            public static readonly XName TimestampAttributeXName = "Timestamp";
            public static readonly XName TypeAttributeXName = "Type";
            public static readonly XName ScanTypeAttributeXName = "ScanType";
            /// <summary>
            /// This is the same atomized name as ImageProvider.LostImagesAttributeXName, since both
            /// are the local name LostImages with no namespace. An XName has no element or
            /// attribute role of its own; the call site decides how it is used.
            /// </summary>
            public static readonly XName LostImagesXName = "LostImages";
            public static readonly XName WatermarkXName = "Watermark";
            public static readonly XName ImagesInQueueXName = "ImagesInQueue";
            public static readonly XName BufferSizeXName = "BufferSize";
            public static readonly XName AdapterNameAttributeXName = "AdapterName";
            public static readonly XName AdapterMACAttributeXName = "AdapterMAC";
            public static readonly XName CommandsLibraryAttributeXName = "CommandsLibrary";
            /// <summary>
            /// Equal text gives an equal XName across the whole process. A new field with text
            /// already used elsewhere will therefore match the same markup as the existing one.
            /// </summary>
            public static readonly XName IsStaticIdentityAttributeXName = "IsStaticIdentity";
            #endregion
        }

        /// <summary>
        /// Names for image provider data: focus, frame rates, temperature ranges, drive,
        /// diagnostics, file and camera information, channels and many attributes. Several local
        /// names also appear in the other nested classes, such as Name, Status, CameraInformation
        /// and LoadParameters, and each such pair is one XName object.
        /// </summary>
        public static class ImageProvider
        {
            /// <summary>
            /// This schema file name is a plain string and the only schema constant in this class.
            /// </summary>
            public static readonly string DevicesSchema = "Valvobex.Devices.xsd";
            /// <summary>
            /// This is the no-namespace value again, identical to the other three namespace fields,
            /// so names here match names of the same text declared in the other classes.
            /// </summary>
            public static readonly XNamespace ImageProviderNS = "";
            /// <summary>
            /// Element names are built from the namespace, while the Attributes region below
            /// converts strings directly. Both styles produce no-namespace names.
            /// </summary>
            public static readonly XName FocusXName = ImageProviderNS + "Focus";
            public static readonly XName FrameRatesXName = ImageProviderNS + "FrameRates";
            public static readonly XName FrameRateXName = ImageProviderNS + "FrameRate";
            public static readonly XName TempRangesXName = ImageProviderNS + "TempRanges";
            public static readonly XName TempRangeXName = ImageProviderNS + "TempRange";
			public static readonly XName PropertiesXName = ImageProviderNS + "Properties";
            public static readonly XName ImageProviderDataXName = ImageProviderNS + "ImageProviderData";
            public static readonly XName DriveXName = ImageProviderNS + "Drive";
            public static readonly XName DiagnosticsXName = ImageProviderNS + "Diagnostics";
            public static readonly XName FileInformationXName = ImageProviderNS + "FileInformation";
            public static readonly XName CameraInformationXName = ImageProviderNS + "CameraInformation";
            public static readonly XName CalibratingXName = ImageProviderNS + "Calibrating";
            public static readonly XName LoadParametersXName = ImageProviderNS + "LoadParameters";
            public static readonly XName RemoteXName = ImageProviderNS + "Remote";
            public static readonly XName ChannelsXName = ImageProviderNS + "Channels";
            public static readonly XName ChannelXName = ImageProviderNS + "Channel";
            public static readonly XName InfoXName = ImageProviderNS + "Info";

            #region Attributes
            /// <summary>
            /// Provider attribute names start here. The text of each field is exactly what is
            /// matched in or written to documents, so callers that use the field are unaffected by
            /// how the field itself is named.
            /// </summary>
            public static readonly XName GrabbingAttributeXName = "Grabbing";
            public static readonly XName FocusMinAttributeXName = "FocusMin";
            public static readonly XName FocusMaxAttributeXName = "FocusMax";
            public static readonly XName FocusSupportedAttributeXName = "FocusSupported";
            public static readonly XName FocusPositionAttributeXName = "FocusPosition";
            public static readonly XName SelectedValueAttributeXName = "SelectedValue";
            public static readonly XName IsSelectedAttributeXName = "IsSelected";
            public static readonly XName ValueAttributeXName = "Value";
            public static readonly XName ImageHeightAttributeXName = "ImageHeight";
            public static readonly XName ImageWidthAttributeXName = "ImageWidth";
            public static readonly XName LostImagesAttributeXName = "LostImages";
            /// <summary>
            /// The field name and the stored text differ. The attribute read or written is
            /// FrameCounter, the same atomized name as ImageProcessor.FrameCounterXName.
            /// </summary>
            public static readonly XName FramCounterAttributeXName = "FrameCounter";
            public static readonly XName AutoShutterXName = "AutoShutter";
            public static readonly XName LastImageTimeAttributeXName = "LastImageTime";
            public static readonly XName FirstImageTimeAttributeXName = "FirstImageTime";
            /// <summary>
            /// This field and the next two hold the texts GTRTime, GTRTimeErrors and
            /// GTRTimeAtLatestError. Code that inspects raw XML must look for those texts, not for
            /// the field names.
            /// </summary>
            public static readonly XName LapTimeAttributeXName = "GTRTime";
            public static readonly XName LapTimeErrorsAttributeXName = "GTRTimeErrors";
            public static readonly XName LapTimeErrorAttributeXName = "GTRTimeAtLatestError";
            public static readonly XName NetworkLostImagesAttributeXName = "NetworkLostImages";
            public static readonly XName LostImagesBLAttributeXName = "LostImagesBL";
            public static readonly XName FreeSpaceAttributeXName = "FreeSpace";
            public static readonly XName TotalSizeAttributeXName = "TotalSize";
            public static readonly XName MaxNumberOfImagesAttributeXName = "MaxNumberOfImages";
            public static readonly XName TimeLeftAttributeXName = "TimeLeft";
            public static readonly XName CreationDateAttributeXName = "CreationDate";
            public static readonly XName NumberOfFramesAttributeXName = "NumberOfFrames";
            public static readonly XName CustomFirstFrameNumberAttributeXName = "CustomFirstFrameNumber";
            public static readonly XName CustomLastFrameNumberAttributeXName = "CustomLastFrameNumber";
            public static readonly XName FrameRateAttributeXName = "FrameRate";
            public static readonly XName RecordedFrameRateAttributeXName = "RecordedFrameRate";
            public static readonly XName FullNameAttributeXName = "FullName";
            public static readonly XName FilenameAttributeXName = "Filename";
            public static readonly XName FileSizeAttributeXName = "FileSize";
            public static readonly XName FileTypeAttributeXName = "FileType";
            public static readonly XName ModifiedDateAttributeXName = "ModifiedDate";
            public static readonly XName FileAttributesAttributeXName = "FileAttributes";
            /// <summary>
            /// The text is IsDirtyAttribute, suffix included, so the markup carries that full name.
            /// </summary>
            public static readonly XName IsDirtyAttributeXName = "IsDirtyAttribute";
            public static readonly XName ParametersAttributeXName = "Parameters";
            /// <summary>
            /// The stored text is TimeLineMode.
            /// </summary>
            public static readonly XName TimeLineAttributeXName = "TimeLineMode";
            public static readonly XName FilterAttributeXName = "Filter";
            public static readonly XName LensAttributeXName = "Lens";
            public static readonly XName ModelAttributeXName = "Model";
            public static readonly XName RangeMaxAttributeXName = "RangeMax";
            public static readonly XName RangeMinAttributeXName = "RangeMin";
            /// <summary>
            /// The text is Serial, while DomainModel.SerialNumberAttributeXName holds SerialNumber.
            /// They are two different names and match different attributes.
            /// </summary>
            public static readonly XName SerialNumberAttributeXName = "Serial";
            public static readonly XName WidthAttributeXName = "Width";
            public static readonly XName HeightAttributeXName = "Height";
            public static readonly XName OrgWidthAttributeXName = "OrgWidth";
            public static readonly XName OrgHeightAttributeXName = "OrgHeight";
            public static readonly XName FPSAttributeXName = "FPS";
            /// <summary>
            /// This equals DomainModel.StatusXName, since both are the local name Status with no
            /// namespace, even though that one is built from a namespace and grouped with the
            /// elements.
            /// </summary>
            public static readonly XName StatusXName = "Status";
            public static readonly XName IsUltraMaxAttributeXName = "IsUltraMax";
            public static readonly XName HasContourAttributeXName = "HasContour";
            public static readonly XName ContourHeightAttributeXName = "ContourHeight";
            public static readonly XName ContourWidthAttributeXName = "ContourWidth";
            public static readonly XName FovAttributeXName = "Fov";
            public static readonly XName FovValidAttributeXName = "FovValid";
            /// <summary>
            /// Contents, Content, LayoutStyle, LayoutPreset and ContentTypes sit in the Attributes
            /// region without the Attribute suffix. As with every XName, their role comes only from
            /// how callers use them.
            /// </summary>
            public static readonly XName ContentsXName = "Contents";
            public static readonly XName ContentXName = "Content";
            public static readonly XName LayoutStyleXName = "LayoutStyle";
            public static readonly XName LayoutPresetXName = "LayoutPreset";
            public static readonly XName ContentTypesXName = "ContentTypes";
            public static readonly XName StyleAttributeXName = "Style";
            /// <summary>
            /// The text Type also appears in DomainModel.TypeAttributeXName and
            /// ImageProcessor.TypeAttributeXName, so all three fields hold one XName.
            /// </summary>
            public static readonly XName TypeXName = "Type";
            public static readonly XName IndexXName = "Index";
            /// <summary>
            /// This text and the next four end in Attribute, so the markup names are
            /// ValueAttribute, PositionAttribute, IdAttribute, SourceIdAttribute and
            /// IdCountAttribute. Changing these strings makes existing documents stop matching.
            /// </summary>
            public static readonly XName LayoutValueAttributeXName = "ValueAttribute";
            public static readonly XName PositionAttributeXName = "PositionAttribute";
            public static readonly XName IdAttributeXName = "IdAttribute";
            public static readonly XName SourceIdAttributeXName = "SourceIdAttribute";
            public static readonly XName IdCountAttributeXName = "IdCountAttribute";
            public static readonly XName GuidXName = "Guid";
            public static readonly XName FunctionsXName = "Functions";
            public static readonly XName FunctionXName = "Function";
            /// <summary>
            /// Name is declared in all four nested classes with the same text. Each of those fields
            /// yields the same atomized XName, and any one of them matches a Name attribute.
            /// </summary>
            public static readonly XName NameAttributeXName = "Name";
            public static readonly XName IntegrationTimeAttributeXName = "IntegrationTime";
            public static readonly XName MultiItCountXName = "MultiITCount";
            public static readonly XName SelectedXName = "Selected";
            public static readonly XName DeviceErrorAttributeXName = "DeviceError";
            public static readonly XName MessageAttributeXName = "Message";
            public static readonly XName CalFilePathAttributeXName = "CalFilePath";
            public static readonly XName IRIGBUsedAttributeXName = "IRIGBUsed";
            #endregion
        }

        /// <summary>
        /// Names for image processor data, the largest group: image info and GPS metadata,
        /// palettes, isotherms, measurements with their shapes and results, annotations,
        /// histograms, fusion, object parameters and alarms. It mixes namespace-built names with
        /// plain string conversions, which are equal because the namespace is empty.
        /// </summary>
        public static class ImageProcessor
        {

            /// <summary>
            /// Three schema file names are kept as strings for IR data, visual data and image info.
            /// They have no effect on the XName values below.
            /// </summary>
            public static readonly string IRDataSchema = "Valvobex.IRData.xsd";
            public static readonly string VisualDataSchema = "Valvobex.VisualData.xsd";
            public static readonly string ImageInfoSchema = "Valvobex.ImageInfo.xsd";
            /// <summary>
            /// This is the same empty namespace as in the other classes. It must come before its
            /// first use below, for the initialization-order reason given in DomainModel.
            /// </summary>
            public static readonly XNamespace ImageProcessorNS = "";
            public static readonly XName ImageInfoXName = ImageProcessorNS + "ImageInfo";
            /// <summary>
            /// The local name is the literal text FileInfoXName, suffix included, unlike FileName
            /// and FileExt next to it. Documents carry exactly that name.
            /// </summary>
            public static readonly XName FileInfoXName = ImageProcessorNS + "FileInfoXName";
            public static readonly XName FileNameXName = ImageProcessorNS + "FileName";
            public static readonly XName FileExtXName = ImageProcessorNS + "FileExt";
            /// <summary>
            /// From here through MapDatum the names are plain string conversions without the
            /// namespace prefix. With an empty namespace that makes no difference to the resulting
            /// XName.
            /// </summary>
            public static readonly XName FrameCounterXName = "FrameCounter";
            public static readonly XName CreationTimeXName = "CreationTime";
            public static readonly XName CreationTimeOffsetXName = "CreationTimeOffset";
            public static readonly XName GPSXName = "GPS";

            public static readonly XName ImageIDXName = "ImageID";
            public static readonly XName GroupIDXName = "GroupID";
            public static readonly XName SiteIDXName = "SiteID";
            /// <summary>
            /// GPS position names come in value and reference pairs, such as Latitude with
            /// LatitudeRef. These fields only name the markup; the format of the values is set by
            /// the code that reads and writes them.
            /// </summary>
            public static readonly XName LatitudeRefXName = "LatitudeRef";
            public static readonly XName LatitudeXName = "Latitude";
            public static readonly XName LongitudeRefXName = "LongitudeRef";
            public static readonly XName LongitudeXName = "Longitude";
            public static readonly XName AltitudeRefXName = "AltitudeRef";
            public static readonly XName AltitudeXName = "Altitude";
            public static readonly XName TimeXName = "Time";
            public static readonly XName DOPXName = "DOP";
            public static readonly XName SatellitesXName = "Satellites";
            public static readonly XName MapDatumXName = "MapDatum";


            /// <summary>
            /// This is the root name for the image processor section, followed by the IR, visual
            /// and TM data names. All have no namespace.
            /// </summary>
            public static readonly XName ImageProcessorXName = ImageProcessorNS + "ImageProcessor";
            public static readonly XName IRDataXName = ImageProcessorNS + "IRData";
            public static readonly XName VisualDataXName = ImageProcessorNS + "VisualData";
            public static readonly XName TMDataXName = ImageProcessorNS + "TMData";
            public static readonly XName ScaleXName = ImageProcessorNS + "Scale";
            /// <summary>
            /// Flag names such as IsAGCEnabled are built from the namespace like the element names.
            /// An XName does not record whether it names an element or an attribute.
            /// </summary>
            public static readonly XName IsAGCEnabledXName = ImageProcessorNS + "IsAGCEnabled";
            public static readonly XName IsAutoAdjustEnabledXName = ImageProcessorNS + "IsAutoAdjustEnabled";
            public static readonly XName IsGFScaleEnabledXName = ImageProcessorNS + "IsGFScaleEnabled";
            public static readonly XName UseUnderflowAndOverflowColorsXName = ImageProcessorNS + "UseUnderflowAndOverflowColors";
            public static readonly XName UseBelowAndAboveSpanColorsXName = ImageProcessorNS + "UseBelowAndAboveSpanColors";
            public static readonly XName UnitXName = ImageProcessorNS + "Unit";
            public static readonly XName UnitsXName = ImageProcessorNS + "Units";
            public static readonly XName IsothermsXName = ImageProcessorNS + "Isotherms";
            public static readonly XName IsothermXName = ImageProcessorNS + "Isotherm";
            public static readonly XName ColorXName = ImageProcessorNS + "Color";
            public static readonly XName ColorRXName = ImageProcessorNS + "ColorR";
            public static readonly XName ColorGXName = ImageProcessorNS + "ColorG";
            public static readonly XName ColorBXName = ImageProcessorNS + "ColorB";
            public static readonly XName PaletteXName = ImageProcessorNS + "Palette";
            public static readonly XName PaletteTypesXName = ImageProcessorNS + "PaletteTypes";
            public static readonly XName PaletteTypeXName = ImageProcessorNS + "PaletteType";
            /// <summary>
            /// The field names shorten the text. This one holds MeasurementImageSizeReference, and
            /// the next two hold MeasurementImageSizeWidth and MeasurementImageSizeHeight.
            /// </summary>
            public static readonly XName ImageSizeReferenceXName = ImageProcessorNS + "MeasurementImageSizeReference";
            public static readonly XName ImageSizeWidthXName = ImageProcessorNS + "MeasurementImageSizeWidth";
            public static readonly XName ImageSizeHeightXName = ImageProcessorNS + "MeasurementImageSizeHeight";
            public static readonly XName MeasurementXName = ImageProcessorNS + "Measurement";
            public static readonly XName MeasurementsXName = ImageProcessorNS + "Measurements";
            public static readonly XName MeasurementImageXName = ImageProcessorNS + "MeasurementImage";
            public static readonly XName MeasurementLineXName = ImageProcessorNS + "MeasurementLine";
            public static readonly XName MeasurementRectangleXName = ImageProcessorNS + "MeasurementRectangle";
            public static readonly XName MeasurementSpotXName = ImageProcessorNS + "MeasurementSpot";
            public static readonly XName MeasurementPolyLineXName = ImageProcessorNS + "MeasurementPolyLine";
            public static readonly XName MeasurementEllipseXName = ImageProcessorNS + "MeasurementEllipse";
            public static readonly XName MeasurementPolygonXName = ImageProcessorNS + "MeasurementPolygon";
            /// <summary>
            /// These three fields end in XElement in their names but hold XName values like all the
            /// others. Their texts are MeasurementDelta, MeasurementA and MeasurementB.
            /// </summary>
            public static readonly XName MeasurementDeltaXElement = ImageProcessorNS + "MeasurementDelta";
            public static readonly XName MeasurementAXElement = ImageProcessorNS + "MeasurementA";
            public static readonly XName MeasurementBXElement = ImageProcessorNS + "MeasurementB";
            public static readonly XName MeasurementValueXName = ImageProcessorNS + "MeasurementValue";
            public static readonly XName MeasurementReferenceTemperatureXName = ImageProcessorNS + "MeasurementReferenceTemperature";
            public static readonly XName HotSpotXName = ImageProcessorNS + "HotSpot";
            public static readonly XName IsColdSpotMarkerVisibleXName = ImageProcessorNS + "IsColdSpotMarkerVisible";
            public static readonly XName IsHotSpotMarkerVisibleXName = ImageProcessorNS + "IsHotSpotMarkerVisible";
            /// <summary>
            /// This text and the four after it end in XName, for example IsColdSpotEnabledXName, so
            /// the markup names include that suffix. IsAvgEnabled below does not.
            /// </summary>
            public static readonly XName IsColdSpotEnabledXName = ImageProcessorNS + "IsColdSpotEnabledXName";
            public static readonly XName IsHotSpotEnabledXName = ImageProcessorNS + "IsHotSpotEnabledXName";
            public static readonly XName IsObjectAreaEnabledXName = ImageProcessorNS + "IsObjectAreaEnabledXName";
            public static readonly XName ObjectAreaXName = ImageProcessorNS + "ObjectAreaXName";
            public static readonly XName IsObjectLengthEnabledXName = ImageProcessorNS + "IsObjectLengthEnabledXName";
            public static readonly XName ObjectLengthXName = ImageProcessorNS + "ObjectLengthXName";
            public static readonly XName IsAvgEnabledXName = ImageProcessorNS + "IsAvgEnabled";
            public static readonly XName ColdSpotXName = ImageProcessorNS + "ColdSpot";
            public static readonly XName StartXName = ImageProcessorNS + "Start";
            public static readonly XName EndXName = ImageProcessorNS + "End";
            public static readonly XName LocationXName = ImageProcessorNS + "Location";
            public static readonly XName PointsXName = ImageProcessorNS + "Points";
            public static readonly XName PointXName = ImageProcessorNS + "Point";
            public static readonly XName MetaDataXName = ImageProcessorNS + "MetaData";
            public static readonly XName AnnotationsXName = ImageProcessorNS + "Annotations";
            public static readonly XName TextAnnotationsXName = ImageProcessorNS + "TextAnnotations";
            public static readonly XName TextAnnotationXName = ImageProcessorNS + "TextAnnotation";
            public static readonly XName KeyXName = ImageProcessorNS + "Key";
            public static readonly XName DescriptionXName = ImageProcessorNS + "Description";
            public static readonly XName FilterRootXName = ImageProcessorNS + "FilterRoot";
            public static readonly XName ExtendedDataXName = ImageProcessorNS + "ExtendedData";
            public static readonly XName AGCXName = ImageProcessorNS + "AGC";
            /// <summary>
            /// Histogram attribute names are interleaved with the histogram element names.
            /// HistogramXName and HistogramBinName are built from the namespace and the others are
            /// plain, but all resolve to no-namespace names.
            /// </summary>
            public static readonly XName HistogramCalculateAttributeXName = "CalculateHistogram";
            public static readonly XName HistogramXName = ImageProcessorNS + "Histogram";
            public static readonly XName SampleCountAttributeXName = "SampleCount";
            public static readonly XName UnderflowAttributeXName = "Underflow";
            public static readonly XName OverflowAttributeXName = "Overflow";
            /// <summary>
            /// The texts here and in the next three fields are HistogramBins, HistogramBin,
            /// Percentage and Frequency. Only the second is built from the namespace.
            /// </summary>
            public static readonly XName HistogramBinsAttributeName = "HistogramBins";
            public static readonly XName HistogramBinName = ImageProcessorNS + "HistogramBin";
            public static readonly XName HistogramBinPercentageAttributeName = "Percentage";
            public static readonly XName HistogramBinFrequencyAttributeName = "Frequency";
            public static readonly XName VoiceAnnotationXName = ImageProcessorNS + "VoiceAnnotation";
            public static readonly XName ExternalSensorsXName = ImageProcessorNS + "ExternalSensors";
            public static readonly XName ExternalSensorXName = ImageProcessorNS + "ExternalSensor";
            public static readonly XName FusionXName = ImageProcessorNS + "Fusion";
            /// <summary>
            /// Parameters here is the same XName as ParametersAttributeXName further down and
            /// ImageProvider.ParametersAttributeXName, since all three hold the text Parameters
            /// with no namespace.
            /// </summary>
            public static readonly XName ParametersXName = ImageProcessorNS + "Parameters";
            public static readonly XName ParameterXName = ImageProcessorNS + "Parameter";
            public static readonly XName SketchXName = ImageProcessorNS + "Sketch";
            public static readonly XName ObjectParametersXName = ImageProcessorNS + "ObjectParameters";
            /// <summary>
            /// CameraInformation here, and LoadParameters three lines down, share their text with
            /// the ImageProvider fields of the same names, so each pair is one XName.
            /// </summary>
            public static readonly XName CameraInformationXName = ImageProcessorNS + "CameraInformation";
            public static readonly XName CameraFieldOfViewXName = ImageProcessorNS + "FieldOfView";
            /// <summary>
            /// The text is MirrorMode, and the previous field holds FieldOfView. Searching markup
            /// for the field names will miss them.
            /// </summary>
            public static readonly XName MirrorXName = ImageProcessorNS + "MirrorMode";
            public static readonly XName LoadParametersXName = ImageProcessorNS + "LoadParameters";
            public static readonly XName SerializationParametersXName = ImageProcessorNS + "SerializationParameters";
            public static readonly XName RotationXName = ImageProcessorNS + "Rotation";

            // Object Parameters
            public static readonly XName DistanceXName = "Distance";
            /// <summary>
            /// The object parameter names are plain conversions, continuing from DistanceXName
            /// under the existing heading.
            /// </summary>
            public static readonly XName EmissivityXName = "Emissivity";
            public static readonly XName ReflectedTemperatureXName = "ReflectedTemperature";
            public static readonly XName ReferenceTemperatureXName = "ReferenceTemperature";
            public static readonly XName AtmosphericTemperatureXName = "AtmosphericTemperature";
            public static readonly XName RelativeHumidityXName = "RelativeHumidity";
            public static readonly XName TransmissionXName = "Transmission";
            public static readonly XName ExternalOpticsTemperatureXName = "ExternalOpticsTemperature";
            public static readonly XName ExternalOpticsTransmissionXName = "ExternalOpticsTransmission";
            public static readonly XName ColorDistributionXName = "ColorDistribution";

            // Results
            public static readonly XName ResultsXName = "Results";

            // Values
            public static readonly XName ValuesXName = "Values";
            public static readonly XName CursorXName = "Cursor";

            /// <summary>
            /// Alarm element names go back to the namespace-built form. The attribute names for
            /// insulation and humidity alarm levels are declared near the end of this class.
            /// </summary>
            public static readonly XName AlarmsXName = ImageProcessorNS + "Alarms";
            public static readonly XName AlarmXName = ImageProcessorNS + "Alarm";
            public static readonly XName InsulationAlarmXName = ImageProcessorNS + "InsulationAlarm";
            public static readonly XName HumidityAlarmXName = ImageProcessorNS + "HumidityAlarm";

            #region Attributes
            /// <summary>
            /// UniqueId has the same text as Triggers.UniqueIdAttributeXName, so both match the
            /// same attribute.
            /// </summary>
            public static readonly XName UniqueIdAttributeXName = "UniqueId";
            /// <summary>
            /// The texts put Ref first and Rectangle last. For these four fields in order they are
            /// RefXRectangle, RefYRectangle, RefWidthRectangle and RefHeightRectangle.
            /// </summary>
            public static readonly XName RefRectangleXAttributeXName = "RefXRectangle";
            public static readonly XName RefRectangleYAttributeXName = "RefYRectangle";
            public static readonly XName RefRectangleWidthAttributeXName = "RefWidthRectangle";
            public static readonly XName RefRectangleHightAttributeXName = "RefHeightRectangle";
            public static readonly XName NameAttributeXName = "Name";
            public static readonly XName MarkerVisibleAttributeXName = "MarkerVisible";
            public static readonly XName IndexAttributeXName = "Index";
            public static readonly XName TimestampAttributeXName = "Timestamp";
            public static readonly XName MaxAttributeXName = "Max";
            public static readonly XName MinAttributeXName = "Min";
            public static readonly XName AverageAttributeXName = "Average";
            public static readonly XName StdDevAttributeXName = "StdDev";
            public static readonly XName SpanAttributeXName = "Span";
            public static readonly XName SumAttributeXName = "Sum";
            public static readonly XName SurfaceAttributeXName = "Surface";
            public static readonly XName AutoMaxAttributeXName = "AutoMax";
            public static readonly XName AutoMinAttributeXName = "AutoMin";
            public static readonly XName ModeAttributeXName = "Mode";
            public static readonly XName TypeAttributeXName = "Type";
            public static readonly XName IsothermAboveAttributXName = "IsoAbove";
            public static readonly XName IsothermBelowAttributXName = "IsoBelow";
            public static readonly XName IsothermIntervalAttributXName = "IsoInterval";
            public static readonly XName PaletteTypeAttributeXName = "PaletteType";
            public static readonly XName PaletteOriginAttributeXName = "PaletteOrigin";
            /// <summary>
            /// PaletteValueAttributeXName and ValueAttributeXName below both hold Value, so they
            /// are one XName, and choosing one over the other has no effect on matching.
            /// </summary>
            public static readonly XName PaletteValueAttributeXName = "Value";
            public static readonly XName PaletteInvertedAttributeXName = "Inverted";
            public static readonly XName XAttributeXName = "X";
            public static readonly XName YAttributeXName = "Y";
            public static readonly XName X2AttributeXName = "X2";
            public static readonly XName Y2AttributeXName = "Y2";
            public static readonly XName WidthAttributeXName = "Width";
            public static readonly XName HeightAttributeXName = "Height";
            public static readonly XName AngleAttributeXName = "Angle";
            public static readonly XName OrientationAttributeXName = "Orientation";
            public static readonly XName LabelAttributeXName = "Label";
            public static readonly XName LabelResourceIdAttributeXName = "LabelResourceId";
            public static readonly XName ResourceIdAttributeXName = "ResourceId";
            public static readonly XName ValueAttributeXName = "Value";
            public static readonly XName ValueScaleFactorAttributeXName = "ValueScaleFactor";
            public static readonly XName TempValueAttributeXName = "TempValue";
            public static readonly XName TemperatureUnitAttributeXName = "TemperatureUnit";
            public static readonly XName DistanceUnitAttributeXName = "DistanceUnit";
            public static readonly XName ValueMemberAttributeXName = "ValueMember";
            public static readonly XName ValueMember2AttributeXName = "ValueMember2";
            /// <summary>
            /// This has the same text as ParametersXName above. The Version field after it holds
            /// the text Version.
            /// </summary>
            public static readonly XName ParametersAttributeXName = "Parameters";
            public static readonly XName NameVersionAttributeXName = "Version";
            public static readonly XName ZoomActiveAttributeXName = "ZoomActive";
            public static readonly XName ZoomFactorAttributeXName = "ZoomFactor";
            public static readonly XName PanXAttributeXName = "PanX";
            public static readonly XName PanYAttributeXName = "PanY";
            public static readonly XName UnitAttributeXName = "Unit";
            public static readonly XName UnitPrefixAttributeXName = "UnitPrefix";
            public static readonly XName UseCustomObjectParametersAttributeXName = "UseCustomObjectParameters";
            public static readonly XName TransmissionModeAttributeXName = "TransmissionMode";
            public static readonly XName RedAttributeXName = "Red";
            public static readonly XName BlueAttributeXName = "Blue";
            public static readonly XName GreenAttributeXName = "Green";
            public static readonly XName MinimumMeasurementSizeAttributeXName = "MinimumMeasurementSize";
            public static readonly XName MinimumMeasureRadiusAttributeXName = "MinimumMeasureRadius";
            public static readonly XName ValueStateAttributeXName = "ValueState";
            public static readonly XName SerializeValuesAttributeXName = "SerializeValues";
            public static readonly XName EnabledAttributeXName = "Enabled";
            /// <summary>
            /// IsothermColors and Result sit in the Attributes region without the Attribute suffix,
            /// and nothing in an XName stops them from naming elements.
            /// </summary>
            public static readonly XName IsothermColorsXName = "IsothermColors";
            public static readonly XName ResultXName = "Result";
            /// <summary>
            /// Unlike their neighbours, these three fields are not readonly, so any code with
            /// access can assign them. A new value changes the name used by every later read and
            /// write through the field. Names already placed in existing XElement trees keep the
            /// old value.
            /// </summary>
            public static XName LocationXAttributeName = "LocationX";
            public static XName LocationYAttributeName = "LocationY";
            public static XName PrecisionAttributeName = "Precision";
            public static readonly XName TimeSpanAttributeXName = "TimeSpan";
            public static readonly XName FormatXName = "Format";
            public static readonly XName SizeXName = "Size";
            public static readonly XName FillModeAttributeXName = "FillMode";
            public static readonly XName ContrastColorAttributeXName = "ContrastColor";
            public static readonly XName AppearanceAttributeXName = "Appearance";
            public static readonly XName PaletteIdentifierAttributeXName = "PaletteIdentifier";
            /// <summary>
            /// FusionModes and FusionMode differ only by the trailing s. FusionModeUniqueId is a
            /// different name from the generic UniqueId above.
            /// </summary>
            public static readonly XName FusionModesXName = "FusionModes";
            public static readonly XName FusionModeXName = "FusionMode";
            public static readonly XName FusionModeUniqueIdAttributeXName = "FusionModeUniqueId";
            public static readonly XName VisualImageBlackAndWhiteAttributeXName = "VisualImageBlackAndWhite";
            /// <summary>
            /// The text is Level. The fusion attributes that follow hold LevelSpanMode, LevelMax
            /// and LevelMin, so all four share the Level prefix in markup.
            /// </summary>
            public static readonly XName BlendingAttributeXName = "Level";
            public static readonly XName FusionLevelSpanModeAttributeXName = "LevelSpanMode";
            public static readonly XName FusionLevelMaxAttributeXName = "LevelMax";
            public static readonly XName FusionLevelMinAttributeXName = "LevelMin";
            public static readonly XName FusionSetPipRectangleAttributeXName = "SetPiPRectangle";
            public static readonly XName FusionSetPipBlendingAttributeXName = "SetPiPBlending";
            public static readonly XName FusionROIXAttributeXName = "ROIX";
            public static readonly XName FusionROIYAttributeXName = "ROIY";
            public static readonly XName FusionROIWidthAttributeXName = "ROIWidth";
            public static readonly XName FusionROIHeightAttributeXName = "ROIHeight";
            public static readonly XName HCFAlphaAttributeXName = "HCFAlpha";
            public static readonly XName SketchEnabledXName = "SketchEnabled";
            public static readonly XName CompassDegAttributeXName = "CompassDeg";
            public static readonly XName RollDegAttributeXName = "RollDeg";
            public static readonly XName PitchDegAttributeXName = "PitchDeg";
            public static readonly XName LowerThresholdXName = "LowerThreshold";
            public static readonly XName UpperThresholdXName = "UpperThreshold";
            public static readonly XName UserCommentAttributeXName = "UserComment";
            public static readonly XName TitleCommentAttributeXName = "TitleComment";
            public static readonly XName IsUserCommentSupportedXName = "IsUserCommentSupported";
            public static readonly XName IndoorAirTemperatureAttributeXName = "IndoorAirTemperature";
            public static readonly XName OutdoorAirTemperatureAttributeXName = "OutdoorAirTemperature";
            public static readonly XName InsulationFactorAttributeXName = "InsulationFactor";
            public static readonly XName RelativeHumidityAlarmLevelAttributeXName = "RelativeHumidityAlarmLevel";
            /// <summary>
            /// The text is AlarmConditionAlarmLevel.
            /// </summary>
            public static readonly XName AlarmConditionAttributeXName = "AlarmConditionAlarmLevel";
            public static readonly XName IsothermIdAttributeXName = "IsothermId";
            public static readonly XName IsoCoverageAttributeXName = "IsoCoverage";
            public static readonly XName IsoIndicationAttributeXName = "IsoIndication";
            public static readonly XName JLSAttributeXName = "JLS";
            public static readonly XName RotationAttributeXName = "Rotation";
            /// <summary>
            /// This is the last ImageProcessor field. Every field in this class is initialized
            /// together, no later than the first read of any of them.
            /// </summary>
            public static readonly XName UltraMaxOffAttributeXName = "UltraMaxOff";
            #endregion
        }

        /// <summary>
        /// Names for trigger configuration documents: the root, triggers, conditions including
        /// composite ones, operators, actions and a trigger value element, plus their attributes.
        /// </summary>
        public static class Triggers
        {
            /// <summary>
            /// This schema file name is a plain string, separate from every XName in this class.
            /// </summary>
            public static readonly string TriggerSchema = "Valvobex.Model.Triggers.xsd";
            public static readonly XNamespace TriggerNS = "";
            /// <summary>
            /// This is the root element name for trigger configuration, built from an empty
            /// namespace as in the other classes.
            /// </summary>
            public static readonly XName TriggerConfigurationXName = TriggerNS + "TriggerConfiguration";
            public static readonly XName TriggersXName = TriggerNS + "Triggers";
            public static readonly XName TriggerXName = TriggerNS + "Trigger";
            public static readonly XName ConditionsXName = TriggerNS + "Conditions";
            public static readonly XName CompositeConditionXName = TriggerNS + "CompositeCondition";
            public static readonly XName ConditionXName = TriggerNS + "Condition";
            public static readonly XName OperatorsXName = TriggerNS + "Operators";
            public static readonly XName OperatorXName = TriggerNS + "Operator";
            public static readonly XName ActionsXName = TriggerNS + "Actions";
            public static readonly XName ActionXName = TriggerNS + "Action";
            /// <summary>
            /// The text is TriggValue, and the markup carries exactly that text.
            /// </summary>
            public static readonly XName TriggerValueXName = TriggerNS + "TriggValue";

            #region Attributes
            /// <summary>
            /// This shares its text with ImageProcessor.UniqueIdAttributeXName. Name, Mode and
            /// Value below likewise equal the fields with the same text in the other classes.
            /// </summary>
            public static readonly XName UniqueIdAttributeXName = "UniqueId";
            public static readonly XName NameAttributeXName = "Name";
            public static readonly XName ArmedAttributeXName = "Armed";
            public static readonly XName EvaluatesTrueAttributeXName = "EvaluatesTrue";
            public static readonly XName ModeAttributeXName = "Mode";
            public static readonly XName ValueAttributeXName = "Value";
            public static readonly XName MinValueAttributeXName = "MinValue";
            public static readonly XName MaxValueAttributeXName = "MaxValue";
            /// <summary>
            /// MinValue and MaxValue above and AttributeName here are plain attribute names with no
            /// namespace. Their meaning within a condition is set by the code that reads them.
            /// </summary>
            public static readonly XName AttributeNameAttributeXName = "AttributeName";
            #endregion
        }

    }

}
