/*
 * Wraps a stream of IR image data together with its format type and defines an ordering between
 * instances. CompareTo ranks by stream length first, then by format, then byte by byte, and puts
 * both stream positions back afterwards.
 */
using System;
using System.IO;

namespace Valvobex.Cronos.IR.Formats
{
    public class IRImageData : IComparable
    {
        private Stream _stream;

        public IRImageData(Stream stream, IRType type)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            _stream = stream;
            // The stream is rewound on construction, so it must be seekable or setting Position
            // throws.
            _stream.Position = 0;
            Format = type;
        }

        public IRType Format { get; protected set; }

        public Stream IRData
        {
            get { return _stream; }
            // Unlike the constructor, this setter neither rejects null nor rewinds the stream.
            internal set { _stream = value; }
        }

        /// <summary>
        /// Throws ArgumentException when obj is null or not an IRImageData. Example: streams of 10
        /// and 12 bytes compare negative on length alone; with equal lengths and formats, bytes
        /// {1,2} against {1,3} return -1 at the second byte.
        /// </summary>
        public int CompareTo(object obj)
        {
            var other = obj as IRImageData;
            if (other == null)
            {
                throw new ArgumentException("obj");
            }

            // The same stream object counts as equal without being read.
            if (ReferenceEquals(_stream, other._stream))
            {
                return 0;
            }

            if (_stream.Length != other._stream.Length)
            {
                return _stream.Length.CompareTo(other._stream.Length);
            }

            if (Format != other.Format)
            {
                return Format.CompareTo(other.Format);
            }

            // Reading starts at zero in both streams, and both positions
            // are put back afterwards even when reading throws.
            long position = _stream.Position;
            long otherPosition = other._stream.Position;
            try
            {
                _stream.Position = 0;
                other._stream.Position = 0;
                int current = 0;
                int otherCurrent = 0;
                // ReadByte returns -1 at the end. Because the lengths are equal, both streams
                // reach -1 in the same round, compare equal there, and the loop ends.
                while (current != -1 && otherCurrent != -1)
                {
                    current = IRData.ReadByte();
                    otherCurrent = other.IRData.ReadByte();
                    if (current != otherCurrent)
                    {
                        return current.CompareTo(otherCurrent);
                    }
                }
            }
            finally
            {
                _stream.Position = position;
                other._stream.Position = otherPosition;
            }

            // Reached only when every byte matched through the end of both streams.
            return 0;
        }
    }
}
