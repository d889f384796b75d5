/*
 * Manages growable native arrays laid out by hand in raw memory: an int vector, a 16-byte slot
 * list and a byte buffer. Each holds an allocator slot at offset 8 and three 32-bit addresses at
 * offsets 12, 16 and 20: start, end of used elements and end of capacity. Reserve methods allocate
 * and set those addresses, clear methods destroy the used range, free the block and zero all
 * three, and count methods derive sizes from address differences. Cursors store a container link
 * plus a current address at offset 4, and their moves and comparisons are checked against the
 * container's start and used end, with ReportInvalidParameter called on a violation. Copy helpers
 * move element runs with SafeMoveMemory, matrix helpers map two coordinates onto the int vector,
 * and a character replacer and state-code readers complete the set.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Destroys the blocks in [A_1, A_2) through DestroyRange, passing the allocator embedded at
	/// offset 8 of the header.
	/// </summary>
	internal static unsafe void CopyRange(ChunkHeader* A_0, Block* A_1, Block* A_2)
	{
		DestroyRange(A_1, A_2, (Allocator*)((byte*)A_0 + 8));
	}

	/// <summary>
	/// Frees the block; the allocator and count arguments are not used.
	/// </summary>
	internal static unsafe void ReleaseBlock(Allocator* A_0, Block* A_1, uint A_2)
	{
		FreeMemory(A_1);
	}

	internal static unsafe Block* AllocateBlock(Allocator* A_0, uint A_1)
	{
		Block* result = AllocateMemory(A_1, (Block*)null);
		return result;
	}

	/// <summary>
	/// Math.Max against 1 keeps the limit at least one; since the constant is larger, the result is
	/// the constant itself.
	/// </summary>
	internal static unsafe uint MaxBlockCount(Allocator* A_0)
	{
		return Math.Max(41297762u, 1u);
	}

	internal static unsafe AllocatorRef* GetSelf(AllocatorRef* A_0, Allocator* A_1)
	{
		return A_0;
	}

	/// <summary>
	/// Returns a default tag; both pointer arguments are ignored.
	/// </summary>
	internal static unsafe RangeTag CreateDefault(Block** A_0, Block** A_1)
	{
		RangeTag result = default(RangeTag);
		return result;
	}

	/// <summary>
	/// Walks from A_0 to A_1 in 104-byte steps and destroys each block. The loop ends only on exact
	/// equality, so A_1 must lie a whole number of steps past A_0.
	/// </summary>
	internal static unsafe void DestroyRange(Block* A_0, Block* A_1, Allocator* A_2, RangeTag A_3)
	{
		while (A_0 != A_1)
		{
			DestroyItem(A_2, A_0);
			A_0 = (Block*)((byte*)A_0 + 104);
		}
	}

	internal static unsafe void DestroyItem(Allocator* A_0, Block* A_1)
	{
		Destroy(A_1);
	}

	internal static unsafe void Destroy(Block* A_0)
	{
		ReleaseMemory(A_0, 0u);
	}

	/// <summary>
	/// Runs DisposeBlock first, then frees the memory itself only when bit 0 of A_1 is set. Destroy
	/// passes 0, so on that path the block is disposed in place and its memory kept. Returns the
	/// same pointer either way.
	/// </summary>
	internal static unsafe void* ReleaseMemory(Block* A_0, uint A_1)
	{
		DisposeBlock(A_0);
		if ((A_1 & 1) != 0)
		{
			FreeMemory(A_0);
		}
		return A_0;
	}

	internal static unsafe void DisposeHandle(Handle2* A_0)
	{
		DisposeHandleCore((HandleCore*)A_0);
	}

	internal static unsafe void ClearStorage(ByteBuffer* A_0)
	{
		// A zero start means nothing is allocated. The three addresses are zeroed after the branch
		// in every case, so a second call finds a zero start and skips the release.
		if (*(int*)((byte*)A_0 + 12) != 0)
		{
			// Destroys only the used bytes [start, used end), then releases the whole block sized
			// by capacity end minus start. Example: start 0x2000, used end 0x2005 and capacity end
			// 0x2010 destroy 5 bytes and release 16.
			DestroyByteRange(A_0, (byte*)(*(int*)((byte*)A_0 + 12)), (byte*)(*(int*)((byte*)A_0 + 16)));
			ReleaseBytes((ByteSlot*)((byte*)A_0 + 8), (byte*)(*(int*)((byte*)A_0 + 12)), (uint)(*(int*)((byte*)A_0 + 20) - *(int*)((byte*)A_0 + 12)));
		}
		*(int*)((byte*)A_0 + 12) = 0;
		*(int*)((byte*)A_0 + 16) = 0;
		*(int*)((byte*)A_0 + 20) = 0;
	}

	internal static unsafe void DestroyByteRange(ByteBuffer* A_0, byte* A_1, byte* A_2)
	{
		DestroyBytes(A_1, A_2, (ByteSlot*)((byte*)A_0 + 8));
	}

	internal static unsafe void ReleaseBytes(ByteSlot* A_0, byte* A_1, uint A_2)
	{
		FreeMemory(A_1);
	}

	internal static unsafe BufferOptions MakeBytePairDefault(byte** A_0, byte** A_1)
	{
		BufferOptions result = default(BufferOptions);
		return result;
	}

	internal static unsafe void NoOpByteMove(byte* A_0, byte* A_1, ByteSlot* A_2, BufferOptions A_3)
	{
	}

	/// <summary>
	/// Reads the 32-bit code at offset 12 of the error record; HasStateCode compares the same
	/// field.
	/// </summary>
	internal static unsafe StateCode ReadStateCode(NativeError* A_0)
	{
		return (StateCode)(*(int*)((byte*)A_0 + 12));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe Convertible* Promote(Convertible* A_0, Convertible* A_1)
	{
		return A_0;
	}

	/// <summary>
	/// Initializes the two BoundsRect values at offsets 80 and 88 and returns the same target.
	/// </summary>
	internal static unsafe ResetTarget* ResetPair(ResetTarget* A_0)
	{
		InitBoundsRect((BoundsRect*)((byte*)A_0 + 80));
		InitBoundsRect((BoundsRect*)((byte*)A_0 + 88));
		return A_0;
	}

	/// <summary>
	/// Maps Byte to 1, Word to 2, Vector3 to 12 and Vector4 to 16. None and any value outside the
	/// enum give 0. Because Vector4 is the first member, a zero-initialized ValueKind yields 16,
	/// not 0.
	/// </summary>
	internal static SizeValue MapKindToSize(ValueKind A_0)
	{
		ValueKind A_1 = A_0;
		if (A_1 == ValueKind.None)
		{
			return 0;
		}
		else if (A_1 == ValueKind.Byte)
		{
			return (SizeValue)1;
		}
		else
		{
			if (A_1 == ValueKind.Word)
			{
				return (SizeValue)2;
			}
			else if (A_1 == ValueKind.Vector3)
			{
				return (SizeValue)12;
			}
			else
			{
				if (A_1 == ValueKind.Vector4)
				{
					return (SizeValue)16;
				}
				else
				{
					return 0;
				}
			}
		}
	}

	/// <summary>
	/// Replaces each occurrence of A_1 with A_2 among the first GetCapacity characters and returns
	/// how many were replaced. Equal characters return 0 without touching the buffer. Example:
	/// "a.b.c" with '.' to '-' becomes "a-b-c" and returns 2.
	/// </summary>
	internal static unsafe int ReplaceChar(NativeStringHandle* A_0, [MarshalAs(UnmanagedType.U2)] char A_1, [MarshalAs(UnmanagedType.U2)] char A_2)
	{
		int num = default(int);
		char* ptr = default(char*);
		int num2 = default(int);
		bool flag = default(bool);
		int result = 0;
		if (A_1 != A_2)
		{
			flag = false;
			// Reads go through this pointer until the first match. PrepareWrite is called only
			// then, so a string with no match is neither made writable nor resized.
			ptr = GetDataPointer((CharBuffer*)A_0);
			num2 = GetCapacity((CharBuffer*)A_0);
			num = 0;
			while (num < num2)
			{
				if (*(ushort*)((byte*)ptr + num * 2) == A_1)
				{
					if (!flag)
					{
						flag = true;
						// From here on, ptr is the pointer PrepareWrite returned, and both the
						// remaining reads and all writes use it.
						ptr = PrepareWrite((CharBuffer*)A_0, num2);
					}
					*(char*)((byte*)ptr + num * 2) = A_2;
					result = result + 1;
				}
				// NextChar moves one char, so the byte difference shifted right by one is simply
				// num + 1.
				num = (int)(((byte*)NextChar((char*)((byte*)ptr + num * 2)) - (byte*)ptr) >> 1);
			}
			if (flag)
			{
				// Runs only when at least one character changed, passing the length read before
				// the scan.
				Resize((CharBuffer*)A_0, num2);
			}
		}
		int result2 = result;
		return result2;
	}

	internal static unsafe void ResizeTo(IntVector* A_0, uint A_1)
	{
		ResizeIntVector(A_0, A_1, 0);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsEmpty(IntVector* A_0)
	{
		bool result;
		// Empty means the used range (used end minus start) has zero length; capacity is not
		// considered.
		if (GetIntCount(A_0) == 0)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	internal unsafe static uint GetCount(SlotList* A_0)
	{
		// Used slot count is (used end − start) / 16. Example: 0x1000 to 0x1040 gives 4.
		return (uint)(*(int*)((byte*)A_0 + 16) - *(int*)((byte*)A_0 + 12) >> 4);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsEmptyStorage(ByteBuffer* A_0)
	{
		bool result;
		if (GetByteCount(A_0) == 0)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	internal static unsafe void DisposeWideSlot(WideHandle* A_0)
	{
		DisposeWideRef((WideRef*)A_0);
	}

	internal static unsafe void DisposeNarrowSlot(NarrowHandle* A_0)
	{
		DisposeNarrowRef((NarrowRef*)A_0);
	}

	/// <summary>
	/// Disposes the list, then frees the list object itself only when bit 0 of A_1 is set, and
	/// returns A_0 unchanged. No memory is allocated here.
	/// </summary>
	internal static unsafe void* AllocateStorage(SlotList* A_0, uint A_1)
	{
		DisposeSlotList(A_0);
		if ((A_1 & 1) != 0)
		{
			FreeMemory(A_0);
		}
		return A_0;
	}

	/// <summary>
	/// Follows the same pattern for the int vector: it disposes it, frees it on bit 0 of A_1 and
	/// returns A_0.
	/// </summary>
	internal static unsafe void* AllocateBuffer(IntVector* A_0, uint A_1)
	{
		DisposeIntVector(A_0);
		if ((A_1 & 1) != 0)
		{
			FreeMemory(A_0);
		}
		return A_0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryReserve(IntVector* A_0, uint A_1)
	{
		// The three addresses are cleared first, so a zero request or a failed limit check leaves
		// an empty vector. A zero request returns false, and a request above GetMaxCapacity goes
		// to ThrowIntVectorTooLong. Otherwise start and used end point at the new block and
		// capacity end lies A_1 * 4 bytes past it. Example: 3 ints at 0x1000 give 0x1000, 0x1000
		// and 0x100C.
		bool result;
		*(int*)((byte*)A_0 + 12) = 0;
		*(int*)((byte*)A_0 + 16) = 0;
		*(int*)((byte*)A_0 + 20) = 0;
		if (A_1 == 0)
		{
			result = false;
		}
		else
		{
			if (GetMaxCapacity(A_0) < A_1)
			{
				ThrowIntVectorTooLong();
			}
			else
			{
				*(int*)((byte*)A_0 + 12) = (int)AllocateInts((NativeSlot*)((byte*)A_0 + 8), A_1);
				*(int*)((byte*)A_0 + 16) = *(int*)((byte*)A_0 + 12);
				*(int*)((byte*)A_0 + 20) = *(int*)((byte*)A_0 + 12) + (int)A_1 * 4;
			}
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Destroys the used ints, then releases the block with an element count of (capacity end −
	/// start) / 4, and zeroes all three addresses whether or not anything was allocated.
	/// </summary>
	internal static unsafe void ReleaseBuffer(IntVector* A_0)
	{
		if (*(int*)((byte*)A_0 + 12) != 0)
		{
			DestroyRangeInts(A_0, (int*)(*(int*)((byte*)A_0 + 12)), (int*)(*(int*)((byte*)A_0 + 16)));
			ReleaseInts((NativeSlot*)((byte*)A_0 + 8), (int*)(*(int*)((byte*)A_0 + 12)), (uint)(*(int*)((byte*)A_0 + 20) - *(int*)((byte*)A_0 + 12) >> 2));
		}
		*(int*)((byte*)A_0 + 12) = 0;
		*(int*)((byte*)A_0 + 16) = 0;
		*(int*)((byte*)A_0 + 20) = 0;
	}

	internal static unsafe NativeSlot* GetSelfInts(NativeSlot* A_0)
	{
		return A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe NativeSlot* Assign(NativeSlot* A_0, NativeSlot* A_1)
	{
		return A_0;
	}

	internal static unsafe SlotIterator* FillRange(SlotList* A_0, SlotIterator* A_1)
	{
		// The list itself is passed as the Bounds, so the cursor is checked against the list's own
		// start and used-end fields at offsets 12 and 16. The cursor starts at the list's start.
		PushRange(A_1, (SlotRef*)(*(int*)((byte*)A_0 + 12)), (Bounds*)A_0);
		SlotIterator* result = A_1;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryReserveSlots(SlotList* A_0, uint A_1)
	{
		// Behaves like TryReserve with 16-byte elements. Example: 2 slots at 0x1000 give a
		// capacity end of 0x1020. The limit comes from GetMaxSlots.
		bool result;
		*(int*)((byte*)A_0 + 12) = 0;
		*(int*)((byte*)A_0 + 16) = 0;
		*(int*)((byte*)A_0 + 20) = 0;
		if (A_1 == 0)
		{
			result = false;
		}
		else
		{
			if (GetMaxSlots(A_0) < A_1)
			{
				ThrowSlotListTooLong();
			}
			else
			{
				*(int*)((byte*)A_0 + 12) = (int)AllocateSlots((NativeCell*)((byte*)A_0 + 8), A_1);
				*(int*)((byte*)A_0 + 16) = *(int*)((byte*)A_0 + 12);
				*(int*)((byte*)A_0 + 20) = *(int*)((byte*)A_0 + 12) + (int)A_1 * 16;
			}
			result = true;
		}
		return result;
	}

	internal static unsafe NativeCell* GetSelfSlots(NativeCell* A_0)
	{
		return A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe NativeCell* Assign(NativeCell* A_0, NativeCell* A_1)
	{
		return A_0;
	}

	internal static unsafe ByteIterator* FillFromStart(ByteBuffer* A_0, ByteIterator* A_1)
	{
		// Positions the byte iterator at the buffer's start (offset 12); FillFromEnd below uses
		// the used end at offset 16.
		PushBytes(A_1, (byte*)(*(int*)((byte*)A_0 + 12)), (Bounds*)A_0);
		ByteIterator* result = A_1;
		return result;
	}

	internal static unsafe ByteIterator* FillFromEnd(ByteBuffer* A_0, ByteIterator* A_1)
	{
		PushBytes(A_1, (byte*)(*(int*)((byte*)A_0 + 16)), (Bounds*)A_0);
		ByteIterator* result = A_1;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryReserveBytes(ByteBuffer* A_0, uint A_1)
	{
		// Behaves like TryReserve with one byte per element, so capacity end is start + A_1.
		// GetMaxBytes allows up to uint.MaxValue.
		bool result;
		*(int*)((byte*)A_0 + 12) = 0;
		*(int*)((byte*)A_0 + 16) = 0;
		*(int*)((byte*)A_0 + 20) = 0;
		if (A_1 == 0)
		{
			result = false;
		}
		else
		{
			if (GetMaxBytes(A_0) < A_1)
			{
				ThrowByteBufferTooLong();
			}
			else
			{
				*(int*)((byte*)A_0 + 12) = (int)AllocateBytes((ByteSlot*)((byte*)A_0 + 8), A_1);
				*(int*)((byte*)A_0 + 16) = *(int*)((byte*)A_0 + 12);
				*(int*)((byte*)A_0 + 20) = *(int*)((byte*)A_0 + 12) + (int)A_1;
			}
			result = true;
		}
		return result;
	}

	internal static unsafe ByteSlot* GetSelfBytes(ByteSlot* A_0)
	{
		return A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe ByteSlot* AssignBytes(ByteSlot* A_0, ByteSlot* A_1)
	{
		return A_0;
	}

	internal static unsafe SlotRef* GetCurrent(SlotIterator* A_0)
	{
		return GetNextSlot((SlotCursor*)A_0);
	}

	internal unsafe static uint GetMaxCapacity(IntVector* A_0)
	{
		return GetMaxInts((NativeSlot*)((byte*)A_0 + 8));
	}

	internal unsafe static void DestroyRangeInts(IntVector* A_0, int* A_1, int* A_2)
	{
		DestroyInts(A_1, A_2, (NativeSlot*)((byte*)A_0 + 8));
	}

	/// <summary>
	/// Fills A_2 ints at A_1 from A_3 and returns the address just past them: A_1 + A_2 * 4.
	/// </summary>
	internal unsafe static int* MoveRangeInts(IntVector* A_0, int* A_1, uint A_2, int* A_3)
	{
		UninitializedFillInts(A_1, A_2, A_3, (NativeSlot*)((byte*)A_0 + 8));
		int* result = (int*)((byte*)A_1 + (int)(A_2 * 4u));
		return result;
	}

	internal static unsafe void ReleaseInts(NativeSlot* A_0, int* A_1, uint A_2)
	{
		FreeMemory(A_1);
	}

	internal static unsafe int* AllocateInts(NativeSlot* A_0, uint A_1)
	{
		int* result = AllocateMemory(A_1, (int*)null);
		return result;
	}

	internal static unsafe SlotIterator* FillAtEnd(SlotList* A_0, SlotIterator* A_1)
	{
		// Positions the iterator at the list's used end rather than its start.
		PushRange(A_1, (SlotRef*)(*(int*)((byte*)A_0 + 16)), (Bounds*)A_0);
		SlotIterator* result = A_1;
		return result;
	}

	internal unsafe static uint GetMaxSlots(SlotList* A_0)
	{
		return GetMaxSlotsLimit((NativeCell*)((byte*)A_0 + 8));
	}

	internal unsafe static void ClearSlots(SlotList* A_0)
	{
		if (*(int*)((byte*)A_0 + 12) != 0)
		{
			DestroyRangeSlots(A_0, (SlotRef*)(*(int*)((byte*)A_0 + 12)), (SlotRef*)(*(int*)((byte*)A_0 + 16)));
			ReleaseSlots((NativeCell*)((byte*)A_0 + 8), (SlotRef*)(*(int*)((byte*)A_0 + 12)), (uint)(*(int*)((byte*)A_0 + 20) - *(int*)((byte*)A_0 + 12) >> 4));
		}
		*(int*)((byte*)A_0 + 12) = 0;
		*(int*)((byte*)A_0 + 16) = 0;
		*(int*)((byte*)A_0 + 20) = 0;
	}

	internal static unsafe SlotRef* AllocateSlots(NativeCell* A_0, uint A_1)
	{
		SlotRef* result = AllocateMemory(A_1, (SlotRef*)null);
		return result;
	}

	internal unsafe static uint GetMaxBytes(ByteBuffer* A_0)
	{
		return GetMaxByteCount((ByteSlot*)((byte*)A_0 + 8));
	}

	internal static unsafe byte* AllocateBytes(ByteSlot* A_0, uint A_1)
	{
		byte* result = AllocateMemory(A_1, (byte*)null);
		return result;
	}

	internal static unsafe SlotIterator* PushRange(SlotIterator* A_0, SlotRef* A_1, Bounds* A_2)
	{
		SetCurrent((SlotCursor*)A_0, A_1, A_2);
		return A_0;
	}

	internal static unsafe SlotIterator* Advance(SlotIterator* A_0, int A_1)
	{
		AdvanceSlot((SlotCursor*)A_0, A_1);
		SlotIterator* result = A_0;
		return result;
	}

	internal static unsafe SlotRef* GetNextSlot(SlotCursor* A_0)
	{
		if (!HasPointer((NodeBase*)A_0))
		{
			ReportInvalidParameter();
		}
		// Rejects a cursor whose address is at or beyond the container's used end, since no
		// element lives there. The address is returned without moving the cursor.
		if ((uint)(*(int*)((byte*)A_0 + 4)) >= (uint)(*(int*)((byte*)GetContainer((NodeBase*)A_0) + 16)))
		{
			ReportInvalidParameter();
		}
		SlotRef* result = (SlotRef*)(*(int*)((byte*)A_0 + 4));
		return result;
	}

	internal static unsafe ByteIterator* PushBytes(ByteIterator* A_0, byte* A_1, Bounds* A_2)
	{
		SetBytePosition((ByteCursor*)A_0, A_1, A_2);
		return A_0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NotEquals(ByteCursor* A_0, ByteCursor* A_1)
	{
		int result;
		// This is the negation of EqualsBytePointer, so it inherits that method's checks on the
		// container link.
		if (!EqualsBytePointer(A_0, A_1))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		bool result2 = result != 0;
		return result2;
	}

	/// <summary>
	/// Returns capacity in elements, not the used count: (capacity end − start) / 4, or 0 when
	/// start is zero. Example: 0x1000 to 0x1010 gives 4.
	/// </summary>
	internal unsafe static uint GetItemCount(IntVector* A_0)
	{
		int result;
		if (*(int*)((byte*)A_0 + 12) == 0)
		{
			result = 0;
		}
		else
		{
			result = *(int*)((byte*)A_0 + 20) - *(int*)((byte*)A_0 + 12) >> 2;
		}
		return (uint)result;
	}

	internal static unsafe uint GetMaxInts(NativeSlot* A_0)
	{
		// Math.Max against 1 leaves the constant unchanged; TryReserve compares requests to this
		// value.
		return Math.Max(1073741823u, 1u);
	}

	internal static unsafe IntHandle* AdvanceBy(IntHandle* A_0, int A_1)
	{
		AdvanceIntPointer((IntPointer*)A_0, A_1);
		IntHandle* result = A_0;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NotEqualsInt(IntPointer* A_0, IntPointer* A_1)
	{
		int result;
		if (!EqualsIntPointer(A_0, A_1))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		bool result2 = result != 0;
		return result2;
	}

	/// <summary>
	/// Like GetItemCount, this returns capacity, with 16-byte elements: (capacity end − start) /
	/// 16, or 0 for an unallocated list.
	/// </summary>
	internal unsafe static uint GetSlotCount(SlotList* A_0)
	{
		int result;
		if (*(int*)((byte*)A_0 + 12) == 0)
		{
			result = 0;
		}
		else
		{
			result = *(int*)((byte*)A_0 + 20) - *(int*)((byte*)A_0 + 12) >> 4;
		}
		return (uint)result;
	}

	internal unsafe static void DestroyRangeSlots(SlotList* A_0, SlotRef* A_1, SlotRef* A_2)
	{
		DestroySlots(A_1, A_2, (NativeCell*)((byte*)A_0 + 8));
	}

	/// <summary>
	/// Fills A_2 slots at A_1 from A_3 and returns A_1 + A_2 * 16.
	/// </summary>
	internal unsafe static SlotRef* MoveRangeSlots(SlotList* A_0, SlotRef* A_1, uint A_2, SlotRef* A_3)
	{
		UninitializedFillSlots(A_1, A_2, A_3, (NativeCell*)((byte*)A_0 + 8));
		SlotRef* result = (SlotRef*)((byte*)A_1 + (int)(A_2 * 16u));
		return result;
	}

	internal static unsafe void ReleaseSlots(NativeCell* A_0, SlotRef* A_1, uint A_2)
	{
		FreeMemory(A_1);
	}

	internal static unsafe uint GetMaxSlotsLimit(NativeCell* A_0)
	{
		return Math.Max(268435455u, 1u);
	}

	internal static unsafe uint GetMaxByteCount(ByteSlot* A_0)
	{
		return Math.Max(uint.MaxValue, 1u);
	}

	internal static unsafe SlotCursor* SetCurrent(SlotCursor* A_0, SlotRef* A_1, Bounds* A_2)
	{
		Normalize((Normalizer*)A_0);
		// Normalize clears the link first. The target must satisfy start ≤ A_1 ≤ used end, with
		// the end position itself allowed, and null bounds are rejected. After the checks, the
		// cursor links to the bounds and stores the address at offset 4.
		if (A_2 == null || (uint)(*(int*)((byte*)A_2 + 12)) > (ulong)A_1 || (ulong)A_1 > (uint)(*(int*)((byte*)A_2 + 16)))
		{
			ReportInvalidParameter();
		}
		SetPointerSlot((NodeBase*)A_0, A_2);
		*(int*)((byte*)A_0 + 4) = (int)A_1;
		return A_0;
	}

	internal static unsafe SlotCursor* AdvanceSlot(SlotCursor* A_0, int A_1)
	{
		if (!HasPointer((NodeBase*)A_0))
		{
			ReportInvalidParameter();
		}
		// The new address, current + A_1 * 16, must stay within [start, used end] of the linked
		// container, compared unsigned. Example: a cursor at start + 32 may move by −2 to start,
		// while −3 is reported.
		if ((uint)(*(int*)((byte*)A_0 + 4) + A_1 * 16) > (uint)(*(int*)((byte*)GetContainer((NodeBase*)A_0) + 16)) || (uint)(*(int*)((byte*)A_0 + 4) + A_1 * 16) < (uint)(*(int*)((byte*)GetContainer((NodeBase*)A_0) + 12)))
		{
			ReportInvalidParameter();
		}
		*(int*)((byte*)A_0 + 4) = *(int*)((byte*)A_0 + 4) + A_1 * 16;
		SlotCursor* result = A_0;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NotEqualsSlot(SlotCursor* A_0, SlotCursor* A_1)
	{
		int result;
		if (!EqualsSlotPointer(A_0, A_1))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		bool result2 = result != 0;
		return result2;
	}

	internal static unsafe ByteCursor* SetBytePosition(ByteCursor* A_0, byte* A_1, Bounds* A_2)
	{
		NormalizeByteRef((ByteNormalizer*)A_0);
		// Applies the same inclusive range check as SetCurrent, for a byte cursor.
		if (A_2 == null || (uint)(*(int*)((byte*)A_2 + 12)) > (ulong)A_1 || (ulong)A_1 > (uint)(*(int*)((byte*)A_2 + 16)))
		{
			ReportInvalidParameter();
		}
		SetPointerSlot((NodeBase*)A_0, A_2);
		*(int*)((byte*)A_0 + 4) = (int)A_1;
		return A_0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualsBytePointer(ByteCursor* A_0, ByteCursor* A_1)
	{
		// Only A_0 must be linked, and both cursors must share a container. Equality then compares
		// just the stored addresses at offset 4.
		if (!HasPointer((NodeBase*)A_0) || !SameSlot((NodeBase*)A_0, (NodeBase*)A_1))
		{
			ReportInvalidParameter();
		}
		int result;
		if (*(int*)((byte*)A_0 + 4) == *(int*)((byte*)A_1 + 4))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		bool result2 = result != 0;
		return result2;
	}

	internal static unsafe Normalizer* Normalize(Normalizer* A_0)
	{
		// Normalize reaches ClearPointerSlot through CheckValid, so its only effect here is
		// resetting the cursor's container link.
		CheckValid((ValidatorSlot*)A_0);
		return A_0;
	}

	internal static unsafe ByteNormalizer* NormalizeByteRef(ByteNormalizer* A_0)
	{
		CheckValidRef((ValidatorInt*)A_0);
		return A_0;
	}

	internal static unsafe ValidatorSlot* CheckValid(ValidatorSlot* A_0)
	{
		ClearPointerSlot((NodeBase*)A_0);
		return A_0;
	}

	internal static unsafe ValidatorInt* CheckValidRef(ValidatorInt* A_0)
	{
		ClearPointerSlot((NodeBase*)A_0);
		return A_0;
	}

	internal static unsafe IntPointer* AdvanceIntPointer(IntPointer* A_0, int A_1)
	{
		if (!HasPointer((NodeBase*)A_0))
		{
			ReportInvalidParameter();
		}
		// Applies the same bounds rule as AdvanceSlot with 4-byte steps. Example: from start + 8,
		// a move of −2 reaches start and −3 is reported.
		if ((uint)(*(int*)((byte*)A_0 + 4) + A_1 * 4) > (uint)(*(int*)((byte*)GetContainer((NodeBase*)A_0) + 16)) || (uint)(*(int*)((byte*)A_0 + 4) + A_1 * 4) < (uint)(*(int*)((byte*)GetContainer((NodeBase*)A_0) + 12)))
		{
			ReportInvalidParameter();
		}
		*(int*)((byte*)A_0 + 4) = *(int*)((byte*)A_0 + 4) + A_1 * 4;
		IntPointer* result = A_0;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualsIntPointer(IntPointer* A_0, IntPointer* A_1)
	{
		if (!HasPointer((NodeBase*)A_0) || !SameSlot((NodeBase*)A_0, (NodeBase*)A_1))
		{
			ReportInvalidParameter();
		}
		int result;
		if (*(int*)((byte*)A_0 + 4) == *(int*)((byte*)A_1 + 4))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		bool result2 = result != 0;
		return result2;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualsSlotPointer(SlotCursor* A_0, SlotCursor* A_1)
	{
		if (!HasPointer((NodeBase*)A_0) || !SameSlot((NodeBase*)A_0, (NodeBase*)A_1))
		{
			ReportInvalidParameter();
		}
		int result;
		if (*(int*)((byte*)A_0 + 4) == *(int*)((byte*)A_1 + 4))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		bool result2 = result != 0;
		return result2;
	}

	internal unsafe static int* MoveInts(IntVector* A_0, int* A_1, int* A_2, int* A_3)
	{
		// Delegates to CopyBackwardInts with the allocator slot at offset 8 and returns its
		// result.
		int* result = CopyBackwardInts(A_1, A_2, A_3, (NativeSlot*)((byte*)A_0 + 8));
		return result;
	}

	internal static unsafe AllocatorRef* GetSelfIntRef(AllocatorRef* A_0, NativeSlot* A_1)
	{
		return A_0;
	}

	internal unsafe static SlotRef* MoveSlots(SlotList* A_0, SlotRef* A_1, SlotRef* A_2, SlotRef* A_3)
	{
		SlotRef* result = CopyBackwardSlots(A_1, A_2, A_3, (NativeCell*)((byte*)A_0 + 8));
		return result;
	}

	internal static unsafe AllocatorRef* GetSelfSlotRef(AllocatorRef* A_0, NativeCell* A_1)
	{
		return A_0;
	}

	internal static unsafe AllocatorRef* GetSelfByteRef(AllocatorRef* A_0, ByteSlot* A_1)
	{
		return A_0;
	}

	internal static unsafe byte* GetBytePointer(byte** A_0)
	{
		AllocationTag obj = default(AllocationTag);
		// Reads the 32-bit value stored at A_0 as an address; the default tag carries no data.
		return GetBytePointerAt(A_0, obj);
	}

	internal static unsafe BufferPolicy* GetCopyHandle(BufferPolicy* A_0, byte** A_1, byte** A_2)
	{
		return A_0;
	}

	internal static unsafe byte* CopyBytesForward(byte* A_0, byte* A_1, byte* A_2, BufferPolicy A_3, BufferOptions A_4, CopyTag A_5)
	{
		// Computes the byte distance, moves that many bytes to A_2 when it is positive, and
		// returns A_2 + distance. Example: a 5-byte source returns A_2 + 5, and an empty or
		// reversed range moves nothing.
		int num = (int)(A_1 - A_0);
		byte* result;
		byte* ptr = A_2 + num;
		if (num > 0)
		{
			SafeMoveMemory(A_2, (uint)num, A_0, (uint)num);
		}
		result = ptr;
		return result;
	}

	internal static unsafe int* GetIntPointer(int** A_0)
	{
		AllocationTag obj = default(AllocationTag);
		return GetIntPointerAt(A_0, obj);
	}

	internal static unsafe BufferPolicy* GetCopyHandleInt(BufferPolicy* A_0, int** A_1, int** A_2)
	{
		return A_0;
	}

	internal static unsafe BufferOptions MakeIntPairDefault(int** A_0, int** A_1)
	{
		BufferOptions result = default(BufferOptions);
		return result;
	}

	internal static unsafe int* CopyIntsForward(int* A_0, int* A_1, int* A_2, BufferPolicy A_3, BufferOptions A_4, CopyTag A_5)
	{
		// The element count is the byte distance divided by 4. Example: three ints move 12 bytes,
		// and A_2 + 12 is returned.
		int num = (int)((byte*)A_1 - (byte*)A_0 >> 2);
		int* result;
		int* ptr = (int*)((byte*)A_2 + num * 4);
		if (num > 0)
		{
			SafeMoveMemory(A_2, (uint)(num * 4), A_0, (uint)(num * 4));
		}
		result = ptr;
		return result;
	}

	internal static unsafe void NoOpIntMove(int* A_0, int* A_1, NativeSlot* A_2, BufferOptions A_3)
	{
	}

	internal static unsafe EmptyResult DefaultBigValue(int** A_0)
	{
		EmptyResult result = default(EmptyResult);
		return result;
	}

	internal static unsafe void FillInts(int* A_0, uint A_1, int* A_2, NativeSlot* A_3, BufferOptions A_4, CopyTag A_5)
	{
		// Delegates to FillIntsN; the allocator, options and tag are not used.
		FillIntsN(A_0, A_1, A_2);
	}

	internal static unsafe SlotRef* GetSlotPointer(SlotRef** A_0)
	{
		AllocationTag obj = default(AllocationTag);
		return GetSlotPointerAt(A_0, obj);
	}

	internal static unsafe BufferPolicy* GetCopyHandleSlot(BufferPolicy* A_0, SlotRef** A_1, SlotRef** A_2)
	{
		return A_0;
	}

	internal static unsafe RangeTag MakeSlotPairDefault(SlotRef** A_0, SlotRef** A_1)
	{
		RangeTag result = default(RangeTag);
		return result;
	}

	internal static unsafe EmptyResult DefaultSlotValue(SlotRef** A_0)
	{
		EmptyResult result = default(EmptyResult);
		return result;
	}

	/// <summary>
	/// Walks [A_0, A_1) in 16-byte steps calling DestroySlot. DestroySlot only reaches
	/// NoOpSlotDestroy, which has an empty body, so memory is left unchanged.
	/// </summary>
	internal static unsafe void CopySlotsForward(SlotRef* A_0, SlotRef* A_1, NativeCell* A_2, RangeTag A_3)
	{
		while (A_0 != A_1)
		{
			DestroySlot(A_2, A_0);
			A_0 = (SlotRef*)((byte*)A_0 + 16);
		}
	}

	internal static unsafe void CopySlotRange(NativeCell* A_0, SlotRef* A_1, SlotRef* A_2)
	{
		ConstructSlot(A_1, A_2);
	}

	internal static unsafe void DestroySlot(NativeCell* A_0, SlotRef* A_1)
	{
		NoOpSlotDestroy(A_1);
	}

	internal unsafe static byte* GetBytePointerAt(byte** A_0, AllocationTag A_1)
	{
		// Reads the 32-bit value at A_0 as an address; the tag is not used.
		byte* result = (byte*)(*(int*)A_0);
		return result;
	}

	internal unsafe static int* GetIntPointerAt(int** A_0, AllocationTag A_1)
	{
		int* result = (int*)(*(int*)A_0);
		return result;
	}

	internal static unsafe int* CopyIntsAndSwap(int* A_0, int* A_1, int* A_2, NativeSlot* A_3, EmptyResult A_4, CopyTag A_5)
	{
		int* result = UninitializedCopyInts(A_0, A_1, A_2, A_3);
		return result;
	}

	internal static unsafe int* CopyIntsBackward(int* A_0, int* A_1, int* A_2, BufferPolicy A_3, BufferOptions A_4, CopyTag A_5)
	{
		// A_2 marks the end of the destination, and the block is placed just before it. Example:
		// three ints with A_2 = 0x2010 are written at 0x2004 and 0x2004 is returned.
		int num = (int)((byte*)A_1 - (byte*)A_0 >> 2);
		int* ptr = (int*)((byte*)A_2 - num * 4);
		if (num > 0)
		{
			SafeMoveMemory(ptr, (uint)(num * 4), A_0, (uint)(num * 4));
		}
		int* result = ptr;
		return result;
	}

	internal unsafe static SlotRef* GetSlotPointerAt(SlotRef** A_0, AllocationTag A_1)
	{
		SlotRef* result = (SlotRef*)(*(int*)A_0);
		return result;
	}

	internal unsafe static SlotRef* CopySlotsAndSwap(SlotRef* A_0, SlotRef* A_1, SlotRef* A_2, NativeCell* A_3, EmptyResult A_4, CopyTag A_5)
	{
		SlotRef* result = UninitializedCopySlots(A_0, A_1, A_2, A_3);
		return result;
	}

	internal unsafe static void NoOpSlotDestroy(SlotRef* A_0)
	{
	}

	internal static unsafe BufferPolicy* GetSelfHandle(BufferPolicy* A_0, int** A_1)
	{
		return A_0;
	}

	internal static unsafe int* CopyIntsUnsigned(int* A_0, int* A_1, int* A_2, NativeSlot* A_3, BufferOptions A_4, CopyTag A_5)
	{
		// Same as CopyIntsForward, but the count is held unsigned, so only a positive distance
		// triggers the move.
		uint num = (uint)(int)((byte*)A_1 - (byte*)A_0 >> 2);
		int* ptr = (int*)((byte*)A_2 + (int)(num * 4u));
		if (num > 0u)
		{
			SafeMoveMemory(A_2, num * 4u, A_0, num * 4u);
		}
		int* result = ptr;
		return result;
	}

	/// <summary>
	/// Writes the single value *A_2 into A_1 consecutive ints, since A_2 is never advanced. A count
	/// of 0 writes nothing. Example: count 3 with *A_2 = 7 gives 7, 7, 7.
	/// </summary>
	internal static unsafe void FillIntsRange(int* A_0, uint A_1, int* A_2, CopyTag A_3)
	{
		while (A_1 != 0)
		{
			A_1--;
			*A_0 = *A_2;
			A_0++;
		}
	}

	internal static unsafe char* NextChar(char* A_0)
	{
		return A_0 + 1;
	}

	internal static unsafe void FillMatrix(GeometryData* A_0, GeometryData* A_1, IntVector* A_2, int A_3)
	{
		int* ptr = default(int*);
		for (int i = 0; i < GetWidth(A_1); i++)
		{
			// For each column i of A_1, the base index is (i + A_1 field at offset 4) times the
			// height of A_0. Rows then add j plus the A_1 field at offset 0.
			int num = (i + *(int*)((byte*)A_1 + 4)) * GetHeight(A_0);
			for (int j = 0; j < GetHeight(A_1); j++)
			{
				// Example: with A_0 height 10 and a 2 × 2 A_1 whose fields at offsets 0 and 4 are
				// 2 and 3, indexes 32, 33, 42 and 43 are written. GetElementRef reports any index
				// beyond the used count.
				ptr = GetElementRef(A_2, (uint)(num + j + *(int*)A_1));
				*ptr = A_3;
			}
		}
	}

	internal static unsafe BoundsRect* GetDataPointer(GeometryData* A_0)
	{
		// Returns the second coordinate pair at offset 8; GetBasePointer returns the first pair at
		// offset 0.
		return (BoundsRect*)((byte*)A_0 + 8);
	}

	internal static unsafe BoundsRect* GetBasePointer(GeometryData* A_0)
	{
		return (BoundsRect*)A_0;
	}

	internal unsafe static uint GetIntCount(IntVector* A_0)
	{
		return (uint)(*(int*)((byte*)A_0 + 16) - *(int*)((byte*)A_0 + 12) >> 2);
	}

	internal static unsafe int* GetElementRef(IntVector* A_0, uint A_1)
	{
		if (A_1 >= GetIntCount(A_0))
		{
			ReportInvalidParameter();
		}
		// Reached after the check above; the address is start + A_1 * 4.
		int* result = (int*)(*(int*)((byte*)A_0 + 12) + (int)(A_1 * 4u));
		return result;
	}

	internal static unsafe void SetElement(GeometryData* A_0, BoundsRect* A_1, IntVector* A_2, int A_3)
	{
		int* ptr = default(int*);
		// The index is the point's field at offset 4 times the height of A_0, plus its field at
		// offset 0. Example: point (2, 3) with height 10 writes index 32.
		int num = *(int*)((byte*)A_1 + 4) * GetHeight(A_0);
		ptr = GetElementRef(A_2, (uint)(num + *(int*)A_1));
		*ptr = A_3;
	}

	internal static unsafe void CopyInts(int* A_0, int* A_1, int* A_2)
	{
		// Writes *A_2 into each int of [A_0, A_1). Only A_0 advances, so every slot receives the
		// same value.
		while (A_0 != A_1)
		{
			*A_0 = *A_2;
			A_0++;
		}
	}

	internal static unsafe int* GetHeadPointer(IntHandle* A_0)
	{
		// Reads the current address stored at offset 4 of the handle.
		int* result = (int*)(*(int*)((byte*)A_0 + 4));
		return result;
	}

	internal static unsafe int* GetHeadPointerAt(IntHandle* A_0, HeadTag A_1)
	{
		int* result = GetHeadPointer(A_0);
		return result;
	}

	internal unsafe static int* GetDefaultHead(IntHandle* A_0)
	{
		HeadTag obj = default(HeadTag);
		return GetHeadPointerAt(A_0, obj);
	}

	internal unsafe static IntHandle* FillHandle(IntVector* A_0, IntHandle* A_1)
	{
		// Positions the handle at the vector's used end (offset 16). FillHandleEnd below positions
		// it at the start (offset 12).
		SetHandle(A_1, (int*)(*(int*)((byte*)A_0 + 16)), (Bounds*)A_0);
		IntHandle* result = A_1;
		return result;
	}

	internal static unsafe IntPointer* SetIntPointer(IntPointer* A_0, int* A_1, Bounds* A_2)
	{
		NormalizeInt((IntValidator*)A_0);
		// Applies the same inclusive start ≤ A_1 ≤ used end check as SetCurrent, then links the
		// handle and stores the address.
		if (A_2 == null || (uint)(*(int*)((byte*)A_2 + 12)) > (ulong)A_1 || (ulong)A_1 > (uint)(*(int*)((byte*)A_2 + 16)))
		{
			ReportInvalidParameter();
		}
		SetPointerSlot((NodeBase*)A_0, A_2);
		*(int*)((byte*)A_0 + 4) = (int)A_1;
		return A_0;
	}

	internal static unsafe IntHandle* SetHandle(IntHandle* A_0, int* A_1, Bounds* A_2)
	{
		SetIntPointer((IntPointer*)A_0, A_1, A_2);
		return A_0;
	}

	internal unsafe static IntHandle* FillHandleEnd(IntVector* A_0, IntHandle* A_1)
	{
		SetHandle(A_1, (int*)(*(int*)((byte*)A_0 + 12)), (Bounds*)A_0);
		IntHandle* result = A_1;
		return result;
	}

	internal static unsafe int GetOffset(GeometryData* A_0, MatrixIndex A_1)
	{
		int result = ComputeOffset((MatrixIndexer*)A_0, A_1);
		return result;
	}

	internal static unsafe BoundsRect* InitPoint(BoundsRect* A_0, int A_1, int A_2)
	{
		*(int*)A_0 = A_1;
		*(int*)((byte*)A_0 + 4) = A_2;
		return A_0;
	}

	internal static unsafe Layout* InitPair(Layout* A_0, int A_1, int A_2)
	{
		*(int*)A_0 = A_1;
		*(int*)((byte*)A_0 + 4) = A_2;
		return A_0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasStateCode(NativeError* A_0, StateCode A_1)
	{
		int result;
		// Compares the 32-bit field at offset 12 with the given code.
		if (*(int*)((byte*)A_0 + 12) == (int)A_1)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		bool result2 = result != 0;
		return result2;
	}

	internal static unsafe int GetWidth(GeometryData* A_0)
	{
		// Width is the field at offset 12 minus the field at offset 4, and height is the field at
		// offset 8 minus the field at offset 0. Example: fields 2, 3, 6 and 8 give width 5 and
		// height 4.
		return *(int*)((byte*)A_0 + 12) - *(int*)((byte*)A_0 + 4);
	}

	internal static unsafe int GetHeight(GeometryData* A_0)
	{
		return *(int*)((byte*)A_0 + 8) - *(int*)A_0;
	}
}

/// <summary>
/// Member values follow declaration order, Vector4 = 0 through Vector3 = 4, so a default ValueKind
/// is Vector4.
/// </summary>
internal enum ValueKind
{
	Vector4,
	Word,
	Byte,
	None,
	Vector3
}
