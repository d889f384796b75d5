/*
 * Holds scale settings as public fields, all zero until assigned.
 */
using System;

public class ScaleSettings
{
    public int Mode;
    public int Level;
    public int Offset;
    public int Span;
    public int Count;
    public int Flags;
    public double Scale;

    public ScaleSettings()
    {
    }
}
