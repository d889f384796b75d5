/// <summary>
/// Value type whose copy step forwards both the target and source pointers unchanged to Module1.a.
/// </summary>
[Microsoft.VisualC.MiscellaneousBits(64), Microsoft.VisualC.DebugInfoInPDB, System.Runtime.CompilerServices.NativeCppClass]
internal struct NativeTag
{
	[System.Runtime.CompilerServices.SpecialName]
	public unsafe static void CopyFrom(NativeTag* target, NativeTag* source)
	{
		Module1.a(target, source);
	}
}
