/// <summary>
/// Name and value pair.
/// </summary>
public class NameValuePair
{
    /// <summary>
    /// Name
    /// </summary>
    private string _name;

    /// <summary>
    /// Value
    /// </summary>
    private string _value;

    /// <summary>
    /// Both strings are stored as given, null included. There are no setters, so the pair cannot
    /// change after construction.
    /// </summary>
    public NameValuePair(string name, string value)
    {
        _name = name;
        _value = value;
    }

    public string Name
    {
        get { return _name; }
    }

    public string Value
    {
        get { return _value; }
    }
}
