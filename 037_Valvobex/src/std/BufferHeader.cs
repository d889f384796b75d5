/*
 * Handles a 24-byte native block through raw pointers. Copy construction zeroes the int fields at
 * offsets 16 and 20 and then passes the pointers to Module1 routines.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct BufferHeader
    {
        public static unsafe void CopyConstruct(BufferHeader* target, BufferHeader* source)
        {
            *(int*)((byte*)target + 16) = 0;
            *(int*)((byte*)target + 20) = 0;
            Module1.ri(target, false, 0u);
            Module1.pn(target, source, 0u, uint.MaxValue);
        }

        public static unsafe void Release(BufferHeader* target)
        {
            // Uses the same routine as the first step of copy construction, with true instead of
            // false.
            Module1.ri(target, true, 0u);
        }
    }
}
