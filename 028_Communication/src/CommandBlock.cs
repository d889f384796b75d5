/*
 * Four-byte struct with sequential layout; Assign passes target and source to
 * Module1.AssignCommand, and Release passes target to Module1.ReleaseCommand.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct CommandBlock
{
	[SpecialName]
	public unsafe static void Assign(CommandBlock* target, CommandBlock* source)
	{
		Module1.AssignCommand(target, source);
	}

	[SpecialName]
	public unsafe static void Release(CommandBlock* target)
	{
		Module1.ReleaseCommand(target);
	}
}
