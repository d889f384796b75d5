using System.Runtime.InteropServices;

/// <summary>
/// Frame header: bytes 0-1 total size, 2 address, 3 id, 4-5 sequence number, 6 retry, 7 header CRC.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct MessageHeader
{
}

/// <summary>
/// Frame trailer: the 2-byte data CRC.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 2)]
internal struct MessageTrailer
{
}
