/*
 * Handle struct whose Assign passes target and source on to Module1.Assign.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

[MiscellaneousBits(64)]
[DebugInfoInPDB]
[NativeCppClass]
internal struct BitmapHandle
{
	[SpecialName]
	public unsafe static void Assign(BitmapHandle* target, BitmapHandle* source)
	{
		Module1.Assign(target, source);
	}
}
