/*
 * Passes the struct's four-byte handle to Module1.cav, then zeroes it.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct _bstr_t
{
    public static unsafe void Destroy(_bstr_t* value)
    {
        uint handle = (uint)(*(int*)value);

        // A zero handle is skipped, so a second Destroy does nothing.
        if (handle != 0)
        {
            Module1.cav(handle);

            *(int*)value = 0;
        }
    }
}
