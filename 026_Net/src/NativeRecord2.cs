/*
 * Fixed 28-byte sequential value type with no managed logic of its own: CopyFrom forwards the
 * target and source pointers to Module1.c, and Release forwards the target pointer to Module1.b.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 28), Microsoft.VisualC.MiscellaneousBits(64), System.Runtime.CompilerServices.UnsafeValueType, Microsoft.VisualC.DebugInfoInPDB, System.Runtime.CompilerServices.NativeCppClass]
public struct NativeRecord2
{
	[System.Runtime.CompilerServices.SpecialName]
	public static unsafe void CopyFrom(NativeRecord2* target, NativeRecord2* source)
	{
		Module1.c(target, source);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public unsafe static void Release(NativeRecord2* target)
	{
		Module1.b(target);
	}
}
