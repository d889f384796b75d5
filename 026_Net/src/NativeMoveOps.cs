/// <summary>
/// Native struct whose Merge passes pointers e and f, in that order, to Module1.a.
/// </summary>
[System.Runtime.CompilerServices.NativeCppClass]
internal struct NativeMoveOps {
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Merge(NativeMoveOps* e, NativeMoveOps* f) {
        Module1.a(e, f);
    }
}
