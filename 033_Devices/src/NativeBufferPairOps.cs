/*
 * Exposes Assign on raw pointers to this native-layout struct, forwarding both pointers unchanged
 * to Module1.Assign.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;

[MiscellaneousBits(64), NativeCppClass, DebugInfoInPDB]
internal struct NativeBufferPairOps {
    [SpecialName]
    public static unsafe void Assign(NativeBufferPairOps* destination, NativeBufferPairOps* source) {
        Module1.Assign(destination, source);
    }
}
