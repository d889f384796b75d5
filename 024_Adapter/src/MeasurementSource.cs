/// <summary>
/// Atmospheric parameters of ObjectParametersCollection; no source names its members.
/// </summary>
public class MeasurementSource
{
}
