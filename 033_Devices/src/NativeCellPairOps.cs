/*
 * Gives this native-layout struct a pointer-based Assign that hands destination and source to
 * Module1.Assign.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;

[MiscellaneousBits(64), NativeCppClass, DebugInfoInPDB]
internal struct NativeCellPairOps {
    [SpecialName]
    public static unsafe void Assign(NativeCellPairOps* destination, NativeCellPairOps* source) {
        Module1.Assign(destination, source);
    }
}
