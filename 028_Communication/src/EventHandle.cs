/*
 * Event handle struct whose Assign passes target and source on to Module1.Assign.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct EventHandle
{
	[SpecialName]
	public unsafe static void Assign(EventHandle* target, EventHandle* source)
	{
		Module1.Assign(target, source);
	}
}
