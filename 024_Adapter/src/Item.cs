/// <summary>
/// Reflected parameter of ObjectParametersCollection; no source names its members.
/// </summary>
public class Item
{
}
