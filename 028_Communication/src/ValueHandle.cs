/*
 * Value handle struct whose Assign passes target and source on to Module1.Assign.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

[MiscellaneousBits(64)]
[NativeCppClass]
[DebugInfoInPDB]
internal struct ValueHandle
{
	[SpecialName]
	public unsafe static void Assign(ValueHandle* target, ValueHandle* source)
	{
		Module1.Assign(target, source);
	}
}
