/// <summary>
/// Native struct whose Exchange passes pointers c and d, in that order, to Module1.a.
/// </summary>
[System.Runtime.CompilerServices.NativeCppClass]
internal struct NativeSwapOps {
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Exchange(NativeSwapOps* c, NativeSwapOps* d) {
        Module1.a(c, d);
    }
}
