/*
 * Holds the settings objects of a radiometric plug-in: a delta measurement that reports the
 * difference between two measurement values, and alarm types that store settings and derive
 * temperatures from them. DeltaMeasurement recomputes its result each time Value is read, by
 * evaluating both operands and merging their states. The insulation and humidity alarms inherit
 * the enabled, name, beep, transient and level settings from AlarmBase. Each adds a static
 * formula: linear interpolation between two temperatures, or a Magnus-type exponential worked in
 * Celsius and returned in Kelvin.
 */
using System;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.IR;
using System.Runtime.InteropServices;
using Rectangle = System.Drawing.Rectangle;

public partial class DeltaMeasurement : IDeltaT
{
    IRadiometric radiometric;
    /// <summary>
    /// Each operand is described by three settings: the value member to read, the delta type and
    /// the measurement. The constructor sets both operands to Value, ObjectMeasurement and no
    /// measurement.
    /// </summary>
    ValueMember valueMember1;
    DeltaType deltaType1;
    IMeasurement measurement1;
    ValueMember valueMember2;
    DeltaType deltaType2;
    IMeasurement measurement2;
    /// <summary>
    /// Starts true and is set true again by Invalidate.
    /// </summary>
    bool needsUpdate;
    /// <summary>
    /// Update writes State and Value into this field on every call, and the Value getter returns
    /// it.
    /// </summary>
    IRValue result;

    public DeltaMeasurement(IRadiometric context) {
        this.radiometric = context;
        this.valueMember1 = ValueMember.Value;
        this.deltaType1 = DeltaType.ObjectMeasurement;
        this.measurement1 = null;
        this.valueMember2 = ValueMember.Value;
        this.deltaType2 = DeltaType.ObjectMeasurement;
        this.measurement2 = null;
        // Each instance gets a fresh Guid, which the Identifier setter can replace.
        this.identifier = Guid.NewGuid();
        this.needsUpdate = true;
        this.result = new IRValue();
   }

    public virtual IMeasurement Measurement1
    {
        get {
            IMeasurement value;
            value = this.measurement1;
            return value;
        }
    }

    public virtual IMeasurement Measurement2
    {
        get {
            IMeasurement value;
            value = this.measurement2;
            return value;
        }
    }

    public virtual IRValue Value
    {
        get {
            // Update runs before every read, so the returned result reflects both operands as they
            // are at the time of the read.
            Update();
            IRValue value;
            value = result;
            return value;
        }
    }
    Guid identifier;
    public virtual System.Guid Identifier
    {
        get {
            Guid value;
            value = identifier;
            return value;
        }
        set {
            identifier = value;
        }
    }
    string caption;
    public virtual string Caption
    {
        get {
            string value;
            value = caption;
            return value;
        }
        set {
            caption = value;
        }
    }
    public virtual IRadiometric Radiometric
    {
        set {
        }
    }
    public virtual IRadiometricData RadiometricData
    {
        set {
        }
        // Returns null because the type is an interface, and the setter above discards its
        // argument.
        get {
            IRadiometricData value;
            value = default(IRadiometricData);
            return value;
        }
    }
    public virtual void SetRotateFlip(Rectangle x, RotateFlipType? y, MirrorMode @as)
    {
    }
    /// <summary>
    /// The numeric State of each operand decides the outcome. Both at 2 or more: the difference is
    /// stored, with first's state kept when both are exactly 2. If either is above 2, the state
    /// becomes Uncertain. If either is below 2, the result is Invalid. For example, states 2 and 3
    /// with values 305.2 and 300.0 give 5.2 marked Uncertain.
    /// </summary>
    public virtual void Update()
    {
        IRValue first = null;
        IRValue second = null;
        // The two operands are evaluated one after the other, each with its own settings.
        first = EvaluateMeasurement(deltaType1, valueMember1, measurement1);
        second = EvaluateMeasurement(deltaType2, valueMember2, measurement2);
        if ((int)first.State >= 2 && (int)second.State >= 2)
        {
            result.State = first.State;
            // The order is first minus second, so swapping the operands flips the sign.
            result.Value = first.Value - second.Value;
            if ((int)first.State > 2 || (int)second.State > 2)
            {
                result.State = IRValueState.Uncertain;
            }
        }
        else
        {
            // Value is left as it is, so it still holds whatever the last valid computation
            // stored.
            result.State = IRValueState.Invalid;
        }
    }
    
    public virtual IRValue[] GetValues()
    {
        IRValue[] value;
        // Always returns null.
        value = default(IRValue[]);
        return value;
    }
    int version;
    internal int Version
    {
        get {
            int value = default(int);

            value = version;
            return value;
        }
        set {
            version = value;
        }
    }
    /// <summary>
    /// Walks the operands of nested delta measurements and throws if any of them names this
    /// instance directly. A null operand, or one that is not an IDeltaT, ends that branch, because
    /// the as-cast yields null.
    /// </summary>
    private void CheckRecursion(IMeasurement x)
    {
        IDeltaT delta = null;
        delta = x as IDeltaT;
        if (delta != null)
        {
            if (delta.Measurement1 == this || delta.Measurement2 == this)
            {
                throw new InvalidOperationException("recursive function not allowed");
            }
            // Recursion descends into both operands, so a self-reference at any depth of the chain
            // is found.
            CheckRecursion(delta.Measurement1);
            CheckRecursion(delta.Measurement2);
        }
    }
    private void Invalidate()
    {
        needsUpdate = true;
    }
}

/// <summary>
/// Holds the settings shared by all alarms; it has no behaviour of its own.
/// </summary>
public class AlarmBase : IAlarm
{
    bool enabled;
    string name;
    IAlarmBeep beep;
    int level;

    public AlarmBase()
    {
    }

    public virtual bool Enabled
    {
        get {
            bool value;
            value = enabled;
            return value;
        }
        set {
            enabled = value;
        }
    }

    public virtual string Name
    {
        get {
            string value;
            value = name;
            return value;
        }
        set {
            name = value;
        }
    }

    public virtual IAlarmBeep Beep
    {
        get {
            IAlarmBeep value;
            value = beep;
            return value;
        }
        set {
            beep = value;
        }
    }
    IAlarmTransient transient;
    public virtual IAlarmTransient Transient
    {
        get {
            IAlarmTransient value;
            value = transient;
            return value;
        }
        set {
            transient = value;
        }
    }
    public virtual int Level
    {
        get {
            int value;
            value = level;
            return value;
        }
        set {
            level = value;
        }
    }
}

public class InsulationAlarm : AlarmBase, IInsulationAlarm
{
    double temperature;
    /// <summary>
    /// Stored as a fraction such as 0.7; InsulationLimit rounds it to a whole percent.
    /// </summary>
    double humidityFraction;
    double ambientTemperature;
    int mode;
    IIsotherm isotherm;
    IArea area;
    double threshold;

    public InsulationAlarm()
    {
        temperature = 0;
        humidityFraction = 0;
        ambientTemperature = 0;
        mode = 0;
        isotherm = null;
        area = null;
        threshold = 0;
    }

    public virtual double Temperature
    {
        get {
            double value;
            value = temperature;
            return value;
        }
        set {
            temperature = value;
        }
    }
    public virtual int Mode
    {
        get {
            int value;
            value = mode;
            return value;
        }
        set {
            mode = value;
        }
    }
    public virtual IIsotherm Isotherm
    {
        get {
            IIsotherm value;
            value = isotherm;
            return value;
        }
        set {
            isotherm = value;
        }
    }
    public virtual IArea Area
    {
        get {
            IArea value;
            value = area;
            return value;
        }
        set {
            area = value;
        }
    }
    /// <summary>
    /// Moves from inside towards outside by the share (100 - percent) of their difference. Percent
    /// 100 gives inside and 0 gives outside. For example, 70, 20 and 0: the difference is 20,
    /// 30/100*20 is 6, and the limit is 14. The 100d keeps the division in floating point. Percents
    /// outside 0..100 extrapolate past the ends.
    /// </summary>
    public static double ComputeLimit(int percent, double inside, double outside)
    {
        double result, limit;
        double difference = inside - outside;
        limit = inside - (100 - percent) / 100d * difference;
        result = limit;
        return result;
    }
    public virtual double InsulationLimit()
    {
        // Adding 0.5 before the int cast rounds to the nearest percent for non-negative fractions,
        // e.g. 0.705 gives 70.5+0.5 = 71.
        double value = ComputeLimit((int)(humidityFraction * 100d + 0.5), temperature, ambientTemperature);
        return value;
    }
}

public class HumidityAlarm : AlarmBase, IHumidityAlarm
{
    double humidity;
    double temperature;
    double referenceValue;
    AlarmCondition condition;
    IIsotherm isotherm;
    IArea area;
    double limit;
    /// <summary>
    /// Assigned 273.15 by the static constructor, which runs before any static member of the class
    /// is used.
    /// </summary>
    private static double KelvinOffset;

    public HumidityAlarm()
    {
        humidity = 0;
        temperature = 0;
        referenceValue = 0;
        condition = AlarmCondition.Disabled;
        isotherm = null;
        area = null;
        limit = 0;
    }

    public virtual AlarmCondition Condition {
        set {
            condition = value;
        }
    }  
    public virtual double Temperature
    {
        get {
            double value;
            value = temperature;
            return value;
        }
        set {
            temperature = value;
        }
    }
    public virtual IIsotherm Isotherm
    {
        get {
            IIsotherm value;
            value = isotherm;
            return value;
        }
        set {
            isotherm = value;
        }
    }
    public virtual IArea Area
    {
        get {
            IArea value;
            value = area;
            return value;
        }
        set {
            area = value;
        }
    }
    /// <summary>
    /// The percent is rounded and clamped to 0..100. The exponential term is scaled by reference
    /// and divided by percent, and the log of that ratio is turned back into a temperature. Example
    /// with 0.5, 293.15 K and reference 1: the exponent 17.27*20/257.3 ≈ 1.342 gives a ratio ≈ 7.66
    /// and a log ≈ 2.036. 237.3/(17.27/2.036 - 1) ≈ 31.7 °C, so the result is ≈ 304.9 K.
    /// </summary>
    public static double ComputeDewPoint(double humidityFraction, double airTemperature, double reference)
    {
        int percent;
        double celsius, result, dewPointKelvin, dewPointCelsius, gamma, ratio, vaporPressure, factor;
        double e = 2.718281828459045;
        percent = (int)(humidityFraction * 100 + 0.5d);
        if (percent > 100)
        {
            percent = 100;
        }
        else if (percent < 0)
        {
            percent = 0;
        }
        factor = reference;
        celsius = ToCelsius(airTemperature);
        vaporPressure = factor * 0.611 * Math.Pow(e, 17.27 * celsius / (celsius + 237.3));
        // With percent 0 the double division gives an infinite ratio, so for a positive reference
        // the result is 237.3/(0 - 1) = -237.3 °C, which is 35.85 K.
        ratio = vaporPressure * 100 / (percent * 0.611);
        gamma = Math.Log(ratio);
        dewPointCelsius = 237.3 / (17.27 / gamma - 1);
        dewPointKelvin = ToKelvin(dewPointCelsius);
        result = dewPointKelvin;
        return result;
    }
    public virtual double CalculateRelativeHumidityAlarmTemperature()
    {
        // The temperature field is read as Kelvin, because ComputeDewPoint converts it with
        // ToCelsius.
        double value = ComputeDewPoint(humidity, temperature, referenceValue);
        return value;
    }

    private static double ToCelsius(double x)
    {
        double y = x - KelvinOffset;
        return y;
    }
    private static double ToKelvin(double x)
    {
        double y = x + KelvinOffset;
        return y;
    }
    static HumidityAlarm()
    {
        KelvinOffset = 273.15;
    }
}

/// <summary>
/// Starts disabled, with no isotherm or measurement, the maximum-value result type and a zero
/// threshold.
/// </summary>
public class MeasurementFunctionAlarm : AlarmBase, IMeasurementFunctionAlarm
{
    AlarmCondition condition;
    IIsotherm isotherm;
    IMeasurement measurement;
    MeasurementShapeResultType resultType;
    double threshold;

    public MeasurementFunctionAlarm()
    {
        condition = AlarmCondition.Disabled;
        isotherm = null;
        measurement = null;
        resultType = MeasurementShapeResultType.MaximumValue;
        threshold = 0;
    }

    public virtual AlarmCondition Condition {
        set {
            condition = value;
        }
    } 
    public virtual IIsotherm Isotherm
    {
        get {
            IIsotherm value;
            value = isotherm;
            return value;
        }
        set {
            isotherm = value;
        }
    }
    public virtual IMeasurement Measurement
    {
        get {
            IMeasurement value;
            value = measurement;
            return value;
        }
        set {
            measurement = value;
        }
    }
    public virtual MeasurementShapeResultType ResultType
    {
        set {
            resultType = value;
        }
    }
    public virtual double Threshold
    {
        get {
            double value;
            value = threshold;
            return value;
        }
        set {
            threshold = value;
        }
    }
}

public class AlarmTransient : IAlarmTransient
{
    long duration;

    /// <summary>
    /// x is the duration, widened from int to long; y is the level.
    /// </summary>
    public AlarmTransient(int x, double y)
    {
        duration = x;
        level = y;
    }

    public virtual long Duration
    {
        set {
            duration = value;
        }
        get {
            long value;
            value = duration;
            return value;
        }
    }

    double level;
    public virtual double Level
    {
        get {
            double value;
            value = level;
            return value;
        }
        set {
            level = value;
        }
    }
}

public class AlarmBeep : IAlarmBeep
{
    bool repeat;
    bool enabled;

    /// <summary>
    /// x sets enabled and y sets repeat, the reverse of the field order. The U1 attributes describe
    /// each bool as a single byte when it is marshalled across interop.
    /// </summary>
    public AlarmBeep([MarshalAs(UnmanagedType.U1)] bool x, [MarshalAs(UnmanagedType.U1)] bool y)
    {
        repeat = y;
        enabled = x;
    }

    public virtual bool Enabled
    {
        get {
            bool value;
            value = enabled;
            return value;
        }
        set {
            enabled = value;
        }
    }
}
