/// <summary>
/// Forwards two NativeValue pointers unchanged, in order, to NativeMethods.Assign.
/// </summary>
internal struct NativeValue
{
    static public unsafe void CopyFrom(NativeValue* att, NativeValue* param)
    {
        NativeMethods.Assign(att, param);
    }
}
