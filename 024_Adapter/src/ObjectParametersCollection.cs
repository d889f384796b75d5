/// <summary>
/// Gathers the parameter groups for one object into a single mutable container. It holds an
/// emissivity table name given to the constructor, a distance unit, and references to atmospheric,
/// environment, sensor and calibration settings plus an array of reflected items. Each property
/// returns or replaces its backing field directly, so callers share the same instances.
/// </summary>
public class ObjectParametersCollection
{
    private int _distanceUnit;
    private string _emissivityTable;
    private MeasurementSource _atmosphericParameters;
    private ScaleSettings _environmentParameters;
    private MeasurementSettings _sensorParameters;
    private CalibrationSettings _calibrationParameters;

    private Item[] _reflectedParameters;

    /// <summary>
    /// Only the emissivity table is set here; DistanceUnit starts at 0 and the other groups keep
    /// their defaults until assigned.
    /// </summary>
    public ObjectParametersCollection(string emsissivityTable)
    {
        _emissivityTable = emsissivityTable;
    }

    public int DistanceUnit
    {
        get { return _distanceUnit; }
        set { _distanceUnit = value; }
    }

    public string EmissivityTable
    {
        get { return _emissivityTable; }
        set { _emissivityTable = value; }
    }

    public MeasurementSource AtmosphericParameters
    {
        get { return _atmosphericParameters; }
        set { _atmosphericParameters = value; }
    }

    public ScaleSettings EnvironmentParameters
    {
        get { return _environmentParameters; }
        set { _environmentParameters = value; }
    }

    public MeasurementSettings SensorParameters
    {
        get { return _sensorParameters; }
        set { _sensorParameters = value; }
    }

    public CalibrationSettings CalibrationParameters
    {
        get { return _calibrationParameters; }
        set { _calibrationParameters = value; }
    }

    public Item[] ReflectedParameters
    {
        get { return _reflectedParameters; }
        set { _reflectedParameters = value; }
    }
}
