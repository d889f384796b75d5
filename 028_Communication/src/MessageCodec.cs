/*
 * Builds, seals, checks and reads protocol messages held in raw byte buffers. Bytes 0-1 hold the
 * total size, 2 the address, 3 the id, 4-5 the sequence number, 6 the retry count and 7 the header
 * CRC. The last two bytes hold the data CRC, so a size runs from 10 to 546 and the payload is size
 * minus 10. A ushort cursor is stored just past the message at offset size; BuildMessage resets it
 * and AddClamped moves it. SealMessage must run once the size and content are final. Results are
 * integer codes that GetErrorText names.
 */
#define DEBUG
using System.Diagnostics;
using System.Runtime.InteropServices;

internal partial class MessageCodec
{
	public MessageCodec()
	{
	}

	/// <summary>
	/// Returns 0 only when the size is within 10..546 and both CRCs match what SealMessage writes.
	/// Otherwise it returns 3, which GetErrorText names errMessageCorrupt.
	/// </summary>
	public unsafe static int UnpackMessage(int dwIdentifier, byte* pBuffer)
	{
		int result;
		MessageHeader* ptr_msg_header = (MessageHeader*)pBuffer;
		ushort u16Size = *(ushort*)ptr_msg_header;
		MessageTrailer* ptr_msg_footer = (MessageTrailer*)(pBuffer + (int)u16Size - 2);
		if (u16Size < 10 || u16Size > 546)
		{
			// These Debug.Print calls are compiled in because DEBUG is defined at the top of the
			// file.
			Debug.Print("pxUnpackMessage({0}) FAILED(bad size)", new object[]
			{
			dwIdentifier
			});
			result = 3;
		}
		else
		{
			// Only the low byte of the CRC over the first 7 header bytes is stored, so only that
			// byte is compared.
			byte headerCRC = unchecked((byte)(MessageCodec.ComputeCrc16(7, pBuffer) & 255));
			ushort msgDataCRC = MessageCodec.ComputeCrc16((uint)(u16Size - 2), pBuffer);
			if (headerCRC != *((byte*)ptr_msg_header + 7))
			{
				Debug.Print("pxUnpackMessage({0}) FAILED(bad header crc)", new object[]
				{
				dwIdentifier
				});
				result = 3;
			}
			else if (msgDataCRC != *(ushort*)ptr_msg_footer)
			{
				Debug.Print("pxUnpackMessage({0}) FAILED(bad data crc)", new object[]
				{
				dwIdentifier
				});
				result = 3;
			}
			else
			{
				result = 0;
			}
		}
		return result;
	}

	/// <summary>
	/// Writes retry first, then the header CRC, then the data CRC. Each CRC covers the bytes before
	/// it, and the data CRC also covers the header CRC byte, so this order is required. Any later
	/// change to the header or payload needs a new seal.
	/// </summary>
	public unsafe static int SealMessage(int dwIdentifier, byte* pBuffer, byte retry)
	{
		MessageHeader* ptr_msg_header = (MessageHeader*)pBuffer;
		ushort u16Size = *(ushort*)ptr_msg_header;
		MessageTrailer* ptr_msg_footer = (MessageTrailer*)(pBuffer + (int)u16Size - 2);
		*((byte*)ptr_msg_header + 6) = retry;
		*((sbyte*)ptr_msg_header + 7) = unchecked((sbyte)(MessageCodec.ComputeCrc16(7, pBuffer) & 255));
		*(ushort*)ptr_msg_footer = MessageCodec.ComputeCrc16(unchecked((uint)(u16Size - 2)), pBuffer);
		return 0;
	}

	/// <summary>
	/// Copies header fields and the trailer CRC into each non-null out pointer without checking
	/// CRCs; returns 12 for a size above 546, else 0.
	/// </summary>
	public unsafe static int ReadMessageFields(byte* pBuffer, byte* u8addr, byte* u8id, ushort* u16seqNo, byte* u8retry, byte* u8Header, ushort* u16Crc)
	{
		int result;
		MessageHeader* ptr_msg_header = (MessageHeader*)pBuffer;
		if (*(ushort*)ptr_msg_header > 546)
		{
			result = 12;
		}
		else
		{
			MessageTrailer* ptr_msg_footer = (MessageTrailer*)(pBuffer + (int)(*(ushort*)ptr_msg_header) - 2);
			if (u8id != null)
			{
				*u8id = *((byte*)ptr_msg_header + 3);
			}
			if (u8addr != null)
			{
				*u8addr = *((byte*)ptr_msg_header + 2);
			}
			if (u8retry != null)
			{
				*u8retry = *((byte*)ptr_msg_header + 6);
			}
			if (u16seqNo != null)
			{
				*u16seqNo = *(ushort*)((byte*)ptr_msg_header + 4);
			}
			if (u8Header != null)
			{
				*u8Header = *((byte*)ptr_msg_header + 7);
			}
			if (u16Crc != null)
			{
				*u16Crc = *(ushort*)ptr_msg_footer;
			}
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Starts an empty 10-byte message with retry 0; neither CRC is written until SealMessage.
	/// </summary>
	public unsafe static int BuildMessage(byte* pBuffer, byte toAddr, byte u8id, ushort u16seqNo)
	{
		MessageHeader* ptr_msg_header = (MessageHeader*)pBuffer;
		*(short*)ptr_msg_header = 10;
		*((byte*)ptr_msg_header + 3) = u8id;
		*((byte*)ptr_msg_header + 2) = toAddr;
		*((sbyte*)ptr_msg_header + 6) = 0;
		*(ushort*)((byte*)ptr_msg_header + 4) = u16seqNo;
		// Must follow the size write, since AddClamped finds the cursor at offset size, here 10,
		// so the buffer needs at least 12 bytes.
		MessageCodec.AddClamped(pBuffer, 0, 0);
		return 0;
	}

	public unsafe static int WriteBoolean(byte* pBuffer, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		byte value = bVal ? checked((byte)1) : checked((byte)0);
		return MessageCodec.WriteByte(pBuffer, &value);
	}

	/// <summary>
	/// Each Write method passes its value's address and byte width (1, 2, 4 or 8) to
	/// pxGenericSerialize and returns that result.
	/// </summary>
	public unsafe static int WriteByte(byte* pBuffer, byte* val)
	{
		return MessageCodec.pxGenericSerialize(pBuffer, (void*)val, 1);
	}

	public unsafe static int WriteShort(byte* pBuffer, short* val)
	{
		return MessageCodec.pxGenericSerialize(pBuffer, (void*)val, 2);
	}

	public unsafe static int WriteUInt16(byte* pBuffer, ushort* val)
	{
		return MessageCodec.pxGenericSerialize(pBuffer, (void*)val, 2);
	}

	public unsafe static int WriteInt32(byte* pBuffer, int* val)
	{
		return MessageCodec.pxGenericSerialize(pBuffer, (void*)val, 4);
	}

	public unsafe static int WriteUInt32(byte* pBuffer, uint* val)
	{
		return MessageCodec.pxGenericSerialize(pBuffer, (void*)val, 4);
	}

	public unsafe static int WriteFloat(byte* pBuffer, float* val)
	{
		return MessageCodec.pxGenericSerialize(pBuffer, (void*)val, 4);
	}

	public unsafe static int WriteDouble(byte* pBuffer, double* val)
	{
		return MessageCodec.pxGenericSerialize(pBuffer, (void*)val, 8);
	}

	/// <summary>
	/// Byte-wise CRC-16 starting from 0. Each input byte is XORed with the high byte of the running
	/// value, and CrcStep gives that byte's remainder. Returns 0 for a zero size or a null pointer.
	/// Example: the single byte 1 gives data 1 and a result of 0 &lt;&lt; 8 XOR CrcStep(1) =
	/// 0x1021.
	/// </summary>
	public unsafe static ushort ComputeCrc16(uint u32Size, byte* pu8Data)
	{
		ushort crc = 0;
		if (u32Size != 0 && pu8Data != null)
		{
			byte* ptr = pu8Data;
			uint left = u32Size;
			for (; ; )
			{
				uint remaining = left;
				left -= 1;
				if (remaining == 0U)
				{
					break;
				}
				byte data = (byte)((crc >> 8) ^ (int)(*ptr));
				crc = unchecked((ushort)((int)((uint)(crc << 8)) ^ (int)MessageCodec.CrcStep(data)));
				ptr += 1;
			}
		}
		return crc;
	}

	/// <summary>
	/// Divides data &lt;&lt; 8 by the polynomial 0x1021 (4129), one bit at a time with the top bit
	/// first. Example: for data 1 the remainder stays 0 for seven bits, and on the eighth bit 15 is
	/// set, giving 0x1021. Bits above bit 15 never reach the test, and ComputeCrc16's ushort cast
	/// drops them.
	/// </summary>
	public static uint CrcStep(byte data)
	{
		uint shifted = (uint)data << 8;
		uint remainder = 0U;
		uint bit = 0U;
		while (bit < 8U)
		{
			if (((remainder ^ shifted) & 32768U) != 0U)
			{
				remainder = (remainder << 1 ^ 4129U);
			}
			else
			{
				remainder <<= 1;
			}
			shifted <<= 1;
			bit += 1U;
		}
		return remainder;
	}

	/// <summary>
	/// Moves the cursor from the payload start (seek 0), from its end at size minus 10 (seek 2), or
	/// from its current value (any other seek), then clamps it to 0..payload. Example: size 20
	/// gives a payload of 10, so cursor 8 with step 5 becomes 10. Returns 12 for a size above 546
	/// and leaves the cursor unchanged.
	/// </summary>
	public unsafe static int AddClamped(byte* pBuffer, int seek, short step)
	{
		MessageHeader* ptr_msg_header = (MessageHeader*)pBuffer;
		int result;
		if (*(ushort*)ptr_msg_header > 546)
		{
			result = 12;
		}
		else
		{
			ushort cursor;
			switch (seek)
			{
			case 0:
				cursor = 0;
				break;
			case 2:
				cursor = unchecked((ushort)(*(ushort*)ptr_msg_header - 10));
				break;
			default:
				cursor = *(ushort*)(pBuffer + *(ushort*)ptr_msg_header);
				break;
			}
			if (unchecked((short)cursor) + step < 0)
			{
				cursor = 0;
			}
			else if (cursor + step > unchecked((short)(*(ushort*)ptr_msg_header - 10)))
			{
				cursor = unchecked((ushort)(*(ushort*)ptr_msg_header - 10));
			}
			else
			{
				cursor = unchecked((ushort)((int)cursor + (int)step));
			}
			*(ushort*)(pBuffer + *(ushort*)ptr_msg_header) = cursor;
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Stores the cursor in len and returns 12 if it passes the payload end or the size exceeds
	/// 546. In the first of these cases len still receives the out-of-range value.
	/// </summary>
	public unsafe static int ReadAndValidateOffset(byte* pBuffer, ushort* len)
	{
		int result;
		MessageHeader* ptr_msg_header = (MessageHeader*)pBuffer;
		if (*(ushort*)ptr_msg_header > 546)
		{
			result = 12;
		}
		else
		{
			*len = *(ushort*)(pBuffer + *(ushort*)ptr_msg_header);
			if (*len > unchecked((uint)(*(ushort*)ptr_msg_header - 10)))
			{
				result = 12;
			}
			else
			{
				result = 0;
			}
		}
		return result;
	}

	/// <summary>
	/// For example, size 20 yields a payload length of 10.
	/// </summary>
	public unsafe static int GetPayloadSize(byte* pBuffer, ushort* len)
	{
		int result;
		MessageHeader* ptr_msg_header = (MessageHeader*)pBuffer;
		if (*(ushort*)ptr_msg_header > 546)
		{
			result = 12;
		}
		else
		{
			*(short*)len = (short)(*(ushort*)ptr_msg_header - 10);
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Copies u32Size bytes from source into destination, framed by 192 at both ends. Each 192 becomes 219
	/// 220 and each 219 becomes 219 221. For example, {1,192} becomes 192 1 219 220 192, which is 5
	/// bytes. Returns the written length, or 0 if max is too small at any point; on 0 the output is
	/// partial.
	/// </summary>
	public unsafe static uint EscapeBytes(byte* source, uint u32Size, byte* destination, uint max)
	{
		uint written = 0U;
		uint result;
		if (max < u32Size)
		{
			result = 0U;
		}
		else if (max < 2U)
		{
			result = 0U;
		}
		else
		{
			*(sbyte*)(destination + written) = unchecked((sbyte)192);
			written += 1U;
			uint index = 0U;
			while (index < u32Size)
			{
				if (*(source + index) == 192)
				{
					// An escaped byte takes two slots, so written + 2 must not exceed max.
					if (written + 1U >= max)
					{
						result = 0U;
						return result;
					}
					*(sbyte*)(destination + written) = unchecked((sbyte)219);
					*(sbyte*)(destination + written + 1U) = unchecked((sbyte)220);
					written += 2U;
				}
				else if (*(source + index) == 219)
				{
					if (written + 1U >= max)
					{
						result = 0U;
						return result;
					}
					*(sbyte*)(destination + written) = unchecked((sbyte)219);
					*(sbyte*)(destination + written + 1U) = unchecked((sbyte)221);
					written += 2U;
				}
				else
				{
					if (written >= max)
					{
						result = 0U;
						return result;
					}
					*(destination + written) = *(source + index);
					written += 1U;
				}
				index += 1U;
			}
			// Success needs the final length to stay below max. For {1,192}, which needs 5 bytes,
			// max 5 returns 0 and max 6 returns 5.
			if (written + 1U < max)
			{
				*(sbyte*)(destination + written) = unchecked((sbyte)192);
				written += 1U;
			}
			else
			{
				result = 0U;
				return result;
			}
			result = written;
		}
		return result;
	}

	/// <summary>
	/// Adds one before the switch, so -1 maps to errFailed and 0 to errOk. Code 3, returned by
	/// UnpackMessage, maps to errMessageCorrupt, and the size checks' 12 maps to
	/// errBadMessageLength. Code 11 and anything outside -1..13 give unknown.
	/// </summary>
	public static void GetErrorText(ErrorCode iResult, ref string szError, ref string szErrorDescript)
	{
		int code = (int)iResult;
		code++;
		if (code <= 12)
		{
			switch (code)
			{
			case 0:
				szError = "errFailed";
				szErrorDescript = "Generic error (usually PC side)";
				return;
			case 1:
				szError = "errOk";
				szErrorDescript = "No error (success)";
				return;
			case 2:
				szError = "errRejected";
				szErrorDescript = "Command was rejected";
				return;
			case 3:
				szError = "errDisabled";
				szErrorDescript = "Command is disabled";
				return;
			case 4:
				szError = "errMessageCorrupt";
				szErrorDescript = "Message was corrupted during transmission";
				return;
			case 5:
				szError = "errTimeout";
				szErrorDescript = "Timed out waiting for response";
				return;
			case 6:
				szError = "errRecievedUnableToProcess";
				szErrorDescript = "Command recieved, but could not be executed";
				return;
			case 7:
				szError = "errWriteFailed";
				szErrorDescript = "Failed to write to device";
				return;
			case 8:
				szError = "errReadFailed";
				szErrorDescript = "Failed to read from device";
				return;
			case 9:
				szError = "errMessageTooBig";
				szErrorDescript = "Message size exceeds protocol maximum";
				return;
			case 10:
				szError = "errBadAddrOrID";
				szErrorDescript = "Bad target address or command ID";
				return;
			case 11:
				szError = "errBadReturnedData";
				szErrorDescript = "Invalid result";
				return;
			case 12:
				break;
			default:
				break;
			}
		}
		else
		{
			if (code == 13)
			{
				szError = "errBadMessageLength";
				szErrorDescript = "Message size is not what was expected or allowed";
				return;
			}
			if (code == 14)
			{
				szError = "errMessageTimeout";
				szErrorDescript = "Timed out while processing message (host side)";
				return;
			}
		}
		szError = "unknown";
		szErrorDescript = "Unknown error";
	}
}
