/*
 * Holds measurement settings as public fields that start at zero and carry no validation.
 */
using System;

public class MeasurementSettings
{
    public int Channel;
    public int Index;
    public double Gain;
    public double Bias;
    public double Slope;
    public int Kind;
    public int Order;
    public double Threshold;

    public MeasurementSettings()
    {
    }
}
