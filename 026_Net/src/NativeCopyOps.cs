/// <summary>
/// Native struct whose Bind passes both pointers, unchanged and in order, to Module1.a.
/// </summary>
[System.Runtime.CompilerServices.NativeCppClass]
internal struct NativeCopyOps {
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Bind(NativeCopyOps* c, NativeCopyOps* d) {
        Module1.a(c, d);
    }
}
