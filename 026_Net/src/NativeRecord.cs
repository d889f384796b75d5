/*
 * Native four-byte record with two static hooks: Combine passes two record pointers to Module1.b,
 * and Normalize passes one.
 */
using System.Runtime.InteropServices;

/// <summary>
/// Size=4 fixes the struct at four bytes, although it declares no fields.
/// </summary>
[StructLayoutAttribute(LayoutKind.Sequential, Size=4)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct NativeRecord {
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Combine(NativeRecord* c, NativeRecord* d) {
        Module1.b(c, d);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Normalize(NativeRecord* c) {
        Module1.b(c);
    }
}
