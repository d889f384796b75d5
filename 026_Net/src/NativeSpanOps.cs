/// <summary>
/// Native struct whose Assign passes pointers c and d, in that order, to Module1.a.
/// </summary>
[System.Runtime.CompilerServices.NativeCppClass]
internal struct NativeSpanOps {
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Assign(NativeSpanOps* c, NativeSpanOps* d) {
        Module1.a(c, d);
    }
}
