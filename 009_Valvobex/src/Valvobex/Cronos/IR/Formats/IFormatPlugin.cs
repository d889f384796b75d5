namespace Valvobex.Cronos.IR.Formats
{
    using Valvobex.Cronos;
    using Valvobex.Cronos.Metadata;
    using System;
    using System.Drawing;
    using System.IO;
    using System.Xml.Linq;
    using ImgProc;
    using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

    /// <summary>
    /// Delegate for supplying an instance creator method.
    /// </summary>
    /// <param name="stream">The stream for the IR Format Plugin to operate on.</param>
    /// <returns>An IR Format Plugin object.</returns>
    public delegate Format InstanceMaker(Stream stream);

    /// <summary>
    /// Interface providing information about an IR Format plugin.
    /// </summary>
    /// <remarks>
    /// Since internal .Common assemblies are not CLS-compliant, the return type of the "Identifier" 
    /// property was changed from the CLS-non-compliant "byte[]" to "string[]".
    /// </remarks>
    public interface IFormatPlugin : IDisposable
    {
        /// <summary>
        /// Initializes the IR Format Plugin.
        /// </summary>
        /// <returns>true if the initialization has succeeded. Otherwise, false.</returns>
        bool Initialize();

        /// <summary>
        /// Gets the assembly's fully qualified name.
        /// </summary>
        /// <value>The assembly identifier as a URN string in the form
        /// "Valvobex.Cronos.IR.Formats.PluginName, PublicKeyToken=...". PluginName is the name of a public
        /// class having the c'tor from interface IFormat.</value>
        string PluginIdentifier { get; }

        /// <summary>
        /// Gets an array of format-specific identifiers.
        /// </summary>
        /// <value>The identifiers for detecting the format, such as a FourCC.</value>
        string[] Identifiers { get; }

        /// <summary>
        /// Gets an array of file extensions that are used for transferring the format.
        /// </summary>
        /// <value>An array of the single frame file extensions (the period "." is included).</value>
        string[] SingleFrameExtensions { get; }

        /// <summary>
        /// Gets an array of file extensions that may contain multiple frames.
        /// </summary>
        /// <value>An array of the multi frame file extensions (the period "." is included).</value>
        string[] MultiFrameExtensions { get; }

        /// <summary>
        /// Gets the friendly name of the plugin.
        /// </summary>
        /// <value>The friendly name of the plugin.</value>
        string FriendlyName { get; }

        /// <summary>
        /// Identifies the format, e.g. by inspecting the file header.
        /// </summary>
        /// <param name="stream">The stream to operate on.</param>
        /// <returns>A string that has the file extension's format if it is identified. Otherwise, null</returns>
        string IdentifyFormat(Stream stream);

        /// <summary>
        /// Creates a new IR format instance.
        /// </summary>
        /// <param name="ID">A valid IR format identifier.</param>
        /// <returns> A new IR format instance.</returns>
        IFormat Create(string ID);
    }

    /// <summary>Provides access to information such as free view and availability.</summary>
    public interface IFov
    {
        /// <summary>
        /// Fov carries meaning only while IsValid is true.
        /// </summary>
        bool IsValid { get; }
        double Fov { get; }
    }
    /// <summary>Provides access to extended lifetime information of a IR Format frame.</summary>
    public interface IFrame : IPixels
    {
        /// <summary>The index of the frame within the IR.</summary>
        int Index { get; }
        /// <summary>
        /// CreationTime is paired with CreationTimeOffset. Apply the offset to relate the time to
        /// UTC.
        /// </summary>
        DateTime CreationTime { get; }
        /// <summary>The UTC offset of the creation time to UTC without daylight-savings.</summary>
        TimeSpan CreationTimeOffset { get; }
        /// <summary>
        /// MetaData returns the frame metadata as XML. SetMetaData(XElement) is the writing
        /// counterpart.
        /// </summary>
        XElement MetaData();
        /// <summary>
        ///     Updates some metadata fields of the object based on the values
        ///     passed as arguments.
        ///     Note: Cronos_WCF Scaling Factor has been deprecated in Cronos_WCF plugin by
        ///     dividing it by 100 when parsing the value.
        /// </summary>
        /// <param name="panX">The pan X.</param>
        /// <param name="panY">The pan Y.</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        void SetMetaData(float panX, float panY, float zoomFactor);
        /// <summary>
        /// This is the counterpart of MetaData, replacing the metadata from an XML element.
        /// </summary>
        void SetMetaData(XElement element);
        /// <summary>
        /// LockWrite must always be matched by UnlockWrite. Put the unlock in a finally block so an
        /// exception does not leave the frame locked.
        /// </summary>
        void LockWrite();
        void UnlockWrite();
        /// <summary>
        /// Lock must always be matched by Unlock, with the same finally rule as the write lock.
        /// </summary>
        void Lock();
        void Unlock();
        /// <summary>
        /// The thumbnail is passed as a separate Bitmap and saved together with the frame into the
        /// stream.
        /// </summary>
        void Save(Stream stream, Bitmap thumbnail);
    }

    public interface IFrame2 : IFrame
    {
        /// <summary>
        /// This saves a snapshot into the stream, taking the same thumbnail argument as Save.
        /// </summary>
        void SaveSnapshot(Stream stream, Bitmap thumbnail);
    }

    /// <summary>Provides access to unified fusion color mode blending filter functionality.</summary>
    public interface IFusion
    {
        /// <summary>
        /// Check IsValid before reading or setting the other fusion members.
        /// </summary>
        bool IsValid { get; }

        /// <summary>Gets or sets the region of interest.
        /// IMPORTANT: Size is 0 after attaching by another fusion object.</summary>
        Rectangle RegionOfInterest { get; set; }

        /// <summary>Maintains alpha blending mode.</summary>
        bool UseBlending { get; set; }
        /// <summary>
        /// The Blending value is used together with UseBlending. Setting it alone does not turn
        /// blending on.
        /// </summary>
        double Blending { get; set; }

        /// <summary>Defines the desired contour width of the IR image.</summary>
        short ContourWidth { get; set; }
        /// <summary>Defines the desired contour height of the IR image.</summary>
        short ContourHeight { get; set; }
        /// <summary>Defines the desired zoom factor of the IR image.</summary>
        double ZoomFactor { get; set; }
        /// <summary>Defines the desired rotation of the IR image.</summary>
        double Rotation { get; set; }
        /// <summary>Defines the desired horizontal offset of the IR image.</summary>
        short PanX { get; set; }
        /// <summary>Defines the desired vertical offset of the IR image.</summary>
        short PanY { get; set; }

        /// <summary>Gets or sets parameters used for colorization.</summary>
        ColorMode ColorMode { get; set; }
        /// <summary>Gets or sets different fusions modes. Only one mode can be active at one point in time.
        ///          Modes that are invalid (not supported - see also ValidModes) will not be set.</summary>
        FusionMode Mode { get; set; }
        /// <summary>Gets or sets a mode for setting the 2. threshold value: Level &amp; Span, Min &amp; Max.</summary>
        FusionLevelSpanMode LevelSpanMode { get; set; }
        /// <summary>Gets the maximum threshold according to the current fusion mode.</summary>
        double ThresholdMax { get; }
        /// <summary>Gets the minimum threshold according to the current fusion mode.</summary>
        double ThresholdMin { get; }
        /// <summary>Sets the threshold according to the fusion mode and LevelSpanMode.</summary>
        /// <param name="mode">The desired LevelSpanValue mode.</param>
        /// <param name="min">The value of the 1. parameter: Level or Min.</param>
        /// <param name="max">The value of the 2. parameter: Span or Max.</param>
        void SetThreshold(FusionLevelSpanMode mode, double min, double max);

        /// <summary>Gets the visible image containing the original and fused pixel data.</summary>
        IPixels VisualImage { get; }
        /// <summary>Attaches a fusion object to this fusion.</summary>
        void Attach(IFusion fusion);
        /// <summary>Detaches any attached fusion object, if any.</summary>
        void Detach();

        /// <summary>Gets or sets reference points in the IR image.</summary>
        System.Collections.Generic.List<Point> ReferencePointsIR { get; set; }
        /// <summary>Gets or sets reference points in the visual image.</summary>
        System.Collections.Generic.List<Point> ReferencePointsDC { get; set; }

        /// <summary>Gets and sets alpha blending value for advanced fusion modes.</summary>
        float Alpha { get; set; }

        /// <summary>Gets all valid modes for advanced fusion, that is which are supported by the cam..</summary>
        System.Collections.Generic.List<FusionMode> ValidModes { get; }
        /// <summary>Gets the original mode of the camera.
        /// Later when you set the mode to another some calculations will be done and the original mode
        /// cannot be retrieved again!</summary>
        FusionMode OriginalMode { get; }

        /// <summary>Initializes the settings with a serialized fusion XML.</summary>
        XElement GetFusion();

        /// <summary>Sets fusion parameters (serialized as XML).</summary>
        void SetFusion(XElement xmlFusion);

        /// <summary>
        /// IsAttached is true after Attach and false again after Detach. While attached,
        /// RegionOfInterest may report a size of 0.
        /// </summary>
        bool IsAttached { get; }
    }

    public interface IFusion2 : IFusion
    {
        /// <summary>
        /// Store keeps the current fusion settings, and Apply puts stored settings into effect, so
        /// Store comes before Apply.
        /// </summary>
        void Store();
        void Apply();
    }

    /// <summary>Provides access to extended lifetime information of GPS data.</summary>
    public interface IGPS
    {
        /// <summary>Gets whether the internal data is valid.</summary>
        bool IsValid { get; }

        /// <summary>Gets the whether the latitude is N or S.</summary>
        string LatitudeRef { get; }
        /// <summary>Gets the latitude in degrees.</summary>
        double Latitude { get; }
        /// <summary>Gets whether the longitude is E or W.</summary>
        string LongitudeRef { get; }
        /// <summary>Gets the longitude in degrees.</summary>
        double Longitude { get; }
        /// <summary>Gets whether the altitude is above sea level (0) or below sea level (1).</summary>
        long AltitudeRef { get; }
        /// <summary>Gets the altitude in metres.</summary>
        double Altitude { get; }
        /// <summary>Gets the time when data was recorded.</summary>
        long Time { get; }
        /// <summary>Gets the degree of precision of the GPS measurements.</summary>
        double DOP { get; }
        /// <summary>Gets the number of satellites used for the measurement.</summary>
        String Satellites { get; }
        /// <summary>Gets the Map datum.</summary>
        String MapDatum { get; }
    }

    /// <summary>
    /// An HSDR format is opened from a uri through Open rather than from a single stream.
    /// </summary>
    public interface IHSDRFormat : IFormat, IDisposable
    {
        void Open(string uri);

        /// <summary>
        /// startTime and endTime are passed by ref, so the caller supplies starting values that the
        /// call may replace. droppedFrames is out and always assigned.
        /// </summary>
        void GetDroppedFramesAndTime(Stream info, Stream data, out ulong droppedFrames, ref DateTime startTime, ref DateTime endTime);
    }

    public interface IHSDRFormatPlugin : IFormatPlugin, IDisposable
    {
        /// <summary>
        /// This overload identifies a format from a uri, alongside the Stream overload inherited
        /// from IFormatPlugin.
        /// </summary>
        string IdentifyFormat(string uri);
    }

    /// <summary>
    /// Bins cover ScaleMin to ScaleMax, and Count sets the number of bins. Call Calculate after
    /// changing the scale or the bin count so the indexer reflects the current settings.
    /// </summary>
    public interface IHistogram : System.Collections.IEnumerable
    {
        HistogramScale Scale { get; set; }
        double SampleCount { get; }
        double ScaleMin { get; set; }
        double ScaleMax { get; set; }
        int Count { get; set; }
        double Underflow { get; }
        double Overflow { get; }
        double this[int index] { get; }

        void Calculate();
        void SetScale(double min, double max);
        void Resize(int size);
        void Clear();
        double Frequency(int index);
    }

    /// <summary>Observed condition for raising an alarm.</summary>
    public interface IHumidityAlarm
    {
        /// <summary>
        /// This is the condition under which the humidity alarm is raised.
        /// </summary>
        AlarmCondition AlarmCondition { get; set; }

        /// <summary>Gets or sets the atmospheric temperature.</summary>
        double AtmosphericTemperature { get; set; }
        /// <summary>Gets or sets the relative humidity.</summary>
        double RelativeAirHumidity { get; set; }
        /// <summary>Gets or sets the relative humidity alarm level.</summary>
        double RelativeHumidityAlarmLevel { get; set; }

        /// <summary>
        /// Isotherm and Area define what is checked against IsoCoverageThreshold.
        /// </summary>
        IIsotherm Isotherm { get; set; }
        IArea Area { get; set; }
        /// <summary>Gets or sets the ratio for detecting the coverage to be above threshold.</summary>
        double IsoCoverageThreshold { get; set; }

        /// <summary>Calculates the temperature corresponding to the relative humidity alarm level.</summary>
        double CalculateRelativeHumidityAlarmTemperature();
    }

    /// <summary>Provides access to extended lifetime information of a IR Format object.</summary>
    public interface IImageArray
    {
        /// <summary>
        /// This is a property, not a method, yet it returns a whole two-dimensional array of
        /// values.
        /// </summary>
        double[,] GetPixelArray { get; }
    }

    /// <summary>Observed condition for raising an alarm.</summary>
    public interface IInsulationAlarm
    {
        /// <summary>Gets or sets the indoor air temperature.</summary>
        double IndoorAirTemperature { get; set; }
        /// <summary>Gets or sets the insulation factor.</summary>
        double InsulationFactor { get; set; }
        /// <summary>Gets or sets the outdoor air temperature.</summary>
        double OutdoorAirTemperature { get; set; }
        /// <summary>Reserved.</summary>
        int Reserved { get; set; }

        /// <summary>
        /// Isotherm and Area define what is checked against IsoCoverageThreshold.
        /// </summary>
        IIsotherm Isotherm { get; set; }
        IArea Area { get; set; }
        /// <summary>Gets or sets the ratio for detecting the coverage to be above threshold.</summary>
        double IsoCoverageThreshold { get; set; }

        /// <summary>Calculates the insulation limit.</summary>
        double InsulationLimit();
    }

    /// <summary>Maintains isotherm settings.</summary>
    public interface IIsotherm
    {
        /// <summary>
        /// Type selects how Min and Max are read: above a value, below a value, or an interval.
        /// </summary>
        IsothermType Type { get; set; }
        /// <summary>
        /// FillMode chooses between Color, ContrastColor and Palette for rendering.
        /// </summary>
        IsothermFillMode FillMode { get; set; }
        ContrastColor ContrastColor { get; set; }
        System.Drawing.Color Color { get; set; }
        IPalette Palette { get; set; }
        double Min { get; set; }
        double Max { get; set; }
        /// <summary>
        /// Identifier distinguishes isotherms within an IIsotherms collection.
        /// </summary>
        int Identifier { get; set; }
    }

    public interface IIsotherms
    {
        /// <summary>
        /// The list is get-only, so callers change its contents but never replace it.
        /// </summary>
        System.Collections.Generic.List<IIsotherm> IsothermCollection { get; }
    }

    /// <summary>Specifies Jpeg settings.</summary>
    public interface IJpgSettings
    {
        /// <summary>
        /// This is the JPEG quality level used when encoding.
        /// </summary>
        int Quality { get; set; }
    }

    /// <summary>
    /// Min, Max and the other results are read-only and are computed from Points.
    /// </summary>
    public interface ILine : IMeasurement, IMinMaxAvgProperties, IAreaCalculationScalar
    {
        /// <summary>Gets the minimum value of this line.</summary>
        IRValue Min { get; }
        /// <summary>Gets the maximum value of this line.</summary>
        IRValue Max { get; }
        /// <summary>Gets the average value of this line.</summary>
        IRValue Average { get; }
        /// <summary>Standard deviation of this line.</summary>
        IRValue StdDev { get; }
        /// <summary>Sum of signals of this line.</summary>
        IRValue Sum { get; }

        /// <summary>Gets the coldspot of this line.</summary>
        Point Coldspot { get; }
        /// <summary>Gets the hotspot of this line.</summary>
        Point Hotspot { get; }
        /// <summary>Gets or sets the Start point of this line.</summary>
        Point Start { get; set; }
        /// <summary>Gets or sets the End point of this line.</summary>
        Point End { get; set; }
        /// <summary>Gets or sets a list of points that define the shape.</summary>
        System.Collections.Generic.List<System.Drawing.Point> Points { get; set; }

        /// <summary>
        /// This appends a segment from start to end to the line.
        /// </summary>
        void AppendLine(Point start, Point end);
    }
    public interface ILineMarker
    {
        /// <summary>
        /// Start and End set the marker ends, and each end has its own arrow type.
        /// </summary>
        Point Start { get; set; }
        Point End { get; set; }
        ArrowType StartArrowType { get; set; }
        ArrowType EndArrowType { get; set; }
    }

    /// <summary>Specifies segementation with the magic wand tool.</summary>
    public interface IMagicWand : ISegmentation, IMeasurement
    {
        /// <summary>Gets or sets tolerance of magic wand algorithm to be used in Magic Wand threshold calculation.</summary>
        float ToleranceLevel { get; set; }

        /// <summary>Attaches an additional region to the current region.</summary>
        /// <param name="seed">The seed point.</param>
        void AddRegion(Point seed);

        /// <summary>Removes a region from the current region.</summary>
        /// <param name="seed">The seed point to remove the region.</param>
        void RemoveRegion(Point seed);
    }

    /// <summary>Specifies segementation with the magnetic lasso tool.</summary>
    public interface IMagneticLasso : ISegmentation, IMeasurement
    {
        /// <summary>Gets or sets a list of points that define the shape. Use either Points or (Rectangle)Rect.</summary>
        System.Collections.Generic.List<Point> Points { get; set; }

        /// <summary>Sets the starting anchor point to begin "edge" calculation.</summary>
        void SetStartAnchorPoint(Point anchor);
        /// <summary>Sets a new anchor point, move forward, to calculate a path with respect to
        ///          an edge, in addition to other properties in the path, such as length.</summary>
        void SetAnchorPoint(Point anchor);
        /// <summary>Closes the polygonal path and creates a straight line path between the last point in the
        ///          path and the original anchor point.</summary>
        void Close();

        /// <summary>
        /// This updates the cursor position while the lasso path is being drawn.
        /// </summary>
        void SetCursorPosition(Point position);
    }

    /// <summary>Provides access to extended lifetime information of a IR Format marker object.</summary>
    public interface IMarker
    {
        /// <summary>Gets or sets the name of this annotation or measurement object.</summary>
        string Name { get; set; }
        /// <summary>Gets or sets a GUID to uniquely identify this annotation or measurement object.
        ///          The guid is not readonly in order to support correct copying...</summary>
        System.Guid UniqueIdentifier { get; set; }

        /// <summary>
        /// A null rotationType means no rotation. Flipping is passed separately through flipType.
        /// </summary>
        void SetRotateFlip(System.Drawing.Rectangle imageRectBeforeRotation, Nullable<RotateFlipType> rotationType, MirrorMode flipType);

        /// <summary>
        /// This moves the marker by the given point used as an offset.
        /// </summary>
        void Offset(Point point);
    }

    /// <summary>Provides access to extended lifetime information of a IR Format marker object.</summary>
    public interface IMarkers
    {
        /// <summary>Gets or sets a list of LineMarker.</summary>
        System.Collections.Generic.List<ILineMarker> LineMarkers { get; }
        /// <summary>
        /// Like LineMarkers, these lists are get-only. Modify their contents instead of replacing
        /// them.
        /// </summary>
        System.Collections.Generic.List<ISpotMarker> SpotMarkers { get; }
        System.Collections.Generic.List<IAreaMarker> AreaMarkers { get; }
    }

    /// <summary>Provides access to extended lifetime information of a IR Format measurement object.</summary>
    public interface IMeasurement
    {
        /// <summary>Gets or sets a GUID to uniquely identify this annotation or measurement object.
        ///          The guid is not readonly in order to support correct copying...</summary>
        System.Guid UniqueIdentifier { get; set; }
        /// <summary>Gets or sets the name of this annotation or measurement object.</summary>
        string Name { get; set; }

        /// <summary>Sets the radiometric data class to be used by this area to calc its values.</summary>
        IRadiometric Radiometric { set; }
        /// <summary>Gets or sets the radiometric data class in order to allow to copy the radiometric settings.</summary>
        IRadiometricData RadiometricData { get; set; }

        /// <summary>Gets or sets the RGB color of an object.</summary>
        System.Drawing.Color RGBColor { get; set; }

        /// <summary>Necessary for some methods to set handles between vJpg and file.</summary>
        void SetRotateFlip(System.Drawing.Rectangle imageRectBeforeRotation, Nullable<RotateFlipType> rotationType, MirrorMode flipType);

        /// <summary>Updates values of this annotation or measurement object, e.g. after a rotation operation.</summary>
        void Update();
        /// <summary>Returns the pixel values of an annotation or measurement object.</summary>
        /// <returns>The values.</returns>
        IRValue[] GetValues();

        /// <summary>Returns the measurements zoom window.</summary>
        /// <returns>The zoom window.</returns>
        System.Drawing.Rectangle GetZoomWindow();
    }

    /// <summary>
    /// This alarm compares the chosen MeasurementShapeResultType of Measurement against
    /// ThresholdTemp.
    /// </summary>
    public interface IMeasurementFunctionAlarm
    {
        AlarmCondition AlarmCondition { get; set; }

        IIsotherm Isotherm { get; set; }

        IMeasurement Measurement { get; set; }
        /// <summary>
        /// This selects which result of the measurement shape, such as Max or Avg, the alarm
        /// evaluates.
        /// </summary>
        MeasurementShapeResultType MeasurementShapeResultType { get; set; }

        double ThresholdTemp { get; set; }
    }

    /// <summary>Provides access to extended lifetime information of a IR Format measurement object.</summary>
    public interface IMeasurements
    {
        /// <summary>Gets or sets a list of Polygon.</summary>
        System.Collections.Generic.List<IPolygon> Polygons { get; }
        /// <summary>
        /// These lists are get-only. Use the Add methods and RemoveShape to change them.
        /// </summary>
        System.Collections.Generic.List<IArea> Areas { get; }
        System.Collections.Generic.List<IEllipse> Ellipses { get; }
        System.Collections.Generic.List<ILine> Lines { get; }
        System.Collections.Generic.List<ISpot> Spots { get; }

        /// <summary>
        /// Null means the shapes carry no rotation. Flip is kept separately as a MirrorMode.
        /// </summary>
        Nullable<RotateFlipType> Rotate { get; set; }
        MirrorMode Flip { get; set; }

        /// <summary>
        /// The overload without a Guid creates the shape with its own identifier. Pass a Guid to
        /// make a copy share identity with its source.
        /// </summary>
        void AddPolygon();
        /// <summary>Specify a Guid to create a new measurement area using another specified Guid.
        /// The Guid can be copied from another Measurement area using the UniqueIdentifier property.
        /// </summary>
        void AddPolygon(System.Guid guid);
        /// <summary>
        /// A null name or radiometric is not handled by this contract. Supply the IRadiometric used
        /// for computing values.
        /// </summary>
        void AddPolygon(string name, System.Collections.Generic.List<Point> points, IRadiometric radiometric);
        void AddPolygon(string name, System.Guid guid, System.Collections.Generic.List<Point> points, IRadiometric radiometric);

        /// <summary>
        /// The Add overloads follow the same pattern as AddPolygon, with an optional Guid, name and
        /// radiometric.
        /// </summary>
        void AddArea();
        void AddArea(System.Guid guid);
        void AddArea(string name, System.Drawing.Rectangle rectangle, IRadiometric radiometric);
        void AddArea(string name, System.Guid guid, System.Drawing.Rectangle rectangle, IRadiometric radiometric);

        void AddEllipse();
        void AddEllipse(System.Guid guid);
        void AddEllipse(string name, System.Drawing.Rectangle rectangle, IRadiometric radiometric);
        void AddEllipse(string name, System.Guid guid, System.Drawing.Rectangle rectangle, IRadiometric radiometric);

        void AddLine();
        void AddLine(System.Guid guid);
        void AddLine(string name, Point start, Point end, IRadiometric radiometric);
        void AddLine(string name, System.Guid guid, Point start, Point end, IRadiometric radiometric);

        void AddSpot();
        void AddSpot(System.Guid guid);
        void AddSpot(string name, Point position, IRadiometric radiometric);
        void AddSpot(string name, System.Guid guid, Point position, IRadiometric radiometric);

        /// <summary>Updates all stored measurement shapes (does nothing for segmentations!).</summary>
        void Update();
        /// <summary>Updates the measurement shapes based upon the radiometric property values.</summary>
        /// <param name="radiometric">Required for getting the handles for re-evaulation.</param>
        void UpdateRadiometry(IRadiometric radiometric);

        /// <summary>
        /// This clears the Rotate and Flip state of the shapes.
        /// </summary>
        void ResetRotation();

        /// <summary>
        /// Shapes are found by UniqueIdentifier, so duplicate Guids make the target ambiguous.
        /// </summary>
        void RemoveShape(System.Guid id);
    }

    /// <summary>
    /// Check IsValid before reading the meter data. Count gives the number of sensor channels.
    /// </summary>
    public interface IMeterLink
    {
        bool IsValid { get; }
        MeterType Type { get; }

        int Count { get; }

        string Model { get; }
        string Serial { get; }

        /// <summary>
        /// Channels are accessed by number through GetSensorChannel.
        /// </summary>
        ISensor GetSensorChannel(int channel);
    }

    /// <summary>Provides access to extended lifetime information of minimum, maximum and average line/polygon object.</summary>
    public interface IMinMaxAvgProperties
    {
        /// <summary>Gets or sets whether the hot spot is enabled.</summary>
        bool IsHotSpotEnabled { get; set; }
        /// <summary>Gets or sets whether the hot spot marker is visible.</summary>
        bool IsHotSpotMarkerVisible { get; set; }
        /// <summary>Gets or sets whether the cold spot is enabled.</summary>
        bool IsColdSpotEnabled { get; set; }
        /// <summary>Gets or sets whether the cold spot marker is visible.</summary>
        bool IsColdSpotMarkerVisible { get; set; }
        /// <summary>Gets or sets whether the average is enabled.</summary>
        bool IsAverageEnabled { get; set; }
        /// <summary>Gets or sets whether the area calculation is enabled.</summary>
        bool IsAreaEnabled { get; set; }
    }

    /// <summary>
    /// This holds a color table plus special colors for out-of-span, out-of-range, isotherm and
    /// measurement drawing.
    /// </summary>
    public interface IPalette
    {
        /// <summary>Gets or sets the identification string of this palette.</summary>
        string PaletteIdentifier { get; set; }
        /// <summary>Gets or sets the version string of this palette.</summary>
        string PaletteVersion { get; set; }

        /// <summary>Gets or sets the today's mostly unused underflow color of the palette.</summary>
        System.Drawing.Color SpecialColorUnderflow { get; set; }
        /// <summary>Gets or sets the today's mostly unused overflow color of the palette.</summary>
        System.Drawing.Color SpecialColorOverflow { get; set; }
        /// <summary>Gets or sets the color of the palette used for signals below span but beyond underflow.</summary>
        System.Drawing.Color SpecialColorBelowSpan { get; set; }
        /// <summary>Gets or sets the color of the palette used for signals above span but beyond overflow.</summary>
        System.Drawing.Color SpecialColorAboveSpan { get; set; }
        /// <summary>Gets or sets the 1st special color of the palette used for rendering isotherms.</summary>
        System.Drawing.Color SpecialColorIsotherm1 { get; set; }
        /// <summary>Gets or sets the 2nd special color of the palette used for rendering isotherms.</summary>
        System.Drawing.Color SpecialColorIsotherm2 { get; set; }
        /// <summary>Gets or sets the default colorization for measurement shapes.</summary>
        System.Drawing.Color SpecialColorDefaultMeasurement { get; set; }

        /// <summary>Specifies whether the palette is inverted (not made by code).</summary>
        bool Inverted { get; set; }

        /// <summary>Gets or sets the color table.</summary>
        System.Collections.Generic.List<System.Drawing.Color> PaletteColors { get; set; }

        /// <summary>Copies the specified palette into this palette.</summary>
        void Set(IPalette palette);
    }
    /// <summary>
    /// Palette indices here run from 1.0 to 255.0.
    /// </summary>
    public interface IPalette2 : IPalette
    {
        /// <summary>Gets real value from palette index (1.0 - 255.0).</summary>
        double GetValueFromPaletteIndex(int index);
    }

    public interface IPanorama
    {
        /// <summary>Specify whether we can not create a new one.</summary>
        bool SetScalingOff { get; set; }
    }

    /// <summary>Provides access to extended lifetime information of a pixel data object.</summary>
    /// <remarks>Design decision: The Width and Height properties are part of this interface instead
    /// of forcing the implementation to inherit something specific as there is no suitable framework
    /// class to inherit from. In particular this avoids repeating basic properties in each class
    /// inheriting from this interface. Another advantage is that this also allows to use other
    /// classes like DataTable or SQL.BitmapData for implementing crucial image classes like Frame
    /// and Jpg.
    /// </remarks>
    public interface IPixels
    {
        /// <summary>The image width in pixels. For example, the width of a QVGA picture is calculated as 320. Do not change
        /// this value manually, use SetSize instead.</summary>
        int Width { get; }
        /// <summary>The image height in pixels. For example, the height of a QVGA picture is calculated as 240. Do not change
        /// this value manually, use SetSize instead.</summary>
        int Height { get; }

        /// <summary> Gets a value that specifies the format of the individual pixels.
        /// </summary>
        PixelFormat PixelFormat { get; }

        /// <summary>
        /// PixelMask is exposed next to PixelFormat for the pixel bits in use.
        /// </summary>
        uint PixelMask { get; }

        /// <summary>
        /// Gets a png alternative of the stride.
        /// </summary>
        int Stride { get; }

        /// <summary>
        ///  Gets a c pointer for direct memory access to image data. I.e. usefull for interfacing
        /// with unmanaged code. Must lock before accessing this property. Do not make parameter/property non static. Otherwise
        /// interface cannot be implemented.y
        /// </summary>
        /// 
        IntPtr PixelData { get; }

        /// <summary>
        /// Locks the bits for memory access. You must not resize or load the picture!
        /// You must unlock it after small OPerations only (e.g. color manipulation of
        /// image in place)
        /// </summary>
        void LockPixelData();

        /// <summary>
        /// Unlocks
        /// </summary>
        void UnlockPixelData();

        /// <summary>
        /// Allocs a new buffer of the given size.
        /// </summary>
        void SetSize(int width, int height);

        /// <summary>
        /// This attaches another IPixels object, and Detach releases it.
        /// </summary>
        void Attach(IPixels pix);
        void Detach();

    }

    public interface IPixels2 : IPixels
    {
        /// <summary>
        /// Copy the original pixel data to another datatype.
        /// </summary>
        void CopyTo(IPixels dstPixels);
    }
    public interface IPolygon : IMeasurement, IMinMaxAvgProperties, IAreaCalculationScalar
    {
        /// <summary>Gets the minimum value of this polygon.</summary>
        IRValue Min { get; }
        /// <summary>Gets the maximum value of this polygon.</summary>
        IRValue Max { get; }
        /// <summary>Gets the average value of this polygon.</summary>
        IRValue Average { get; }
        /// <summary>Standard deviation of this polygon.</summary>
        IRValue StdDev { get; }
        /// <summary>Sum of signals of this polygon.</summary>
        IRValue Sum { get; }
        /// <summary>Gets number of pixels inside the polygon.</summary>
        int NumPixels { get; }

        /// <summary>Gets the coldspot of this polygon.</summary>
        Point Coldspot { get; }
        /// <summary>Gets the hotspot of this polygon.</summary>
        Point Hotspot { get; }

        /// <summary>Gets or sets a list of points that define the shape.</summary>
        System.Collections.Generic.List<System.Drawing.Point> Points { get; set; }

        /// <summary>Returns the scanlines of this polygon.</summary>
        /// <returns>The scanlines, empty if size is zero.</returns>
        System.Collections.Generic.List<ScanLine> ScanLines { get; }
    }

    /// <summary>Temperature conversion formula and output unit.</summary>
    public interface IRadiometric
    {
        /// <summary>
        /// OutputUnit decides what SignalToOutput returns, for example Celsius or Kelvin.
        /// </summary>
        OutputUnit OutputUnit { get; set; }

        /// <summary>Gets or sets whether conversion shall refer to the difference of reference temperature and temperature.</summary>
        bool IsDiff { get; set; }

        /// <summary>Maximum signal that can be represented.</summary>
        int Overflow { get; }
        /// <summary>Minimum signal that can be represented.</summary>
        int Underflow { get; }
        /// <summary>
        /// Min and Max are separate from Underflow and Overflow, which bound the signals that can
        /// be represented.
        /// </summary>
        int Min { get; }
        int Max { get; }

        /// <summary>Converts a signal to a value in the selected output unit.</summary>
        IRValue SignalToOutput(int signal);

        /// <summary>Converts a value in the current output unit to a signal.</summary>
        int OutputToSignal(IRValue value);

        /// <summary>Converts continuous signals to output values.</summary>
        void SignalsToOutput(int min, int max, IRValue[] values);

        /// <summary>Returns the statistics for the specified points.</summary>
        /// <param name="points">The points to calculate the color.</param>
        /// <returns>The statistics.</returns>
        StatisticsValues GetStatistics(Point[] points);
        /// <summary>Returns the statistics for the specified points.</summary>
        /// <param name="points">The points to calculate the color.</param>
        /// <param name="objectParameters">The objectparameter to use for calculation.</param>
        /// <returns>The statistics.</returns>
        StatisticsValues GetStatistics(Point[] points, IRadiometricData objectParameters);

        /// <summary>Returns the statistics for a rectangle.</summary>
        /// <param name="rect">The rectangle.</param>
        /// <returns>The statistics.</returns>
        StatisticsValues GetStatistics(Rectangle rect);
        /// <summary>Returns the statistics for a rectangle.</summary>
        /// <param name="rect">The rectangle.</param>
        /// <param name="objectParameters">The objectparameter to use for calculation.</param>
        /// <returns>The statistics.</returns>
        StatisticsValues GetStatistics(Rectangle rect, IRadiometricData objectParameters);

        /// <summary>Returns the statistics for the currently selected scanlines.</summary>
        /// <param name="scanLines">The scanlines.</param>
        /// <returns>The statistics.</returns>
        /// <remarks>This overload is not thread safe when calling in different threads.</remarks>
        StatisticsValues GetStatistics(ScanLine[] scanLines);
        /// <summary>Returns the statistics for the currently selected scanlines.</summary>
        /// <param name="scanLines">The scanlines.</param>
        /// <param name="objectParameters">The objectparameter to use for calculation.</param>
        /// <returns>The statistics.</returns>
        StatisticsValues GetStatistics(ScanLine[] scanLines, IRadiometricData objectParameters);

        /// <summary>Returns the statistics for a rectangle masked by a segmentation image.</summary>
        /// <param name="roi">The rectangle of the ir image.</param>
        /// <param name="mask">The segmentation.</param>
        /// <param name="maskRoi">The rectangle of the segmentation.</param>
        /// <param name="maskStride">The stride of the segmentation.</param>
        /// <returns>The statistics.</returns>
        StatisticsValues GetStatistics(Rectangle roi, IntPtr mask, Rectangle maskRoi, int maskStride);
        /// <summary>Returns the statistics for a rectangle masked by a segmentation image.</summary>
        /// <param name="roi">The rectangle of the ir image.</param>
        /// <param name="mask">The segmentation.</param>
        /// <param name="maskRoi">The rectangle of the segmentation.</param>
        /// <param name="maskStride">The stride of the segmentation.</param>
        /// <param name="objectParameters">The objectparameter to use for calculation.</param>
        /// <returns>The statistics.</returns>
        StatisticsValues GetStatistics(Rectangle roi, IntPtr mask, Rectangle maskRoi, int maskStride, IRadiometricData objectParameters);

        /// <summary>Calculates the temperature out of given signal and emissivity as 0 to 1 value.</summary>
        double ExtrapOutputFromSignal(int signal);

        /// <summary>
        /// This computes an emissivity from an image value and a known value.
        /// </summary>
        double EmissCalc(double image, double known);

        /// <summary>
        /// This computes a temperature from an emissivity and a known temperature.
        /// </summary>
        double CalcTempFromEmiss(double emiss, double knownTemp);

        /// <summary>
        /// This is the reverse direction of ExtrapOutputFromSignal.
        /// </summary>
        int ExtrapSignalFromOutput(double output);

        /// <summary>
        /// Points and rectangles are in image pixel coordinates.
        /// </summary>
        IRValue GetValue(Point point);
        /// <summary>
        /// The caller supplies the values array. Size it to at least points.Length.
        /// </summary>
        void GetValues(Point[] points, IRValue[] values);
        double[] GetValues(Point[] points);
        double[] GetValues(Rectangle rectangle);
        void GetValues(Rectangle rect, IRValue[] values);
        /// <summary>
        /// The caller supplies the values array, sized for all pixels covered by the scanlines.
        /// </summary>
        void GetValues(ScanLine[] scanLines, IRValue[] values);

        /// <summary>
        /// This is the number of digits the conversions report.
        /// </summary>
        int Precision { get; }

        /// <summary>
        /// This returns the units the implementation offers, as XML.
        /// </summary>
        XElement AvailableUnits { get; }

        /// <summary>
        /// This attaches another radiometric object, and Detach releases it.
        /// </summary>
        void Attach(IRadiometric rad);
        void Detach();

        /// <summary>
        /// Returns the lut of the temperature calculations.
        /// </summary>
        /// <param name="lut">The destination pointer. Caller needs to reserve sufficent storage beforehand otherwise might cause memory access violation.</param>
        /// <returns>Always enumerates 65536 temperature values (each 32 bit floating point pixel).</returns>
        void GetLUT(IntPtr lut);
    }

    /// <summary>
    /// This adds unit conversion between any two OutputUnit values.
    /// </summary>
    public interface IRadiometric2 : IRadiometric
    {
        /// <summary>Converts a IRValue into another on selected the unit.</summary>
        IRValue ConvertIRValue(OutputUnit inUnit, IRValue value, OutputUnit outUnit);
        /// <summary>Converts temperature values between units.</summary>
        double ConvertIRValue(OutputUnit inUnit, double value, OutputUnit outUnit);
    }

    /// <summary>
    /// The Ext overloads additionally take a mask pointer for restricting pixels.
    /// </summary>
    public interface IRadiometric3 : IRadiometric, IRadiometric2
    {
        /// <summary>
        /// The mask is a raw pointer and must stay valid for the whole call.
        /// </summary>
        StatisticsValues GetStatisticsExt(Point[] points, IRadiometricData objectParameters, IntPtr mask);

        /// <summary>Returns the statistics for a rectangle masked by a segmentation image.</summary>
        /// <param name="rect">The rectangle of the ir image.</param>
        /// <param name="objectParameters">The objectparameter to use for calculation.</param>
        /// <param name="mask">The segmentation.</param>
        /// <returns></returns>
        StatisticsValues GetStatisticsExt(Rectangle rect, IRadiometricData objectParameters, IntPtr mask);
        StatisticsValues GetStatisticsExt(ScanLine[] scanLines, IRadiometricData objectParameters, IntPtr mask);

        /// <summary>
        /// Arrays are passed by ref, so the implementation may replace them. Read the variable
        /// again after the call.
        /// </summary>
        IRValueState GetValues(ref double[] values, Rectangle rectangle, IRadiometricData objectParameters = null, IntPtr mask = default(IntPtr));
        IRValueState GetValues(ref float[] values, Rectangle rectangle, IRadiometricData objectParameters);
        IRValueState GetValues(ref float[] values, Point[] points, IRadiometricData objectParameters);

        /// <summary>
        /// The results go into the scanlines passed in. Check the returned IRValueState.
        /// </summary>
        IRValueState GetValues(ScanLineFloat[] scanLines, IRadiometricData objectParameters);
    }

    /// <summary>
    /// These are the object and atmosphere parameters used in the temperature conversion.
    /// </summary>
    public interface IRadiometricData
    {
        /// <summary>Gets or sets the distance of the object to the camera.</summary>
        double Distance { get; set; }
        /// <summary>Gets or sets the emissivity parameter of the object.</summary>
        double Emissivity { get; set; }
        /// <summary>Gets or sets the reflected apparent temperature of the object.</summary>
        double ReflectedTemperature { get; set; }
        /// <summary>Gets or sets the transmission coefficient.</summary>
        double Transmission { get; set; }
        /// <summary>Gets whether the transmission factor of the atmosphere can be calculated.</summary>
        bool IsComputableTransmission { get; }
        /// <summary>Gets or sets the atmospheric temperature used for relative humidity or transmission.</summary>
        double AtmosphericTemperature { get; set; }
        /// <summary>Gets or sets the relative humidity used to estimate atmospheric transmission.</summary>
        double RelativeHumidity { get; set; }
        /// <summary>Gets or sets the temperature of the external optics.</summary>
        double ExternalOpticsTemperature { get; set; }
        /// <summary>Gets or sets the transmission coeficient of the external optics.</summary>
        double ExternalOpticsTransmission { get; set; }
        /// <summary>Gets or sets the reference temperature to calculate corrected image values.</summary>
        double ReferenceTemperature { get; set; }
    }
    /// <summary>
    /// All members here are read-only.
    /// </summary>
    public interface IRadiometricData2 : IRadiometricData
    {
        float R { get; }
        float B { get; }
        float F { get; }
        float Gain { get; }
        int Offset { get; }
    }

    /// <summary>
    /// The values array holds one ushort signal per pixel. The overload without size keeps the
    /// current dimensions.
    /// </summary>
    public interface IReplaceSignalValues
    {
        /// <summary>Replace the signal values of the ir image.</summary>
        /// <param name="values">The values.</param>
        /// <returns></returns>
        bool ReplaceValues(ushort[] values);

        /// <summary>Replace the signal values and dimensions of the ir image.</summary>
        /// <param name="values">The values.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns></returns>
        bool ReplaceValues(ushort[] values, int width, int height);

        /// <summary>Replace the visual fusion image.</summary>
        /// <param name="jpg">Compressed jpg file.</param>
        /// <param name="size">Size of the sample array.</param>
        /// <param name="width">Width of the image.</param>
        /// <param name="height">Height of the image.</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        /// <param name="xpanVal">Panning in x.</param>
        /// <param name="ypanVal">Panning in y.</param>
        /// <param name="rotateDeg">Rotation degree.</param>
        /// <param name="firstFusionX">First fusion pixel in x.</param>
        /// <param name="lastFusionX">Last fusion pixel in x.</param>
        /// <param name="firstFusionY">First fusion pixel in y.</param>
        /// <param name="lastFusionY">Last fusion pixel in y.</param>
        void ReplaceFusionImage(byte[] jpg, int size, int width, int height,
                                float zoomFactor, int xpanVal, int ypanVal, float rotateDeg,
                                int firstFusionX, int lastFusionX, int firstFusionY, int lastFusionY);
    }

    /// <summary>
    /// Provides rotation in steps of 90 degrees, i.e. of type int.
    /// </summary>
    public interface IRotate
    {
        // Rotation value in degrees (steps of 90 degrees)
        int Rotation { get; set; }
    }

    /// <summary>
    /// Provides rotation as a floating point value.
    /// </summary>
    public interface IRotate2
    {
        /// <summary>
        /// Rotation has no setter, so it changes only through Rotate.
        /// </summary>
        void Rotate(double deg);

        double Rotation {get;}
    }

    /// <summary>
    /// Allows to attach a particular scale object by a reference.
    /// </summary>
    public interface IScale
    {
        /// <summary>
        /// Min and Max are read-only and change only through Set(min, max).
        /// </summary>
        double Min { get; }
        double Max { get; }
        ScaleType ScaleType { get; }

        /// <summary>Gets or sets the method the distribute colors on the spans.</summary>
        ColorDistribution ColorDistribution { get; set; }

        /// <summary>
        /// Set(type) switches the scale type, and Set(min, max) sets the range.
        /// </summary>
        void Set(double min, double max);
        void Set(ScaleType type);
    }
    public interface IScale2 : IScale
    {
        /// <summary>
        /// These two switches turn on the palette's underflow/overflow and below/above-span colors.
        /// </summary>
        bool UseUnderflowAndOverflowColors { get; set; }
        bool UseBelowAndAboveSpanColors { get; set; }

        /// <summary>
        /// Both values are out parameters and always assigned.
        /// </summary>
        void GetAutoAdjustMinMax(out double min, out double max);
    }
    public interface IScale3 : IScale2
    {
        /// <summary>
        /// These are the settings that refine ColorDistribution.
        /// </summary>
        ColorDistributionSettings ColorDistributionSettings { get; set; }
    }

    /// <summary>Specifies segementation using a rectangle.</summary>
    public interface ISegmentation : IMeasurement
    {
        /// <summary>Gets the minimum value of this segmentation.</summary>
        IRValue Min { get; }
        /// <summary>Gets the maximum value of this segmentation.</summary>
        IRValue Max { get; }
        /// <summary>Gets the average value of this segmentation.</summary>
        IRValue Average { get; }
        /// <summary>Standard deviation of this segmentation.</summary>
        IRValue StdDev { get; }
        /// <summary>Sum of signals of this segmentation.</summary>
        IRValue Sum { get; }

        /// <summary>Gets the coldspot of this segmentation.</summary>
        Point Coldspot { get; }
        /// <summary>Gets the hotspot of this segmentation.</summary>
        Point Hotspot { get; }

        /// <summary>Gets the pixels of a frame within the segmentation (serializable).</summary>
        IFrame Frame { get; set; }
        /// <summary>Gets or sets the origin of the reduced masking map (non-zero pixels are part of an RoI).</summary>
        Point MaskLocation { get; set; }
        /// <summary>Gets or sets the width of the reduced masking map.</summary>
        int MaskWidth { get; set; }
        /// <summary>Gets or sets the height of the reduced masking map.</summary>
        int MaskHeight { get; set; }
        /// <summary>Gets or sets the binary map pixel data (serializable).</summary>
        byte[] Mask { get; set; }

        /// <summary>Dilates
        /// a mask with MaskWidth and MaskHeight given and a padding of one pixel.</summary>
        void Dilate();
        /// <summary>Erodes
        /// a mask with MaskWidth and MaskHeight given and a padding of one pixel.</summary>
        void Erode();
        /// <summary>Invert all bits in the map.</summary>
        void Invert();
        /// <summary>Reset the mask (i.e. memset to zero).</summary>
        void Reset();
    }

    /// <summary>
    /// The lists are get-only. Add tools through AddMagicWand and AddMagneticLasso.
    /// </summary>
    public interface ISegmentationTools
    {
        System.Collections.Generic.List<IMagicWand> MagicWands { get; }
        System.Collections.Generic.List<IMagneticLasso> MagneticLassos { get; }

        Nullable<RotateFlipType> Rotate { get; set; }
        MirrorMode Flip { get; set; }

        IMagicWand AddMagicWand();
        IMagicWand AddMagicWand(string name);

        IMagneticLasso AddMagneticLasso();
        IMagneticLasso AddMagneticLasso(string name);

        void Update();
        /// <summary>
        /// This gives the tools a new frame, unlike Update, which keeps the current one.
        /// </summary>
        void UpdateFrame(IFrame frame);

        void ResetRotation();
    }

    /// <summary>
    /// This is one channel of an external meter, with its own timestamp, UTC offset and unit.
    /// </summary>
    public interface ISensor
    {
        DateTime CreationTime { get; }
        TimeSpan CreationTimeOffset { get; }

        int Channel { get; }
        string Name { get; }
        float Value { get; }
        string Unit { get; }
    }

    /// <summary>Maintains generic binary data in the IR.</summary>
    public interface ISerializeApplicationData
    {
        /// <summary>Writes compressed binary data into a FIR SD file with one RIFF CHUNK.</summary>
        /// <param name="appData">the compressed data</param>
        /// <param name="identifier">in practice a FourCC as short</param>
        void Store(byte[] appData, short identifier);

        /// <summary>Retrieves the binary data from a FIR SD file that is memory-resident with one RIFF CHUNK.</summary>
        byte[] Fetch(short identifier);

        /// <summary>Clears the internal storage.</summary>
        void Clear();
    }

    public interface ISketch
    {
        /// <summary>
        /// Sketch is drawn only while Enabled is true.
        /// </summary>
        IPixels Sketch { get; set; }
        bool Enabled { get; set; }
    }

    /// <summary>Provides access to extended lifetime information of a IR Format measurement object.</summary>
    public interface ISpot : IMeasurement
    {
        /// <summary>Get the value of this measurement shape.</summary>
        IRValue Value { get; }

        /// <summary>Coordinate of this point.</summary>
        Point Point { get; set; }
    }
    public interface ISpotMarker
    {
        /// <summary>Get or sets the position of the spot measurement marker.</summary>
        Point Position { get; set; }
    }

    /// <summary>Provides features from ATSR camera.</summary>
    public interface ISuperResolution2
    {
        /// <summary>
        /// Check this before calling Create.
        /// </summary>
        bool IsSuperResolutionSupported { get; }
        /// <summary>Creates a high resolution image, only for PTW and FPF files.</summary>
        void Create();
    }

    /// <summary>Maintains the print trigger flags.</summary>
    public interface ITriggerSettings
    {
        /// <summary>
        /// flags and count are out parameters and always assigned. SetTriggerData is the writing
        /// counterpart.
        /// </summary>
        void TriggerSettings(out int flags, out int count);
        void SetTriggerData(int flags, int count);
    }

    /// <summary>
    /// This holds the zoom factor and pan in both directions.
    /// </summary>
    public interface IZoomSettings
    {
        double Factor { get; set; }
        double PanX { get; set; }
        double PanY { get; set; }
    }
}
