/*
 * Holds a named numeric parameter; only name, value and index are exposed through properties, and
 * the index and type fields start at zero.
 */
using System;

public class ParameterSet
{
    private string _name;
    private double _value;
    private string _text;
    private double _minimum;
    private double _maximum;
    private double _default;
    private string _unit;
    private string _format;
    private int _index = 0;
    private int _type = 0;

    public ParameterSet()
    {
    }

    public string Name
    {
        set { _name = value; }
        get { return _name; }
    }

    public double Value
    {
        set { _value = value; }
        get { return _value; }
    }

    public int Index
    {
        set { _index = value; }
        get { return _index; }
    }
}
