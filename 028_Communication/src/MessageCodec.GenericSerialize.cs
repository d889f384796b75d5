internal partial class MessageCodec
{
	/// <summary>
	/// Appends size bytes of the value at the payload end and grows the size field; the cursor
	/// stored past the frame moves along with it. Returns 12 (errBadMessageLength) past 546 bytes.
	/// </summary>
	public unsafe static int pxGenericSerialize(byte* pBuffer, void* value, int size)
	{
		ushort u16Size = *(ushort*)pBuffer;
		if (u16Size > 546 || u16Size + size > 546)
		{
			return 12;
		}
		ushort cursor = *(ushort*)(pBuffer + u16Size);
		byte* src = (byte*)value;
		byte* dst = pBuffer + u16Size - 2;
		for (int i = 0; i < size; i++)
		{
			dst[i] = src[i];
		}
		u16Size = (ushort)(u16Size + size);
		*(ushort*)pBuffer = u16Size;
		*(ushort*)(pBuffer + u16Size) = cursor;
		return 0;
	}
}
