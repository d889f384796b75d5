/*
 * Buffer handle struct whose Assign passes target and source on to Module1.Assign.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

[MiscellaneousBits(64)]
[DebugInfoInPDB]
[NativeCppClass]
internal struct BufferHandle
{
	[SpecialName]
	public unsafe static void Assign(BufferHandle* target, BufferHandle* source)
	{
		Module1.Assign(target, source);
	}
}
