/*
 * Wraps a native scanner handle used to detect device changes. Disposal is routed to Delete with a
 * flag that says whether it came through the public Dispose.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.Net.Communication
{
    public partial class ScanCaptureDevices : IDisposable
    {
        unsafe public ScanCaptureDevices()
        {
            // The handle starts null, so ChangesDetected throws until other code assigns m_usb.
            m_usb = null;
        }

        /// <summary>
        /// To dispose resources
        /// </summary>
        protected bool m_disposed;

        /// <summary>
        /// USB Scanner pointer
        /// </summary>
        unsafe protected UsbScannerHandle* m_usb;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Checks if some changes in USB or firewire ports occurs.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public bool ChangesDetected()
        {
            if (m_usb == null)
            {
                throw new System.InvalidOperationException("USB scanner not initialized");
            }
            bool change = NativeMethods.ScannerChangesDetected(m_usb);
            return change;
        }

        /// <summary>
        /// Dispose(true) goes through DeleteManaged to Delete(true), while the false branch calls
        /// Delete(false) without suppressing finalization.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.DeleteManaged();
            }
            else
            {
                this.DeleteUnmanaged();
            }
        }

        void DeleteManaged()
        {
            Delete(true);
            // Finalization is suppressed here as well as in the public Dispose.
            System.GC.SuppressFinalize(this);
        }

        void DeleteUnmanaged()
        {
            Delete(false);
        }
    };

}
