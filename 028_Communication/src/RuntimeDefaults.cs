/// <summary>
/// Base class with a static Enabled flag, true by default, shared by every subclass.
/// </summary>
internal class RuntimeDefaults
{
    public static bool Enabled = true;
}
