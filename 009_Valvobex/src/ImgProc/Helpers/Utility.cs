/*
 * Provides byte-order reversal for 16-, 32- and 64-bit integers and for 32-bit floats, plus small
 * helpers that round up to a multiple of four and clamp negative numbers to zero.
 */
namespace ImgProc.Helpers
{
    using System;

    public sealed class EndianFlip
    {
        private EndianFlip()
        {
        }

        /// <summary>
        /// Swaps the two bytes: 0x1234 becomes 0x3412.
        /// </summary>
        public static UInt16 Flip16(UInt16 value)
        {
            return (UInt16)(((value & 0xff) << 8) + ((value & 0xff00) >> 8));
        }

        public static Int16 Flip16(Int16 value)
        {
            return (Int16)(((value & 0xff) << 8) + ((value & 0xff00) >> 8));
        }

        /// <summary>
        /// Reverses all four bytes: 0x11223344 becomes 0x44332211.
        /// </summary>
        public static UInt32 Flip32(UInt32 value)
        {
            return ((value & 0x000000FF) << 24) +
                ((value & 0x0000FF00) << 8) +
                ((value & 0x00FF0000) >> 8) +
                ((value & 0xFF000000) >> 24);
        }

        public static Int32 Flip32(Int32 value)
        {
            return (Int32)(((value & 0x000000FF) << 24) +
                ((value & 0x0000FF00) << 8) +
                ((value & 0x00FF0000) >> 8) +
                ((value & 0xFF000000) >> 24));
        }

        /// <summary>
        /// Reinterprets the float's bits as a UInt32, reverses the bytes and reinterprets the
        /// result as a float, so no numeric conversion takes place.
        /// </summary>
        public static float Flip32(float value)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(Flip32(BitConverter.ToUInt32(BitConverter.GetBytes(value), 0))), 0);
        }

        public static UInt64 Flip64(UInt64 value)
        {
            // Each byte is shifted to its mirrored position and masked: 0x0102030405060708 becomes
            // 0x0807060504030201.
            return (0x00000000000000FFUL & (value >> 56) |
             0x000000000000FF00UL & (value >> 40) |
             0x0000000000FF0000UL & (value >> 24) |
             0x00000000FF000000UL & (value >> 8) |
             0x000000FF00000000UL & (value << 8) |
             0x0000FF0000000000UL & (value << 24) |
             0x00FF000000000000UL & (value << 40) |
             0xFF00000000000000UL & (value << 56));
        }
    }

    public static class Util
    {
        public static UInt64 AlignLongWord(UInt64 x)
        {
            // Reuses the signed overload through casts.
            return (UInt64)(Util.AlignLongWord((Int64)x));
        }

        public static Int64 AlignLongWord(Int64 x)
        {
            // Adding 3 and clearing the low two bits rounds up to a multiple of 4: 5 becomes 8, 8
            // stays 8, and 0 stays 0.
            return (x + 3) & -4;
        }

        public static Int64 PosetiveOrZero(Int64 number)
        {
            if (number < 0)
            {
                return 0;
            }

            return number;
        }
    }
}
