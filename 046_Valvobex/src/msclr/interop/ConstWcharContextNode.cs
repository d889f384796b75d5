/*
 * Copies a managed string into an unmanaged UTF-16 buffer and writes the buffer address to the
 * caller's pointer. Dispose frees that buffer.
 */
using Valvobex.Cronos.IR;


namespace msclr.interop
{
    internal class ConstWcharContextNode : context_node_base, System.IDisposable
    {
        public unsafe ConstWcharContextNode(char** _to_object, string _from_object)
        {
            // The char pointer handed back stays valid only until Dispose frees the buffer.
            _ip = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(_from_object);
            *_to_object = (char*)_ip.ToPointer();
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            this.FreeString();
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        private void FreeString()
        {
            // A zero handle means nothing was allocated, so the free is skipped.
            if (_ip != System.IntPtr.Zero)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(_ip);
            }
        }
        private System.IntPtr _ip;
    }
}
