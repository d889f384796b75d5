/*
 * Wraps a single ScanCaptureDevices instance with an explicit lifecycle. Initialize creates the
 * instance and returns that instance's own Initialize result. ChangesDetected forwards to the
 * instance. UnInitialize tears the instance down and clears the field, so Initialize can run
 * again. Calling Initialize twice without UnInitialize throws, and so does calling ChangesDetected
 * before Initialize.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Valvobex.Cronos.Net.Communication;

namespace Valvobex.Cronos.Net.NetworkInformation
{
    public partial class CCaptureDevice
    {
        /// <summary>
        /// Null before Initialize and after UnInitialize; both Initialize and ChangesDetected test
        /// this null state to tell which lifecycle stage the object is in.
        /// </summary>
        private ScanCaptureDevices _scanner;

        public void UnInitialize()
        {
            if(this._scanner != null)
            {
                // The scanner's own UnInitialize runs before Dispose, and the field is cleared
                // only after both have run.
                this._scanner.UnInitialize();
                IDisposable disposable;
                disposable = this._scanner;
                if(disposable != null)
                {
                    disposable.Dispose();
                }
                this._scanner = null;
            }
            return ;
        }

        /// <summary>
        /// The field is kept even when the scanner's Initialize returns false, so a retry needs
        /// UnInitialize first or it throws.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Initialize()
        {
            bool result;

            if(this._scanner == null)
            {
                this._scanner = new ScanCaptureDevices();
                result = this._scanner.Initialize();
            }
            else
            {
                throw new InvalidOperationException("already initialized");
            }
            return result;
        }

        public List<DeviceInfo> GetDevices()
        {
            // Delegates to the overload with true as its flag.
            List<DeviceInfo> local1 = this.GetDevices(true);
            return local1;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ChangesDetected()
        {
            if(this._scanner == null)
            {
                throw new InvalidOperationException("not initialized");
            }
            bool result = this._scanner.ChangesDetected();
            return result;
        }
    }
}
