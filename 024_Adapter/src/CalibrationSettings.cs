/// <summary>
/// Holds calibration values as public fields, all zero until a caller assigns them.
/// </summary>
public class CalibrationSettings
{
    public double Alpha;
    public double Beta;
    public double Gamma;
    public int Rank;
    public int Tier;
    public int Cell;
    public int Band;
    public double Weight;

    public CalibrationSettings()
    {
    }
}
