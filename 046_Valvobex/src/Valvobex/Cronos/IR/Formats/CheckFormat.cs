using System;
using System.IO;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Recognises the visual frame formats by their content. Each check leaves the stream where
    /// it found it.
    /// </summary>
    internal static class CheckFormat
    {
        /// <summary>
        /// A Netpbm grey map or pixel map: "P5" or "P6" followed by white space.
        /// </summary>
        public static bool IsPPM(Stream stream)
        {
            byte[] head = Peek(stream, 3);
            return head != null && head[0] == (byte)'P' && (head[1] == (byte)'5' || head[1] == (byte)'6')
                && char.IsWhiteSpace((char)head[2]);
        }

        /// <summary>
        /// YUY2 data carries no header; the only thing to check is that the stream holds whole
        /// pixel pairs (Y0 U Y1 V, four bytes for two pixels).
        /// </summary>
        public static bool IsYUY2(Stream stream)
        {
            if (stream == null || !stream.CanSeek)
                return false;
            long length = stream.Length - stream.Position;
            return length > 0 && length % 4 == 0;
        }

        private static byte[] Peek(Stream stream, int count)
        {
            if (stream == null || !stream.CanSeek || !stream.CanRead)
                return null;
            long position = stream.Position;
            byte[] buffer = new byte[count];
            int read = stream.Read(buffer, 0, count);
            stream.Position = position;
            return read == count ? buffer : null;
        }
    }
}
