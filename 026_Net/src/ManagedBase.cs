/// <summary>
/// Shared base for the unmanaged wrappers, carrying a static Enabled flag that starts true.
/// </summary>
internal class ManagedBase
{
    public ManagedBase()
    {
    }

    public static bool Enabled = true;
}
