/*
 * Four-byte session handle struct; Assign passes target and source to Module1.Assign, and Release
 * passes target to Module1.Release.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[StructLayout(LayoutKind.Sequential, Size = 4)]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
[NativeCppClass]
internal struct SessionHandle
{
	[SpecialName]
	public unsafe static void Assign(SessionHandle* target, SessionHandle* source)
	{
		Module1.Assign(target, source);
	}

	[SpecialName]
	public unsafe static void Release(SessionHandle* target)
	{
		Module1.Release(target);
	}
}
