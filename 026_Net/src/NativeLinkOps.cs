/// <summary>
/// Native struct whose Transfer passes pointers e and f, in that order, to Module1.a.
/// </summary>
[System.Runtime.CompilerServices.NativeCppClass]
internal struct NativeLinkOps {
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Transfer(NativeLinkOps* e, NativeLinkOps* f) {
        Module1.a(e, f);
    }
}
