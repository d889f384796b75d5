using System;
using System.Runtime.InteropServices;

    /// <summary>
    ///  Represents a  class for SiliconME cameras.
    /// 
    /// This class implements the most common interface methods for FRAMELIB and RTREE
    /// grabbers. 
    /// </summary>
    public class RTreeSiliconME 
        : RTreeIMPEREXCamlinkEC
    {
        /// <summary>
        /// Constructor. Creates a new <c>SiliconME</c> grabber object.
        /// </summary>
        public RTreeSiliconME()
        {
            // The flag stays false if the device constructor throws, so the finally block can
            // release base resources before the exception leaves the constructor.
            bool bSuccess = false;
            try
            {
                _GrabDevice = new Valvobex.Cronos.Net.Communication.SiliconME();
                bSuccess = true;
            }
            finally
            {
                if (!bSuccess)
                {
                    // Only the base part is released here because no device was assigned; the
                    // exception still propagates to the caller.
                    base.Dispose(true);
                }
            }
        }
        /// <summary>
        /// Implements IDisposable methods.
        /// Calls Dispose(true) to dispose all managed and unmanaged objects used
        /// by this class. 
        /// </summary>
        private void ImplementsIDisposable()
        {
            // Disconnect runs first, while the device reference is still set, because Disconnect
            // returns early once it is null.
            Disconnect();
            if(_GrabDevice !=null)
            {
                // The device is disposed only if it implements IDisposable; otherwise the
                // reference is just dropped.
                IDisposable iDisposable= _GrabDevice as IDisposable;
                if (iDisposable != null)
                    iDisposable.Dispose();
            }
                
            // Clearing the reference makes every later call on this object take its null branch
            // and report failure or zero.
            _GrabDevice=null;

            // Finalization is suppressed only after the device has been released.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disconnect communication link between camera and pc
        /// </summary>
        public override void Disconnect()
        {
            // After disposal or a failed construction the device is null, so disconnecting does
            // nothing.
            if(_GrabDevice==null)
                return;

            // The receive thread is stopped before the device disconnects, so it does not keep
            // reading from a closed link.
            StopRecvThread();
            ((Valvobex.Cronos.Net.Communication.SiliconME)_GrabDevice).Disconnect();
        }
        /// <summary>
		/// Set the grabbing size.  
		/// </summary>
		/// <param name="dwPoint">number of points per line</param>
		/// <param name="dwLine">number of lines</param>
		/// <param name="bitDepth">number of bits per pixel</param>
		/// <param name="lineInfoSize">number of line info words</param>
		/// <param name="dwModulo">modulo flag</param>
		/// <returns>True if the size is accepted by the grabber card. False if the size
		/// is not valid.</returns>
		[return:MarshalAs(UnmanagedType.U1)]
		public override bool SetGrabbSize(uint dwPoint,uint dwLine,uint bitDepth,uint lineInfoSize,uint dwModulo)
        {
            // A released grabber rejects every size instead of throwing.
            if (_GrabDevice == null)
                return false;
            return ((Valvobex.Cronos.Net.Communication.SiliconME)_GrabDevice).SetSize(dwPoint, dwLine, bitDepth, lineInfoSize, dwModulo);
        }
        /// <summary>
        /// Retrieves image, image info and time.
        /// </summary>
        /// <param name="imageBuff">[Out] pointer to image buffer.</param>
        /// <param name="infoBuff">[Out] pointer to image info buffer.</param>
        /// <param name="timeout">[In] Timeout time in ms.</param>
        /// <param name="pqwimageTime">[Out] pointer to image time in microsecond.</param>
        /// <param name="qwImageCount">[In | Out] requested image number.</param>
        /// <param name="dwNbrImageToGet">[In] number of image to get.</param>
        /// <returns>True or false. Use GetLastError() to collect error info. True if
        /// function succeeds.</returns>
        [return:MarshalAs(UnmanagedType.U1)]
        public override bool GetImage(IntPtr imageBuff,IntPtr infoBuff,uint timeout
            ,IntPtr pqwimageTime,ref ulong qwImageCount,uint dwNbrImageToGet)
        {
            if (_GrabDevice == null)
                return false;
            // The count is passed by reference, so the device may change the caller's value.
            return ((Valvobex.Cronos.Net.Communication.SiliconME)_GrabDevice).Grab(imageBuff, infoBuff, timeout, pqwimageTime,ref qwImageCount,dwNbrImageToGet);
        }

        #region Protected properties
        /// <summary>
        /// get - Retrieves the char to be sent to the camera
        /// set - Sets the char to be sent to the camera
        /// </summary>
        protected override byte ReflectedChar
        {
            get
            {
                // Without a device the getter returns 0 and the setter ignores the value.
                if (_GrabDevice == null)
                    return 0;
                return ((Valvobex.Cronos.Net.Communication.SiliconME)_GrabDevice).ReflectedChar;
            }
            set
            {
                if (_GrabDevice == null)
                    return;
                ((Valvobex.Cronos.Net.Communication.SiliconME)_GrabDevice).ReflectedChar = value;
            }
        }
        /// <summary>
        /// get - Retrieves the active retry count
        /// set - Sets the desired retry count. The grabber object will retry x times to write 
        /// or read before it gives up.
        /// </summary>
        protected override int RetryCount
        {
            get
            {
                // Without a device the retry count reads as 0 and writes are ignored.
                if (_GrabDevice == null)
                    return 0;
                return ((Valvobex.Cronos.Net.Communication.SiliconME)_GrabDevice).RetryCount;
            }
            set
            {
                if (_GrabDevice == null)
                    return;

                ((Valvobex.Cronos.Net.Communication.SiliconME)_GrabDevice).RetryCount = value;
            }
        }
        /// <summary>
        /// get - Retrieves the unique grabber id
        /// </summary>
        protected override int ID
        {
            get
            {
                // This fixed value identifies this grabber type among the adapters derived from
                // the same base.
                int id = 5;
                return id;
            }
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Reads data from a serial line port
        /// </summary>
        [return:MarshalAs(UnmanagedType.U1)]
		protected override unsafe bool Read(IntPtr buffer,uint* size,uint dwTimeOut)
        {
            if (_GrabDevice == null)
                return false;
            // The device may update the value pointed to by size, so the caller must pass a valid
            // pointer.
            bool bRes = ((Valvobex.Cronos.Net.Communication.SiliconME)_GrabDevice).Read(buffer, size,dwTimeOut);
            return bRes;
            
        }
      
        /// <summary>
        /// Write data to a serial line port
        /// </summary>
        [return:MarshalAs(UnmanagedType.U1)]
		protected override unsafe bool Write(IntPtr buffer,uint* size)
        {
			if (_GrabDevice == null)
                return false;
            // As with Read, size is a pointer the device may update.
            bool bRes = ((Valvobex.Cronos.Net.Communication.SiliconME)_GrabDevice).Write(buffer, size);
            return bRes;
        }

        #endregion
        /// <summary>
        /// Implements IDisposable - calls ImplementsIDisposable()
        /// </summary>
        /// <param name="b">If true dispose is called from client code otherwise from an Dispose</param>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
        {
            // Only a call from client code releases the device; base cleanup runs in both
            // branches.
            if (b)
            {
                
                try
                {
                    ImplementsIDisposable();
                }
                finally
                {
                    // Base cleanup runs in a finally block, so it still happens if releasing the
                    // device throws.
                    base.Dispose(true);
                }

            }
            else
            {
                base.Dispose(false);
            }

        }


    }
