/*
 * Checks MessageCodec's unsafe routines that build, seal, escape, unescape and unpack framed
 * messages in raw byte buffers. Each test pins a managed array with fixed and passes its address.
 * The first ushort of a frame is its total size, which starts at 10 after BuildMessage and is
 * capped at 546, and after unpacking the payload begins at offset 8. A return value of 0 means
 * success; other codes mark a rejection.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

public unsafe class MessageCodecTests
{
    // A frame is built, sealed and escaped on one end of a loopback connection, and unescaped and
    // unpacked on the other.
    [Fact]
    public void FrameSentOverLoopbackUnpacksWithItsFieldsAndPayload()
    {
        // 600 bytes leave room past the 546-byte maximum; 1200 covers every byte escaped into two
        // plus both delimiters.
        byte[] frame = new byte[600];
        uint escapedLength;
        byte[] wire = new byte[1200];
        fixed (byte* p = frame)
        {
            MessageCodec.BuildMessage(p, 7, 42, 0x1234);
            int i = -5; double d = 2.5;
            Assert.Equal(0, MessageCodec.WriteInt32(p, &i));
            Assert.Equal(0, MessageCodec.WriteDouble(p, &d));
            Assert.Equal(0, MessageCodec.WriteBoolean(p, true));
            // Seals with a retry count of 3, which reads back as retry; the first argument matches
            // the one UnpackMessage gets on the receiving end.
            MessageCodec.SealMessage(1, p, 3);
            fixed (byte* w = wire)
                escapedLength = MessageCodec.EscapeBytes(p, *(ushort*)p, w, (uint)wire.Length);
        }
        // The 23 bytes of the frame plus at least the two delimiters.
        Assert.True(escapedLength > 23);

        // Port 0 lets the OS choose a free port, which is read back from LocalEndpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        // The client writes and closes before the accept; the pending connection and its bytes
        // wait in the listener's queue.
        using (var client = new TcpClient("127.0.0.1", port))
            client.GetStream().Write(wire, 0, (int)escapedLength);
        var received = new List<byte>();
        using (TcpClient server = listener.AcceptTcpClient())
        {
            NetworkStream s = server.GetStream();
            int b, delimiters = 0;
            // Reverses the escaping: 192 opens and closes the frame and is dropped, 219 followed
            // by 220 becomes 192, and 219 followed by any other byte becomes 219 (the escape test
            // shows 221 there). Reading stops at the second delimiter or at the end of the stream.
            while (delimiters < 2 && (b = s.ReadByte()) >= 0)
            {
                if (b == 192) { delimiters++; continue; }
                if (b == 219) { b = s.ReadByte() == 220 ? 192 : 219; }
                received.Add((byte)b);
            }
        }
        listener.Stop();

        byte[] msg = received.ToArray();
        // 10 bytes of framing plus the int (4), the double (8) and the bool (1) written above.
        Assert.Equal(10 + 4 + 8 + 1, msg.Length);
        byte[] unpacked = new byte[msg.Length + 2];
        msg.CopyTo(unpacked, 0);
        fixed (byte* p = unpacked)
        {
            Assert.Equal(0, MessageCodec.UnpackMessage(1, p));
            byte addr, id, retry, header; ushort seq, crc, len;
            Assert.Equal(0, MessageCodec.ReadMessageFields(p, &addr, &id, &seq, &retry, &header, &crc));
            Assert.Equal(new object[] { (byte)7, (byte)42, (ushort)0x1234, (byte)3 }, new object[] { addr, id, seq, retry });
            MessageCodec.GetPayloadSize(p, &len);
            // The payload size is 13, the 23 bytes less 10 of framing, so the values sit at
            // offsets 8, 12 and 20.
            Assert.Equal(13, len);
            Assert.Equal(-5, *(int*)(p + 8));
            Assert.Equal(2.5, *(double*)(p + 12));
            Assert.Equal(1, p[20]);
        }
    }

    [Theory]
    [InlineData(9, -1)]     // payload byte changed after sealing
    [InlineData(2, -1)]     // address changed after sealing: header CRC no longer matches
    [InlineData(0, 9)]      // size below the 10-byte minimum
    [InlineData(0, 547)]    // size past the 546-byte maximum
    public void CorruptFramesAreRejected(int offset, int value)
    {
        byte[] frame = new byte[600];
        fixed (byte* p = frame)
        {
            MessageCodec.BuildMessage(p, 1, 2, 3);
            int i = 0x01020304;
            MessageCodec.WriteInt32(p, &i);
            MessageCodec.SealMessage(0, p, 0);
            Assert.Equal(0, MessageCodec.UnpackMessage(0, p));
            // A flipped bit after sealing, or a size outside 10 to 546, must make UnpackMessage
            // return 3 instead of 0.
            if (value < 0) p[offset] ^= 0x40;
            else *(ushort*)p = (ushort)value;
            Assert.Equal(3, MessageCodec.UnpackMessage(0, p));
        }
    }

    [Fact]
    public void CrcIsCcittWithZeroStart()
    {
        byte[] data = Encoding.ASCII.GetBytes("123456789");
        fixed (byte* p = data)
            Assert.Equal(0x31C3, MessageCodec.ComputeCrc16((uint)data.Length, p));
    }

    [Theory]
    [InlineData(new byte[] { 1, 192 }, 10, new byte[] { 192, 1, 219, 220, 192 })]
    [InlineData(new byte[] { 219, 5 }, 10, new byte[] { 192, 219, 221, 5, 192 })]
    [InlineData(new byte[] { 1, 192 }, 5, new byte[0])]
    public void EscapingDelimitsAndEscapesSpecialBytes(byte[] input, int max, byte[] expected)
    {
        byte[] output = new byte[16];
        uint n;
        fixed (byte* i = input)
        fixed (byte* o = output)
            n = MessageCodec.EscapeBytes(i, (uint)input.Length, o, (uint)max);
        Assert.Equal(expected, output.AsSpanPrefix((int)n));
    }

    [Fact]
    public void WritingPastTheMaximumSizeFailsAndLeavesTheFrame()
    {
        byte[] frame = new byte[600];
        fixed (byte* p = frame)
        {
            MessageCodec.BuildMessage(p, 1, 1, 1);
            double d = 1;
            // 10 framing bytes plus 67 doubles of 8 bytes make 546, exactly the maximum.
            for (int k = 0; k < 67; k++) Assert.Equal(0, MessageCodec.WriteDouble(p, &d));
            Assert.Equal(546, *(ushort*)p);
            byte b = 1;
            // Code 12 rejects the extra byte, and the size stays at 546.
            Assert.Equal(12, MessageCodec.WriteByte(p, &b));
            Assert.Equal(546, *(ushort*)p);
        }
    }

    [Fact]
    public void CursorIsClampedToThePayload()
    {
        byte[] frame = new byte[600];
        fixed (byte* p = frame)
        {
            MessageCodec.BuildMessage(p, 1, 1, 1);
            double d = 1; short s = 2;
            MessageCodec.WriteDouble(p, &d);
            MessageCodec.WriteShort(p, &s);
            ushort cursor;
            // The payload is 10 bytes (a double of 8 plus a short of 2); 8 then 5 would reach 13,
            // so the cursor is clamped to 10, and the later -20 stops at 0.
            MessageCodec.AddClamped(p, 0, 8);
            MessageCodec.AddClamped(p, 1, 5);
            Assert.Equal(0, MessageCodec.ReadAndValidateOffset(p, &cursor));
            Assert.Equal(10, cursor);
            MessageCodec.AddClamped(p, 1, -20);
            MessageCodec.ReadAndValidateOffset(p, &cursor);
            Assert.Equal(0, cursor);
        }
    }

    [Theory]
    [InlineData(ErrorCode.errFailed, "errFailed")]
    [InlineData(ErrorCode.errOk, "errOk")]
    [InlineData(ErrorCode.errBadReturnedData, "errBadReturnedData")]
    [InlineData((ErrorCode)11, "unknown")]
    [InlineData(ErrorCode.errBadMessageLength, "errBadMessageLength")]
    [InlineData(ErrorCode.errMessageTimeout, "errMessageTimeout")]
    public void ErrorCodesAreNamed(ErrorCode code, string name)
    {
        string text = null, description = null;
        // (ErrorCode)11 has no name and maps to "unknown"; the description is not checked.
        MessageCodec.GetErrorText(code, ref text, ref description);
        Assert.Equal(name, text);
    }
}

static class ByteArrayExtensions
{
    /// <summary>
    /// Returns a new array holding the first n bytes, so only the bytes EscapeBytes produced are
    /// compared; Array.Copy throws if n exceeds the array's length.
    /// </summary>
    public static byte[] AsSpanPrefix(this byte[] a, int n)
    {
        byte[] r = new byte[n];
        System.Array.Copy(a, r, n);
        return r;
    }
}
