/*
 * Sniffs a stream's leading bytes to tell whether it holds a BMP or a PNG image without consuming
 * it. Both checks save Stream.Position first, read through a BinaryReader, treat any read
 * exception as a negative answer, and restore the position in finally. So the two can be called
 * one after the other on the same stream, in either order, and a later loader still starts where
 * the caller left off.
 */
using System;
using System.IO;

namespace Valvobex.Atlas.Image.FCFPlugin
{
    class CheckFormat
    {
        /// <summary>
        /// Eight-byte table that IsPNG compares, index by index, with the first eight bytes of the
        /// stream.
        /// </summary>
        static readonly byte[] PNGIdentifier = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, };
        /// <summary>
        /// Check if file is BMP format
        /// </summary>
        /// <param name="stream">Stream to check</param>
        /// <returns>True if BMP file format</returns>
        public static bool IsBMP(Stream stream)
        {
            bool isset = false;
            // Taken before the try, so a stream that throws on Position escapes to the caller
            // instead of being reported as false.
            var pp = stream.Position;
            try
            {
                // The reader is not disposed here; disposing a BinaryReader would also close the
                // caller's stream.
                BinaryReader reader = new BinaryReader(stream);                
                // ReadUInt16 reads two bytes as little-endian; with fewer than two bytes left it
                // throws EndOfStreamException, which the catch turns into false.
                UInt16 bfid = reader.ReadUInt16();
                if (bfid == 0x4D42)
                {
                    isset = true;
                }
            }
            catch (Exception)
            {
                // Catch all to be sure
            }
            finally
            {
                stream.Position = pp;
            }
            return isset;
        }

        /// <summary>
        /// Check if file is PNG format
        /// </summary>
        /// <param name="stream">Stream to check</param>
        /// <returns>True if PNG file</returns>
        public static bool IsPNG(Stream stream)
        {
            bool isPng = false;
            var pp = stream.Position;
            try
            {
                // Check for PNG identifier
                BinaryReader reader = new BinaryReader(stream);
                var buff = new byte[8];                
                
                var bytesRead = reader.Read(buff, 0, 8);
                // Zero bytes read means the stream was already at its end, so the result stays
                // false.
                if (bytesRead != 0)
                {
                    if (buff[0] == PNGIdentifier[0])
                    {
                        if (buff[1] == PNGIdentifier[1])
                        {
                            if (buff[2] == PNGIdentifier[2])
                            {
                                if (buff[3] == PNGIdentifier[3])
                                {
                                    if (buff[4] == PNGIdentifier[4])
                                    {
                                        if (buff[5] == PNGIdentifier[5])
                                        {
                                            if (buff[6] == PNGIdentifier[6])
                                            {
                                                if (buff[7] == PNGIdentifier[7])
                                                {
                                                    isPng = true;
                                                } //7
                                            } //6
                                        } //5
                                    } //4
                                } //3
                            } //2  
                        } //1
                    } //0
                }
            }
            catch (Exception)
            {
                // Catch all to be sure
            }
            finally
            {
                stream.Position = pp;
            }
            return isPng;
        }
    }
}
