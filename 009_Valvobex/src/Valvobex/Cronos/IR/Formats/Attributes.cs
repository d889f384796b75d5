namespace Valvobex.Cronos.IR.Formats
{
    using System;
    using ImgProc;

    /// <summary>
    /// Type to be used to serialize settings, e.g. NonSerializedAttribute, SerializableAttribute
    /// to Base64 type string of XML element
    /// </summary>
    public enum ValueMember
    {
        /// <summary>Indicates if applied to MeasurementAreas, that min attribute shall be serialized.</summary>
        Min,
        /// <summary>Indicates if applied to MeasurementAreas, that max attribute shall be serialized.</summary>
        Max,
        /// <summary>indicates if applied to MeasurementAreas, that avg attribute shall be serialized.</summary>
        Avg,
        /// <summary>Indicates if applied to MeasurementSpot that value attribute shall be serialized.</summary>
        Value,
        /// <summary>Indicates that reference temperature shall be serialized.</summary>
        RefTemp,

        /// <summary>
        /// Unknown takes the next implicit value, so adding members above it changes its number.
        /// </summary>
        Unknown,
        // Names used by callers in other parts.
        MIN = Min,
        MAX = Max,
        AVERAGE = Avg,
        VALUE = Value,
        TEMP_REF = RefTemp,
        NONE = Unknown,
        MinTemp = Min,
        MaxTemp = Max,
        Average = Avg,
        ReferenceTemp = RefTemp,
        ReferenceTemperature = RefTemp,
        Temperature = RefTemp,
    } ;

    /// <summary>Specify the settings state for the advanced imagers.</summary>
    [Flags]
    public enum PresetSettings
    {
        /// <summary>
        /// Each preset is its own bit, so presets combine. All is 0xFF, and any new preset must be
        /// added to All too.
        /// </summary>
        PS0 = 1 << 0,
        PS1 = 1 << 1,
        PS2 = 1 << 2,
        PS3 = 1 << 3,
        PS4 = 1 << 4,
        PS5 = 1 << 5,
        PS6 = 1 << 6,
        PS7 = 1 << 7,
        All = PS0 | PS1 | PS2 | PS3 | PS4 | PS5 | PS6 | PS7
    }

    /// <summary>Specify the fill mode.</summary>
    public enum IsothermFillMode
    {
        /// <summary>
        /// Solid is 0, so an unset fill mode reads as Solid.
        /// </summary>
        Solid = 0,
        Contrast,
        Palette,
        Linked,
        FollowY,
        // Names used by callers in other parts.
        Line,
        Fill,
        IrImage,
    }
    /// <summary>Specify the isotherm type.</summary>
    public enum IsothermType
    {
        /// <summary>
        /// Above is 0, so an unset isotherm type reads as Above.
        /// </summary>
        Above = 0,
        Below,
        Interval,
        // Names used by callers in other parts.
        BLUE_COLD = Below,
    }

    public enum MeasurementShapeResultType
    {
        /// <summary>
        /// None is 0 and means no result is selected. The other values follow declaration order, so
        /// do not reorder them.
        /// </summary>
        None = 0,
        Temp,
        Max,
        Maxpos,
        Min,
        Minpos,
        Avg,
        Sdev,
        Median,
        Raw,
        Iso,
        Last,
        Inc,
        OffsAlarm,
        // Names used by callers in other parts.
        Maximum = Max,
    }
    public enum MeterType
    {
        /// <summary>
        /// The values are explicit, so moving members does not change their numbers.
        /// </summary>
        Other = 0,
        DMM = 1,
        Clamp = 2,
        Temperature = 3,
        RH = 4,
        Anemometer = 5,
        Manometer = 6,
        Moisture = 7,
        GasSensor = 8,
        WaterQuality = 9,
        Vibration = 10,
        Sound = 11,
        WeightScale = 12,
        Speed = 13,
        Tachometer = 14,
        Pressure = 15
    }

    /// <summary>
    /// These are bit flags, and LoadAll is 0x3FFFF. Any new flag must be added to LoadAll as well, or
    /// LoadAll will skip it.
    /// </summary>
    [Flags]
    public enum LoadParameters
    {
        LoadNone = 0x00,
        LoadAlarms = 0x01,
        LoadImageFusion = 0x02,
        LoadIsotherms = 0x04,
        LoadMeasurements = 0x08,
        LoadPalette = 0x10,
        LoadTextAnnotations = 0x20,
        LoadObjectParameters = 0x40,
        LoadScale = 0x80,
        LoadExternalSensors = 0x100,
        LoadGPS = 0x200,
        LoadTemperatureUnit = 0x400,
        LoadRotateFlip = 0x800,
        LoadIRImage = 0x1000,
        LoadVisualImage = 0x2000,
        LoadData = 0x4000,
        LoadMarkers = 0x8000,
        LoadMetaData = 0x10000,
        LoadSegmentationImages = 0x20000,

        LoadAll = LoadAlarms | LoadImageFusion | LoadIsotherms | LoadMeasurements
                | LoadPalette | LoadTextAnnotations | LoadObjectParameters | LoadScale
                | LoadExternalSensors | LoadGPS | LoadTemperatureUnit | LoadRotateFlip
                | LoadIRImage | LoadVisualImage | LoadData | LoadMarkers | LoadMetaData | LoadSegmentationImages,

        // Names used by callers in other parts.
        All = LoadAll,
        None = LoadNone,
        Alarms = LoadAlarms,
        Isotherms = LoadIsotherms,
        Measurements = LoadMeasurements,
        Palette = LoadPalette,
        TextAnnotations = LoadTextAnnotations,
        Annotations = LoadTextAnnotations,
        ObjectParameters = LoadObjectParameters,
        Scale = LoadScale,
        Unit = LoadTemperatureUnit,
    }

    /// <summary>Unit to use in a temperature calculation.</summary>
    public enum OutputUnit
    {
        /// <summary>
        /// Signal and ObjectSignal are raw-signal units, unlike the three temperature scales.
        /// </summary>
        Celsius = 0,
        Fahrenheit = 1,
        Kelvin = 2,
        Signal = 3,
        ObjectSignal = 4,
        SpecialUnit = 5,
        // Names used by callers in other parts.
        RadianceSignal = 6,
        SIGNAL = Signal,
    }

    /// <summary>Format of the individual pixels of an image.</summary>
    public enum PixelFormat
    {
        /// <summary>
        /// These numbers match ImagePixelFormat member for member. Keep them identical.
        /// </summary>
        FormatUndefined = 0,
        Format8u = 1,
        Format16u = 2,
        Format32bppArgb = 3,
        Format24bppRgb = 4,
        Format32f = 5,
        Format32s = 6,
        Format32f_C3 = 7,
        // Names used by callers in other parts.
        ARGB32 = Format32bppArgb,
        BGRA = Format32bppArgb,
        Bgra = Format32bppArgb,
        BGRA32 = Format32bppArgb,
        Convergence16 = Format16u,
        Gray16 = Format16u,
    }

    public enum SoundFormat
    {
        /// <summary>
        /// None is 0, the default.
        /// </summary>
        None,
        Mp3,
        Wav,
        // Names used by callers in other parts.
        Mpeg = Mp3,
        Pcm = Wav,
        MPEG = Mp3,
    }
}
namespace Valvobex.Cronos.Metadata
{
    using System;

    /// <summary>
    /// Invalid is 0. Every later value depends on declaration order, so new members go at the end.
    /// </summary>
    public enum ExternalSensorQuantity
    {
        /// <summary>Invalid quantity, setting</summary>
        Invalid = 0,
        /// <summary>Current, measured in amperes (A), A = C/s </summary>
        Current,
        /// <summary>Voltage, measured in voltage (V = W/A = m2· kg· s-3· A-1) </summary>
        Voltage,
        /// <summary>Resistance, measured in ohms (Ω = V/A = m2· kg· s-3· A-2) expressed in terms of ampere, V =
        /// Voltage: R[Ω] = |Voltage[V]| / Current[A]; otherwise, Voltage = Z[Ω] * Current[A]</summary>
        Resistance,
        /// <summary>Ractive impedance, measured in ohms (Ω = V/A = m2· kg· s-3· A-2) expressed in terms of ampere;
        /// see also Impedance</summary>
        Reactance,
        /// <summary>Impedance of a circuit element, measured in ohms (Ω = V/A = m2· kg· s-3· A-2) expressed in terms
        ///of ampere</summary>
        Impedance,
        /// <summary>Conductance, measured in siemens (S = Ω-1 = A/V = m-2· kg-1· s3· A2) expressed in terms of volt</summary>
        Conductance,
        /// <summary>Capacitance measured in farad (F = C/V = m^-2·kg^-1·s4·A4) expressed in terms of volt</summary>
        Capacitance,
        /// <summary>Inductance, measured in henrys (H = Wb/A = kg· m2· s-2· A-2) expressed in terms of ampere</summary>
        Inductance,
        ///<summary> Electric field (E-feld), measured in volts per meter (V/m = m· kg· s-3· A-1) expressed in terms
        ///of volt</summary>
        ElField,
        ///<summary> Magnetic field (H-feld), measured in amperes per meter (A/m = 1 m-1· A) expressed in terms of
        ///ampere</summary>
        MagField,
        ///<summary> Magnetic flux, measured in weber (Wb = T· m2 = m2· kg· s-2· A-1) expressed in terms of ampere</summary>
        MagFlux,
        ///<summary> Charge, measured in coulomb (C = s· A) expressed in terms of ampere</summary>
        Charge,
        ///<summary> Temperature, measured in K</summary>
        Temperature,
        ///<summary> Airspeed </summary>
        Airspeed,
        ///<summary> Time, measured in  s</summary>
        Time,
        ///<summary> Frequency, measured in s </summary>
        Frequency,

        /// <summary>Mass, measured in kg</summary>
        Mass,
        /// <summary>Force measured in N (N = Kg. m. s^-2)</summary>
        Force,
        /// <summary>Pressure, measured in Pa (Pa = N.m^-2 </summary>
        Pressure,
        /// <summary>Moment of momentum, measured in J·s (J·s = kg· m2· s-1 )</summary>
        Momentum,
        /// <summary>Torque, measured in N·m (N· m = kg· m2· s-2)</summary>
        Torque,
        /// <summary>Speed, calculated in m. s^-1</summary>
        Speed,
        /// <summary>Acceleration, measured in m. s^-2</summary>
        Acceleration,

        /// <summary>Energy measured in J (J = N. m)</summary>
        Energy,
        /// <summary>Power measured in W ( W = V. A = J. s^-2 ) </summary>
        Power,
        
        /// <summary>ASHRAE: 1 dp enthalpy (kj/kg)</summary>
        Enthalpy,

        /// <summary>ASHRAE: 2 dp RH</summary>
        RelHumidity,
        /// <summary>ASHRAE: 3 dp Absolute Humidity (gr/Kg) not gm/m3)</summary>
        AbsHumidity,

        /// <summary>Relative moisture, measured in %</summary>
        RelMoisture,

        ///<summary>Distance, measured in m</summary>
        Distance,
        ///<summary>Angle, measured in rad</summary>
        Angle,

        /// <summary>Radioactivity, measured in Bq</summary>
        Radioactivity,
        /// <summary>Radiant exposure, measured in C/kg</summary>
        RadExposure,
        /// <summary>Absorbed dose, measured in Gy</summary>
        RadAbsDose,
        /// <summary>Equivalent dose, measured in Sv</summary>
        RadEqDose,

        /// <summary>Mass concentration, measured in kg/kg</summary>
        MassMassFrac,
        /// <summary>Mass concentration, measured in kg/m3</summary>
        MassVolFrac,
        /// <summary>Volume concentration, measured in m3/m3</summary>
        VolVolFrac,

        ///<summary> Radiant Flux, measured in W</summary>
        RadFlux,
        ///<summary> Luminous Flux, measured in lm (lm = cd. sr)</summary>
        LumFlux,
        ///<summary> Luminous intensity, measured in cd</summary>
        LumIntensity,
        ///<summary> Illuminance, measured in lx  (lx = lm.m^-2)</summary>
        Illuminance,
        ///<summary> Power factor, dimensionless (0..1)</summary>
        PowerFactor,
        /// <summary>Quantities of the gas and pressure sensors that 046's external-sensor formatting names.</summary>
        SealingAreaPressure,
        BarometricPressure,
        HydrogenCyanidFlow,
        HydrogenCyanidVolumeRatio,
        HydrogenSulfideFlow,
        HydrogenSulfideVolumeRatio,
        SulfurDioxideFlow,
        SulfurHexafluorideFlow,
        AmmoniaFlow,
        Dimensionless,
        HydrogenCyanidPressure,
        HydrogenCyanidLineSpectrumPolar,
        HydrogenSulfideLineSpectrumPolar,
        SulfurDioxideLineSpectrumPolar,
        Pulse,
        // Names used by callers in other parts.
        AirSpeed = Airspeed,
        AngularQuantity = Angle,
        Humidity = AbsHumidity,
        RelativeHumidity = RelHumidity,
        Moisture = RelMoisture,
        MassFraction = MassMassFrac,
        MagneticField = MagField,
        MagneticFlux = MagFlux,
        RadiantFlux = RadFlux,
        LuminousFlux = LumFlux,
    } ;
    public enum ExternalSensorValueType
    {
        /// <summary>
        /// Values 5 and 6 are not used, and the numbers are explicit. Keep these gaps.
        /// </summary>
        Invalid = 0,
        Bool = 1,
        Int32 = 2,
        Double = 3,
        Ascii = 4,
        Unicode = 7,
        /// <summary>valueExtra can define a Mime type</summary>
        Transparent = 8,
        // Names used by callers in other parts.
        UInt32 = 9,
        String = 10,
        Blob = 11,
    } ;
    public enum ExternalSensorGeneralState
    {
        Invalid = 0,
        Live = 1,
        Grabbed = 2,
    } ;
    public enum ExternalSensorAuxiliary
    {
        Invalid = 0,
        Dc = 1,
        Ac = 2,
        Internal = 3,
        External = 4,
        /// <summary>
        /// These are obsolete but kept, so the values 5 and 6 stay taken.
        /// </summary>
        [Obsolete("2010-03: Please use ExternalSensorMeasurementInfo.PeakMin.")]
        Min = 5,
        [Obsolete("2010-03: Please use ExternalSensorMeasurementInfo.PeakMax.")]
        Max = 6,
        Dew = 7, // Dewpoint
        AirTemperature = 8,
        IRTemperature = 9, // RevA point sensor to measure IR temperature of the air
        KTemperature = 10, // RevA sensor using NiCr thermocouple wires
        Condensation = 11, // Condensation
        DryBulb = 12, // DryBulb temperature
        WetBulb = 13, // Wetbulb temperature
        WoodMoistureEquivalent = 14, // Calibration temperature for wood moisture equivalent calculations
        AcDc = 15,
        VariableFrequencyDrives = 16, // (i.e.,VFD) false is mapped to 5 and true is mapped to 6.
        TotalHarmonicMode = 17, // Also known as "WthdTj" in Clamp Raw Data spec. Named "Total harmonic mode" here to stay with Clamp spec.
        PowerFactor = 18, // Power factor
        // Names used by callers in other parts.
        DC = Dc,
        AC = Ac,
        AC_DC = AcDc,
        VFD = VariableFrequencyDrives,
        THD = TotalHarmonicMode,
        DEW = Dew,
        IR = IRTemperature,
        K = KTemperature,
        external = External,
        @internal = Internal,
    } ;
    public enum ExternalSensorMeasurementInfo
    {
        /// <summary>
        /// The values are explicit. Invalid is 0, the default.
        /// </summary>
        Invalid = 0,
        Min = 1,
        Max = 2,
        PeakMin = 3,
        PeakMax = 4,
        PeakToPeak = 5,
        Mean = 6,
        Rms = 7,
        Median = 8,
        Alarm = 9,
        Hold = 10,
        Error = 11,
        // Names used by callers in other parts.
        Minimum = Min,
        Maximum = Max,
        PMin = PeakMin,
        PMax = PeakMax,
        P2P = PeakToPeak,
        Average = Mean,
        ErrorCode = Error,
    } ;
}
namespace ImgProc
{
    using System;

    /// <summary>Kinds of thermal image files and streams.</summary>
    [Flags]
    public enum ThermalImageType : long
    {
        /// <summary>
        /// Each member is its own bit. Img combines 256, 512, 1024 and 2048 into 3840, and
        /// RadiometricVideo combines 4, 8 and 16 into 28.
        /// </summary>
        Unknown = 0,
        JpgFff = 1,
        JpgFffMeta = 2,
        Seq = 4,
        Csq = 8,
        Fff = 16,
        JpgFffVisual = 32,
        Ptw = 64,
        Yuy2 = 128,
        Thv1000 = 256,
        Thv900 = 512,
        Thv500 = 1024,
        Thv400 = 2048,
        Fcf = 4096,
        Jpg = 8192,
        MsxJpg = 16384,
        Ats = 32768,
        Fpf = 65536,
        Stream = 131072,
        Sfmov = 262144,
        JpgAppended = 524288,
        MultiPart = 1048576,
        Img = Thv1000 | Thv900 | Thv500 | Thv400,
        RadiometricVideo = Seq | Csq | Fff,
    }
}
namespace ImgProc.ValvobexFileFormat
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Pack = 1 removes padding, so the layout is 48 bytes: 4 + 4 + 4×2 + 4 + 4 + 3×4 + 3×4. Field
    /// order and types must not change.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct ADJUST_PAR_T
    {
        public int normOffset;
        public float normGain;
        public ushort ipixUnderflow;
        public ushort ipixOverflow;
        public ushort typeOfLcorr;
        public ushort typeOfLatchMode;
        public float L;
        public int Obas;
        public float ATSintegrationTime;
        public float ATSintegrationTimeOffset;
        public float ATSoffsetDL;
        public int lineCorrSpare1;
        public int lineCorrSpare2;
        public int lineCorrSpare3;
    };
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct CALIB_INFO_T
    {
        /// <summary>
        /// With Pack = 1 and Ansi char arrays, each char is one byte. The struct is 32 + 16 + 16 +
        /// 16 + 484 = 564 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] camera_name;    

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] camera_artn;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] camera_sn;
        
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] camera_progver; 
        
        /// <summary>
        /// 4 + 120 × 4 gives 484 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4+120*4)]
        public byte[] _calibInfo;
    };
    /// <summary>
    /// Pack = 1 gives 4 + 4 + 4×2 + 12 = 28 bytes with no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DISPLAY_PAR_T
    {
        public float yxPixRatio;
        public float zoomFactor;
        public short xpanVal;
        public short ypanVal;
        public short flipVal;
        public short pad;
        /// <summary>
        /// 3 × 4 gives 12 bytes. The array must have exactly this length when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3*4)]
        public byte[] reserved;
    };
}
