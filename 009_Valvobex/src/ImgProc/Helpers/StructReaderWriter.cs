/*
 * Converts between structs and raw bytes by pinning a byte buffer with GCHandle and calling
 * Marshal.PtrToStructure or Marshal.StructureToPtr on its address. StructReader fills a struct
 * from a BinaryReader, a FileStream or a byte array. StructWriter produces the bytes of a struct
 * and can write them to a BinaryWriter. Struct sizes come from Marshal.SizeOf, the marshaled size
 * of T.
 */
namespace ImgProc.Helpers
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;

    public sealed class StructSize<T> where T : struct
    {
        public static int Size
        {
            get
            {
                return TSSize.Size;
            }
        }

        private sealed class TSSize
        {
            private TSSize()
            {
            }

            public static int Size
            {
                get
                {
                    return _size;
                }
            }

            /// <summary>
            /// Computed once per T, when the nested class initializes, and reused by every read of
            /// Size.
            /// </summary>
            private static int _size = Marshal.SizeOf(typeof(T));
        }
    }

    public sealed class StructReader<T> where T : struct
    {
        private StructReader()
        {
        }

        private sealed class TSSize
        {
            private TSSize()
            {
            }

            public static int Size
            {
                get
                {
                    // Unlike StructSize, this recomputes Marshal.SizeOf on every access.
                    return Marshal.SizeOf(typeof(T));
                }
            }
        }

        public static T FromBinaryReaderBlock(BinaryReader binaryReader)
        {
            return FromBinaryReaderBlock(binaryReader, int.MaxValue);
        }

        /// <summary>
        /// Reads at most maxSize bytes and zero-pads the buffer to the struct size. A short stream
        /// or a small maxSize therefore leaves the trailing fields zero instead of throwing. With a
        /// 32-byte struct and a maxSize of 20, 20 bytes are read and 12 zeros follow.
        /// </summary>
        public static T FromBinaryReaderBlock(BinaryReader binaryReader, int maxSize)
        {
            byte[] buffer = binaryReader.ReadBytes(Math.Min(TSSize.Size, maxSize));
            Array.Resize(ref buffer, TSSize.Size);
            GCHandle gc = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            T value = (T)Marshal.PtrToStructure(gc.AddrOfPinnedObject(), typeof(T));
            gc.Free();
            return value;
        }

        /// <summary>
        /// Loops until the buffer is full or Read returns 0; any bytes not reached at the end of
        /// the file stay zero.
        /// </summary>
        public static T FromFileStream(FileStream fileStream)
        {
            byte[] buffer = new byte[TSSize.Size];
            int offset = 0;
            // Read might return fewer bytes than requested
            while (offset < buffer.Length)
            {
                int read = fileStream.Read(buffer, offset, buffer.Length - offset);
                if (read == 0)
                {
                    break;
                }

                offset += read;
            }

            GCHandle gc = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            T value = (T)Marshal.PtrToStructure(gc.AddrOfPinnedObject(), typeof(T));
            gc.Free();

            return value;
        }

        public static int Size
        {
            get
            {
                return TSSize.Size;
            }
        }

        /// <summary>
        /// Marshals from the start of data, reading Size bytes.
        /// </summary>
        public static T FromByteArray(byte[] data)
        {
            GCHandle gc = GCHandle.Alloc(data, GCHandleType.Pinned);
            T value = (T)Marshal.PtrToStructure(gc.AddrOfPinnedObject(), typeof(T));
            gc.Free();

            return value;
        }
    }

    public sealed class StructWriter<T> where T : struct
    {
        private sealed class TSSize
        {
            private TSSize()
            {
            }

            public static int Size
            {
                get
                {
                    return _size;
                }
            }

            private static int _size = Marshal.SizeOf(typeof(T));
        }

        private StructWriter()
        {
        }

        /// <summary>
        /// Returns the number of bytes written, which is the marshaled size of T.
        /// </summary>
        public static int WriteTo(BinaryWriter writer, T data)
        {
            byte[] buffer = ToByteArray(data);

            writer.Write(buffer);

            return buffer.Length;
        }

        public static byte[] ToByteArray(T data)
        {
            byte[] buffer = new byte[TSSize.Size];

            GCHandle gc = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            // false is passed because the buffer is freshly allocated, so there is no previous
            // structure in it to release.
            Marshal.StructureToPtr(data, gc.AddrOfPinnedObject(), false);
            gc.Free();

            return buffer;
        }
    }
}
