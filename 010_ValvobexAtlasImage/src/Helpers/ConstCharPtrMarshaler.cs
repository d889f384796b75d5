namespace Valvobex.Atlas.Image.Helpers
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Custom marshaler for native char pointers. Both cleanup methods do nothing, so native memory
    /// stays with its owner.
    /// </summary>
    internal class ConstCharPtrMarshaler : ICustomMarshaler
    {
        /// <summary>
        /// One shared instance. The runtime obtains it through GetInstance, which ignores the
        /// cookie.
        /// </summary>
        private static ConstCharPtrMarshaler instance = new ConstCharPtrMarshaler();

        #region System.Runtime.InteropServices.ICustomMarshaler Members
        
        /// <summary>
        /// Marshal data from an unmanaged block of memory to a managed object.
        /// </summary>
        /// <param name="pNativeData">A pointer to the unmanaged data to marshal.</param>
        /// <returns>A pointer to a managed object that is the marshaled representation of the unmanaged data.</returns>
        public Object MarshalNativeToManaged(IntPtr pNativeData)
        {
            // Reads up to the first zero byte using the system ANSI code page, not UTF-8.
            return Marshal.PtrToStringAnsi(pNativeData);
        }


        /// <summary>
        /// Marshal data from a managed object to an unmanaged block of memory.
        /// </summary>
        /// <param name="ManagedObj">A pointer to a managed object to be marshaled.</param>
        /// <returns>A pointer to an unmanaged block of memory containing the marshaled data.</returns>
        public IntPtr MarshalManagedToNative(Object ManagedObj)
        {
            return IntPtr.Zero;
        }


        /// <summary>
        /// Perform necessary cleanup of the unmanaged data when it is no longer needed.
        /// </summary>
        /// <param name="pNativeData">A pointer to the unmanaged data to be destroyed.</param>
        public void CleanUpNativeData(IntPtr pNativeData)
        {
        }

        /// <summary>
        /// Perform necessary cleanup of the managed data when it is no longer needed.
        /// </summary>
        /// <param name="ManagedObj">A managed object to be destroyed.</param>
        public void CleanUpManagedData(Object ManagedObj)
        {
        }


        /// <summary>
        /// The number of bytes to marshal out.
        /// </summary>
        /// <returns>The size in bytes of the native data.</returns>
        public int GetNativeDataSize()
        {
            return IntPtr.Size;
        }

        #endregion

        /// <summary>
        /// GetInstance
        /// </summary>
        /// <param name="cookie"></param>
        /// <returns></returns>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return instance;
        }

        /// <summary>
        /// ToUtf8CString
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] ToUtf8CString(string str)
        {
            // Appends one zero byte as a terminator: "ab" becomes 61 62 00. A null str throws
            // ArgumentNullException.
            return Encoding.UTF8.GetBytes(str).Concat(new byte[1]).ToArray();
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static string ToString(IntPtr buffer)
        {
            // Scans for the terminating zero byte, then decodes the bytes before it as UTF-8,
            // unlike MarshalNativeToManaged. The buffer must contain a zero byte.
            int i = 0;
            while (Marshal.ReadByte(buffer, i) != 0)
                i++;
            var array = new byte[i];
            Marshal.Copy(buffer, array, 0, i);
            return Encoding.UTF8.GetString(array);
        }
    }
}
