/*
 * Fixed-size 464-byte native struct; its copy and destroy helpers only forward raw pointers to
 * Module1 routines.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 464)]
[UnsafeValueType]
[NativeCppClass]
internal struct CustomerInfo
{
    public static unsafe void CopyFrom(CustomerInfo* destination, CustomerInfo* source)
    {
        Module1.ov(destination, source);
    }

    public static unsafe void Destruct(CustomerInfo* info)
    {
        Module1.ow(info);
    }
}
