/*
 * Calls Module1.and_initialize_libexif with 1 on construction; disposing releases nothing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.IO.IR.Adapter
{
    public class Exif : IDisposable
    {
        public Exif()
        {
            Module1.and_initialize_libexif(1);
        }

        private void ReleaseAll()
        {
            // no-op
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            // Dispose only suppresses finalization, since no state is held.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
