/// <summary>
/// Pairs a minimum and maximum temperature; Toggle maps On/Off to 1/0.
/// </summary>
public class TemperatureRange
{
	public TemperatureRange()
	{
	}
	public double min;
	public double max;
}

internal enum Toggle
{
	On = 1,
	Off = 0
}
