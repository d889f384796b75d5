/*
 * Wraps a Camera Link serial port and a frame grabber, calling both native libraries through
 * P/Invoke. SetSize prepares the image stream and starts a background grab thread. That thread
 * waits for each grabber frame and records it in one of four grab buffers, then signals an event.
 * InternalGrab waits for that event, locks the newest recorded buffer and copies its packed images
 * and optional line-info rows out of the grabber's DMA memory into caller memory. m_MonitorGrab
 * guards the buffer array and current index, which both threads share. Disconnect and Dispose stop
 * the thread before freeing native handles.
 */
#define DEBUG

using System;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing ;

namespace Valvobex.Cronos.Net.Communication
{
	/// <summary>
	/// This class wraps the camera link serial port and the camera link frame grabber.
	/// </summary>
	public partial class SiliconME : IDisposable
	{
		protected byte m_reflectedChar;
		protected int m_nRetyCount;
		protected Stopwatch m_lapTimer;
		protected Int32 m_FgBoardId;
		protected UInt32 m_FgPort;

		protected unsafe void* m_serialRefPtr;
		/// <summary>
		/// Grabber handle, released by Fg_FreeGrabber in ReleaseImageStream or Disconnect; every
		/// frame grabber call uses it together with m_FgDmaMem.
		/// </summary>
		protected unsafe GrabberHandle* m_fg;
		/// <summary>
		/// DMA memory that the grabber fills; InternalGrab reads images directly from it through
		/// Fg_getImagePtrEx.
		/// </summary>
		protected unsafe DmaMemoryHandle* m_FgDmaMem;
		protected unsafe Byte* m_LastModifiedBuffer;
		protected CamlinkMode m_camlinkMode;

		protected Boolean m_bIsConnected;
		/// <summary>
		/// True once the image stream is set up; InternalGrab refuses to run without it, and
		/// ReleaseImageStream clears it.
		/// </summary>
		protected Boolean m_bSetupImageStream;
		protected Size m_sizeImage;
		protected UInt32 m_nBitDepth;
		/// <summary>
		/// Length of one image's line-info record, in pixels; InternalGrab multiplies it by bytes
		/// per pixel when copying.
		/// </summary>
		protected UInt32 m_nLineInfoSize;
		/// <summary>
		/// Extra rows stored after each image's video rows in DMA memory; zero means InternalGrab
		/// copies no line info.
		/// </summary>
		protected UInt32 m_nLineInfoLineCount;
		/// <summary>
		/// Number of images packed into one grabber frame, at least 1; each grab buffer starts with
		/// this many packets available.
		/// </summary>
		protected UInt32 m_nPacketCount;
		/// <summary>
		/// Grab buffer slots shared by the grab thread and InternalGrab; read and changed under
		/// m_MonitorGrab.
		/// </summary>
		protected SiliconGrabBuffer[] m_parpRawBuffer;
		/// <summary>
		/// Slot most recently filled by PushGrabRawBuffer; InternalGrab always reads this slot.
		/// </summary>
		protected Int32 m_nCurrGrabBufferIndex;
		protected Object m_MonitorGrab;
		protected Thread m_GrabThread;
		/// <summary>
		/// Stop flag for the grab thread, checked once per loop iteration.
		/// </summary>
		protected Boolean m_CloseGrabThread;
		/// <summary>
		/// Signalled when a slot becomes Grabbed, and reset when a reader takes it or the thread
		/// starts or stops.
		/// </summary>
		protected AutoResetEvent m_eventGrabImage;

		/// <summary>
		/// Native serial port functions.
		/// </summary>
		[DllImport("clserme4.dll", SetLastError=true)]
		protected static unsafe extern Int32 clSerialInit(UInt32 serialIndex, void **serialRefPtr);
		[DllImport("clserme4.dll", SetLastError=true)]
		protected static unsafe extern Int32 clSetBaudRate(void* serialRef, UInt32 baudRate);
		[DllImport("clserme4.dll", SetLastError=true)]
		protected static unsafe extern Int32 clSerialRead(void* serialRef, SByte* buffer, UInt32* bufferSize, UInt32 serialTimeOut);
		[DllImport("clserme4.dll", SetLastError=true)]
		protected static unsafe extern Int32 clSerialWrite(void* serialRef, SByte* buffer, UInt32* bufferSize, UInt32 serialTimeOut);
		[DllImport("clserme4.dll", SetLastError=true)]
		protected static unsafe extern void clSerialClose(void* serialRef);
		[DllImport("clserme4.dll", SetLastError=true)]
		protected static unsafe extern Int32 clSetParity(void* serialRef, UInt32 parityOn);
		[DllImport("clserme4.dll", SetLastError = true)]
		protected static unsafe extern Int32 clFlushPort(void* serialRef);
		[DllImport("clserme4.dll", SetLastError = true)]
		protected static unsafe extern Int32 clGetNumSerialPorts(UInt32* numSerialPorts);

		/// <summary>
		/// Native frame grabber functions.
		/// </summary>
		[DllImport("FGLIB5.DLL", SetLastError=true)]
		protected static unsafe extern GrabberHandle* Fg_Init(SByte* FileName, UInt32 BoardIndex);
		[DllImport("FGLIB5.DLL", SetLastError = true)]
		protected static unsafe extern SByte* Fg_getLastErrorDescription(GrabberHandle *Fg);
		[DllImport("FGLIB5.DLL", SetLastError = true)]
		protected static unsafe extern Int32 Fg_FreeGrabber(GrabberHandle* Fg);
		[DllImport("FGLIB5.DLL", SetLastError = true)]
		protected static unsafe extern Int32 Fg_FreeMemEx(GrabberHandle* Fg, DmaMemoryHandle* mem);
		[DllImport("FGLIB5.DLL", SetLastError = true)]
		protected static unsafe extern Int32 Fg_getParameter(GrabberHandle* Fg, Int32 Parameter, void *Value, UInt32 DmaIndex);
		[DllImport("FGLIB5.DLL", SetLastError = true)]
		protected static unsafe extern Int32 Fg_setParameter(GrabberHandle* Fg, Int32 Parameter, void* Value, UInt32 DmaIndex);
		[DllImport("FGLIB5.DLL", SetLastError = true)]
		protected static unsafe extern Int32 Fg_getStatusEx(GrabberHandle* Fg, Int32 Param, Int32 Data, UInt32 DmaIndex, DmaMemoryHandle*pMem);
		[DllImport("FGLIB5.DLL", SetLastError = true)]
		protected static unsafe extern DmaMemoryHandle* Fg_AllocMemEx(GrabberHandle* Fg, UInt32 Size, Int32 BufCnt);
		[DllImport("FGLIB5.DLL", SetLastError = true)]
		protected static unsafe extern Int32 Fg_AcquireEx(GrabberHandle* Fg, UInt32 DmaIndex, Int32 PicCount, Int32 nFlag, DmaMemoryHandle *memHandle);
		[DllImport("FGLIB5.DLL", SetLastError = true)]
		protected static unsafe extern Int32 Fg_stopAcquireEx(GrabberHandle* Fg, UInt32 DmaIndex, DmaMemoryHandle* memHandle, Int32 nFlag);
		[DllImport("FGLIB5.DLL", SetLastError = true)]
		protected static unsafe extern Int32 Fg_getImageEx(GrabberHandle *Fg, Int32 Param, Int32 PicNr, UInt32 DmaIndex, UInt32 Timeout, DmaMemoryHandle* pMem);
		[DllImport("FGLIB5.DLL", SetLastError = true)]
		protected static unsafe extern void* Fg_getImagePtrEx(GrabberHandle* Fg, Int32 PicNr, UInt32 DmaIndex, DmaMemoryHandle* pMem);

		/// <summary>
		/// Native block copy used by InternalGrab to move image bytes out of DMA memory without
		/// managed marshalling.
		/// </summary>
		[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
		private static unsafe extern void* memcpy(void* dest, void* src, UIntPtr count);

		/// <summary>
		/// Starts disconnected, in Base Camera Link mode, on board 0, port 0. It creates four empty
		/// grab buffers, so the lost-frame limit in InternalGrab works out to 2.
		/// </summary>
		public unsafe SiliconME() {

			m_FgBoardId = 0;		// Frame grabber index 
			m_FgPort = 0;			// frame gabber camera link port
			m_serialRefPtr = null;
			m_fg = null;
			m_FgDmaMem = null;
			m_LastModifiedBuffer = null ;
			m_camlinkMode = CamlinkMode.Base;
			m_bIsConnected = false;

			m_reflectedChar = 0;
			RetryCount = 2;
			m_bSetupImageStream = false;
			m_nBitDepth = 0;
			m_nLineInfoSize = 0;
			m_nLineInfoLineCount = 0;
			m_nPacketCount = 0;
			m_CloseGrabThread = false;
			m_GrabThread = null;
			m_eventGrabImage = new AutoResetEvent( false ) ;
			m_MonitorGrab = new Object();
			m_nCurrGrabBufferIndex = 0;
			m_parpRawBuffer = new SiliconGrabBuffer[4];
			for ( int nBuff = 0 ; nBuff < m_parpRawBuffer.Length ; ++nBuff ) {
				m_parpRawBuffer[nBuff] = new SiliconGrabBuffer();
			}

			m_lapTimer = new Stopwatch();
		}

		/// <summary>
		/// Disconnects first, so the grab thread is stopped and native memory freed before the
		/// buffers and the event it uses are dropped. The as-casts give null for plain Object and
		/// Stopwatch, so those fields are only cleared.
		/// </summary>
		private void CleanUp() {
			Disconnect();
			if ( m_parpRawBuffer != null ) {
				for ( int nBuff = 0 ; nBuff < m_parpRawBuffer.Length ; ++nBuff ) {
					if ( m_parpRawBuffer[nBuff] != null ) {
						IDisposable disp = m_parpRawBuffer[nBuff] as IDisposable;
						if ( disp != null ) {
							disp.Dispose();
						}
					}
					m_parpRawBuffer[nBuff] = null;
				}
				m_parpRawBuffer = null;
			}
			m_parpRawBuffer = null;

			if ( m_eventGrabImage != null ) {
				IDisposable disp = m_eventGrabImage;
				if ( disp != null ) {
					disp.Dispose();
				}
			}
			m_eventGrabImage = null;

			if ( m_MonitorGrab != null ) {
				IDisposable disp = m_MonitorGrab as IDisposable;
				if ( disp != null ) {
					disp.Dispose();
				}
			}
			m_MonitorGrab = null;

			if ( m_lapTimer != null ) {
				IDisposable disp = m_lapTimer as IDisposable;
				if ( disp != null ) {
					disp.Dispose();
				}
			}
			m_lapTimer = null;
		}

		/// <summary>
		/// Releases the image stream first, which stops the grab thread and frees the DMA memory
		/// and grabber handle. It then closes the serial port. Each handle is set to null, so
		/// calling this again does nothing.
		/// </summary>
		public unsafe void Disconnect() {
			
			if ( m_bIsConnected ) {
				Debug.Print( "SiliconME disconnected" );
			}

			ReleaseImageStream();

			if ( m_serialRefPtr != null ) {
				clSerialClose( m_serialRefPtr );
			}
			m_serialRefPtr = null;

			if ( m_fg != null ) {
				Fg_FreeGrabber( m_fg );
			}
			m_fg = null;

			m_bIsConnected = false;
		}

		/// <summary>
		/// Returns false when not connected. When the stream is already set up with the same size,
		/// depth, line-info size and packet count, it returns true and leaves the running thread
		/// alone. Any change tears the stream down, rebuilds it and restarts the grab thread.
		/// </summary>
		public Boolean SetSize( UInt32 dwPoint , UInt32 dwLine , UInt32 bitDepth , UInt32 lineInfoSize , UInt32 dwModulo ) {
			if ( !m_bIsConnected ) {
				return( false ) ;
			}
			
			Size sizeImage = new Size((Int32)dwPoint, (Int32)dwLine);
			UInt32 depth = (UInt32)bitDepth;
			// A modulo of 0 is treated as 1 packet per frame, e.g. dwModulo 0 gives nPacketCount
			// 1.
			UInt32 nPacketCount = Math.Max(dwModulo, 1);

			if ( !m_bSetupImageStream
					|| sizeImage != m_sizeImage
					|| depth != m_nBitDepth
					|| lineInfoSize != m_nLineInfoSize
					|| nPacketCount != m_nPacketCount ) {
				if ( m_bSetupImageStream ) {
	 				ReleaseImageStream();
				}
				 if ( !SetupImageStream( sizeImage, (UInt32)depth, lineInfoSize, nPacketCount ) ) {
					return( false ) ;
				}
				StartGrabThread();
			}
			return( true ) ;
		}

		public Byte ReflectedChar {
			get {
				Byte nChar = m_reflectedChar;
				return( nChar ) ;
			}
			set {
				m_reflectedChar = value;
			}
		}

		/// <summary>
		/// Values above 255 are still stored as given, because the last assignment overwrites the
		/// earlier one.
		/// </summary>
		public Int32 RetryCount {
			get {
				Int32 nRetry = m_nRetyCount;
				return( nRetry ) ;
			}
			set {
				if ( value > 255 ) {
					m_nRetyCount = 0;
				}
				m_nRetyCount = value;
			}
		}

		/// <summary>
		/// Maps Camera Link serial status codes to text for debug output only; any code not listed
		/// prints "Unknown error".
		/// </summary>
		protected void TraceClError( Int32 nErr ) {
			string szErr = null;

			switch ( nErr ) {
				case 0	:	szErr = "No error."; break;
				case -10001	:	szErr = "User buffer not large enough to hold data."; break;
				case -10002	:	szErr = "The requested manufacturer DLL does not exist on your system."; break;
				case -10003	:	szErr = "Port is valid but cannot be opened because it is in use."; break;
				case -10004	:	szErr = "Operation not completed within specified timeout period."; break;
				case -10005	:	szErr = "Not a valid index."; break;
				case -10006	:	szErr = "The serial reference is not valid"; break;
				case -10007	:	szErr = "Could not find the error description for this error code"; break;
				case -10008	:	szErr = "Requested baud rate not supported by this interface."; break;
				case -10099	:	szErr = "Function does not exist in the manufacturer;s library"; break;
				default	:	szErr = "Unknown error"; break;
			}
			Debug.Print("SiliconME error : {0}", szErr);
		}

		/// <summary>
		/// Stops the grab thread before freeing memory, so the thread's final GrabAcquisitionStop
		/// still sees valid handles. It frees the grabber handle as well as the DMA memory, so m_fg
		/// is null afterwards.
		/// </summary>
		protected unsafe Boolean ReleaseImageStream() {
			StopGrabThread();

			if ( m_FgDmaMem != null ) {
				Fg_FreeMemEx( m_fg, m_FgDmaMem );
			}
			m_FgDmaMem = null;
			if ( m_fg != null ) {
				Fg_FreeGrabber( m_fg );
			}
			m_fg = null;

			m_bSetupImageStream = false;

			return( true ) ;
		}

		/// <summary>
		/// Copies up to dwNbrImageToGet packed images from the newest grabbed frame into imageBuff.
		/// Line info goes into infoBuff when that pointer is non-null. On success qwImageCount
		/// receives the grabber frame number. When too many frames have passed since that frame, it
		/// returns false and sets *bMusTry. The copy itself runs outside the lock.
		/// </summary>
		protected unsafe Boolean InternalGrab(
				IntPtr imageBuff, IntPtr infoBuff, UInt32 timeout,
				IntPtr pqwimageTime, ref UInt64 qwImageCount,
				UInt32 dwNbrImageToGet, Boolean* bMusTry) {
			Int32 nFrameIndex, nLost;
			*bMusTry = false;
			qwImageCount = 0;

			if ( !m_bIsConnected || !m_bSetupImageStream || m_fg == null ) {
				return( false ) ;
			}
			// A null image buffer or a request for zero images fails before any waiting.
			if ( imageBuff.ToPointer() == null || dwNbrImageToGet == 0 ) {
				return( false ) ;
			}

			// do we have some frame to read ?
			if ( !m_eventGrabImage.WaitOne( (Int32)timeout ) ) {
				// The timeout is cast to Int32, so UInt32.MaxValue becomes -1, which makes WaitOne
				// wait without limit.
				return( false ) ;
			}

			nFrameIndex = 0 ;
			Int32 nOffset = 0;
			Int32 nPacketStart = 0, nCount = 0;
			Byte* pFgDmaMem = null;

			// lock current buffer for reading
			if ( !Monitor.TryEnter( m_MonitorGrab, 1000 ) ) {
				Debug.Print( "SiliconME grab : can't lock m_MonitorGrab !" ) ;
				return( false ) ;
			}
			try {

				nFrameIndex = m_nCurrGrabBufferIndex;
				// Resetting here consumes the signal; it is set again below only if this buffer
				// still has packets left.
				m_eventGrabImage.Reset();
				if ( nFrameIndex < 0 || nFrameIndex >= m_parpRawBuffer.Length ) {
					return( false ) ;
				}
				if ( m_parpRawBuffer[nFrameIndex].status != GrabBufferStatus.Grabbed ) {
					return( false ) ;
				}
				// Locked keeps PushGrabRawBuffer from freeing or reusing this slot while its data
				// is copied after the lock is released.
				m_parpRawBuffer[nFrameIndex].status = GrabBufferStatus.Locked;
	 
				// get grabbed frame id
				nOffset = m_parpRawBuffer[nFrameIndex].nFrameIndex;
				nCount = m_parpRawBuffer[nFrameIndex].nPacketAvailable;
				nPacketStart = m_parpRawBuffer[nFrameIndex].nPacketOffset;
				// A slot with no packets left is returned to Free and the call fails.
				if ( nCount <= 0 ) {
					m_parpRawBuffer[nFrameIndex].status = GrabBufferStatus.Free ;
					m_parpRawBuffer[nFrameIndex].nFrameIndex = 0 ;
					return( false ) ;
				}

				// get to the framegrabber dma mem
				pFgDmaMem = (Byte*)Fg_getImagePtrEx( m_fg, nOffset, m_FgPort, m_FgDmaMem );	
				// A null pointer means the grabber no longer holds this frame, so the slot is
				// freed rather than read.
				if ( pFgDmaMem == null ) {
					// video frame is no longer in FG dma fifo...
					m_parpRawBuffer[nFrameIndex].status = GrabBufferStatus.Free ;
					m_parpRawBuffer[nFrameIndex].nFrameIndex = 0 ;
					return( false ) ;
				}

				m_LastModifiedBuffer = null;
			}
			finally {
				Monitor.Exit( m_MonitorGrab ) ;
			}

			// Bytes per pixel, rounding the bit depth up to whole bytes: 8 bits give (7/8)+1 = 1,
			// and 12 or 16 bits give 2.
			Int32 nBpp = (Int32)((m_nBitDepth - 1) / 8) + 1;
			// Takes the least of the request, the packets left and the packet count, e.g. 5
			// requested with 3 left and 4 per frame gives 3.
			Int32 nNbrImageToGet = Math.Min( (Int32)dwNbrImageToGet, Math.Min( nCount, (Int32)m_nPacketCount ) ) ;
			// Size of one image in the caller buffer, e.g. 640 x 480 at 2 bytes gives 614400
			// bytes.
			Int32 n = m_sizeImage.Width * m_sizeImage.Height * nBpp;
			Int32 nFrameSize = m_sizeImage.Width * nBpp ;

			// copy frame lines for nNbrImageToGet frames
			// fg dma memory is organized as follow :
			//  m_sizeImage.Height videoframe line, then optionnal m_nLineInfoLineCount data line
			for ( int nFrame = 0 ; nFrame < nNbrImageToGet ; ++nFrame ) {

				// copy frame lines
				Byte *pSrc = pFgDmaMem + (nPacketStart + nFrame) * nFrameSize * (m_sizeImage.Height + (Int32)m_nLineInfoLineCount);
				// Each packet in DMA memory spans Height plus m_nLineInfoLineCount rows. With 640
				// pixels at 2 bytes, 480 rows and 2 info rows, the stride is 1280*482 = 616960
				// bytes, and packet start 1 begins there.
				Byte *pDst = (Byte*)imageBuff.ToPointer() + nFrame * n ;
				memcpy( pDst, pSrc, (UIntPtr)(UInt32)n ) ;

				// do we want line info per image ?
				if ( infoBuff.ToPointer() != null && m_nLineInfoLineCount > 0 ) {
					// Line info starts right after the packet's video rows, and the caller's info
					// buffer is packed at m_nLineInfoSize*nBpp bytes per image.
					pSrc = pSrc + nFrameSize * m_sizeImage.Height ;
					pDst = (Byte*)infoBuff.ToPointer() + nFrame * (Int32)m_nLineInfoSize * nBpp;
					memcpy( pDst, pSrc, (UIntPtr)(m_nLineInfoSize * (UInt32)nBpp) ) ;
				}
			}

			Boolean bOk = true ;

			// The second lock publishes how many packets were consumed, so the grab thread sees
			// consistent offsets and counts.
			if ( !Monitor.TryEnter( m_MonitorGrab, 1000 ) ) {
				Debug.Print( "SiliconME grab : can't lock m_MonitorGrab !" ) ;
				bOk = false ;
			}

			try {
				// Next image to get is ahead of nNbrImageToGet
				m_parpRawBuffer[nFrameIndex].nPacketOffset += nNbrImageToGet ;
				// Available for read is decreased by nNbrImageToGet
				m_parpRawBuffer[nFrameIndex].nPacketAvailable -= nNbrImageToGet ;

				// current frame is fully read, return it to the free buffer list
				if ( m_parpRawBuffer[nFrameIndex].nPacketAvailable <= 0 ) {
					// A fully read slot becomes Free; otherwise it goes back to Grabbed and the
					// event is set, so the next call can read the remaining packets without
					// waiting for a new frame.
					m_parpRawBuffer[nFrameIndex].status = GrabBufferStatus.Free ;
					m_parpRawBuffer[nFrameIndex].nFrameIndex = 0 ;
				} else {
					m_parpRawBuffer[nFrameIndex].status = GrabBufferStatus.Grabbed ;
					m_eventGrabImage.Set() ;
				}

				// return transfered image count
				qwImageCount = (UInt64)nOffset;

				// report too many lost frames to the caller
				Int32 nTransfered = Fg_getStatusEx( m_fg, 60, 0, m_FgPort, m_FgDmaMem);
				// nLost is the grabber's status count minus this buffer's frame number. With four
				// buffers, any value above 2 makes the call fail with *bMusTry set.
				nLost = nTransfered - nOffset;
				if ( nLost < 0 ) {
					nLost += Int32.MinValue ;
				}
				if ( nLost > m_parpRawBuffer.Length - 2 ) {
					*bMusTry = true;
					return( false ) ;
				}
			}
			finally {
				// Exit only when TryEnter succeeded, because Monitor.Exit throws
				// SynchronizationLockException on a lock the thread does not hold.
				if ( bOk ) {
					Monitor.Exit( m_MonitorGrab ) ;
				}
			}
			return( true ) ;
		}

		/// <summary>
		/// Marks every slot Free and restarts at index 0 before starting the highest-priority
		/// thread, so no stale frame from an earlier stream can be read.
		/// </summary>
		protected void StartGrabThread() {
			int nBuff ;

			// Start grabbing thread
			m_eventGrabImage.Reset();

			Debug.Print( "SiliconME start grab thread" );
			for ( nBuff = 0 ; nBuff < m_parpRawBuffer.Length ; ++nBuff ) {
				m_parpRawBuffer[nBuff].status = GrabBufferStatus.Free ;
				m_parpRawBuffer[nBuff].nFrameIndex = 0 ;
			}
			m_CloseGrabThread = false;
			m_nCurrGrabBufferIndex = 0 ;
			m_GrabThread = new Thread( GrabThread );
			m_GrabThread.Priority = ThreadPriority.Highest ;
			m_GrabThread.Name = "VALVOBEX SiliconME image grabber" ;
			m_GrabThread.Start( null );
		}

		/// <summary>
		/// Raises the stop flag and waits up to 5 seconds before Abort; exceptions from joining or
		/// aborting are swallowed. The event is reset so no reader wakes for a frame from the
		/// stopped stream.
		/// </summary>
		protected void StopGrabThread() {
			if ( m_GrabThread != null ) {
				Debug.Print( "SiliconME stop grab thread" );
				m_CloseGrabThread = true;
				try {
					if ( !m_GrabThread.Join( 5000 ) ) {
						m_GrabThread.Abort();
					}
				}
				catch(Exception) {
				}
				m_GrabThread = null;
				m_eventGrabImage.Reset();
			}
		}

		/// <summary>
		/// Runs the acquisition loop until m_CloseGrabThread is set. Each frame number the grabber
		/// reports is pushed into a free slot under the lock, then the reader is signalled.
		/// Acquisition is stopped once when the loop ends.
		/// </summary>
		protected unsafe void GrabThread( Object id ) {
			Debug.Print( "SiliconME grab thread starting." );

			if ( m_fg == null || m_FgDmaMem == null ) {
				Debug.Print( "SiliconME grab thread error : image not setupped !" );
				Debug.Print( "SiliconME grab thread terminated." );
				return ;
			}

			// When starting acquisition fails, the thread still calls stop before exiting, so the
			// grabber is not left half started.
			if ( !GrabAcquisitionStart() ) {
				GrabAcquisitionStop() ;
				Debug.Print( "SiliconME grab thread terminated." );
				return;
			}

			int consecutiveGrabFail = 0x00;
			Exception GrabException = null;

			while ( !m_CloseGrabThread ) {
				try {
					// wait to the next available frame
					int nFrame = Fg_getImageEx( m_fg, 240, 0, m_FgPort, 1000, m_FgDmaMem );
					// A negative result means no frame arrived; it counts toward the failure pause
					// below.
					if ( nFrame >= 0 ) {

						Boolean lbFrameEnqueued = false ;

						if ( Monitor.TryEnter( m_MonitorGrab, 1000 ) ) {
							try {
								// get access to current DMA frame
								m_LastModifiedBuffer = (Byte*)Fg_getImagePtrEx( m_fg, nFrame, m_FgPort, m_FgDmaMem );	
								// The frame is queued under the same lock InternalGrab uses, so a
								// reader never sees a slot half updated.
								lbFrameEnqueued = PushGrabRawBuffer( nFrame );
								if ( lbFrameEnqueued ) {
									m_eventGrabImage.Set() ;
								}
							}
							finally {
								Monitor.Exit( m_MonitorGrab ) ;
							}
						} else {
							Debug.Print( "SiliconME grab thread : can't lock m_MonitorGrab !" ) ;
						}
						// no buffer available ? => pause after repeated failures
						if ( lbFrameEnqueued ) {
							consecutiveGrabFail = 0 ;
						}
						if ( !lbFrameEnqueued ) {
							++consecutiveGrabFail ;
							// After 21 failures in a row the thread sleeps 100 ms and resets the
							// counter, so it does not spin while frames stop or all buffers are
							// busy.
							if ( consecutiveGrabFail > 20 ) {
								consecutiveGrabFail = 0 ;
								Thread.Sleep( 100 ) ;
								continue ;
							}
						}

					} else {
						// no active grabbing ? => pause after repeated failures
						++consecutiveGrabFail ;
						if ( consecutiveGrabFail > 20 ) {
							consecutiveGrabFail = 0 ;
							Thread.Sleep( 100 ) ;
							continue ;
						}
					}
				} catch ( Exception e ) {
					GrabException = e ;
					object[] args = new object[] { GrabException };
					Debug.Print( "SiliconME grab thread exception : {0}", args ) ;
				}
			}
			GrabAcquisitionStop() ;
			Debug.Print( "SiliconME grab thread terminated." );
		}


		/// <summary>
		/// Runs on the grab thread with m_MonitorGrab held. It records nFrameIndex in a Free slot
		/// with a full packet count and makes that slot current. It returns false only when no slot
		/// is Free.
		/// </summary>
		protected Boolean PushGrabRawBuffer( Int32 nFrameIndex ) {

			// full opened buffer are now free for reading
			for ( int nCheck = 0 ; nCheck < m_parpRawBuffer.Length ; ++nCheck ) {
				// Unread Grabbed slots are dropped so the newest frame replaces them; a Locked
				// slot being copied is left untouched.
				if ( m_parpRawBuffer[nCheck].status == GrabBufferStatus.Grabbed ) {
					m_parpRawBuffer[nCheck].status = GrabBufferStatus.Free ;
					m_parpRawBuffer[nCheck].nFrameIndex = 0 ;
				}
			}

			Int32 nGrabBufferIndex = -1 ;
			for ( int nBuff = 0 ; nBuff < m_parpRawBuffer.Length ; ++nBuff ) {
				// use the next buffer available in the memory for more cache efficiency
				Int32 nNext = (m_nCurrGrabBufferIndex + 1 + nBuff) % m_parpRawBuffer.Length;
				// The search starts after the current slot and wraps, e.g. with current 1 of 4 it
				// checks 2, 3, 0, then 1.
				if ( m_parpRawBuffer[nNext].status == GrabBufferStatus.Free ) {
					nGrabBufferIndex = nNext;
					break;
				}
			}

			// no more buffer available ? let the grabbing fails
			if ( nGrabBufferIndex == -1 ) {
				return( false ) ;
			}

			// set buffer status
			m_parpRawBuffer[nGrabBufferIndex].nFrameIndex = nFrameIndex ;
			m_parpRawBuffer[nGrabBufferIndex].nPacketOffset = 0;
			m_parpRawBuffer[nGrabBufferIndex].nPacketAvailable = (Int32)m_nPacketCount ;
			m_parpRawBuffer[nGrabBufferIndex].status = GrabBufferStatus.Grabbed ;
			m_nCurrGrabBufferIndex = nGrabBufferIndex ;
			return( true ) ;
		}


		/// <summary>
		/// Starts acquisition on m_FgPort into m_FgDmaMem. It fails when either handle is null or
		/// the library returns a negative code, and then prints the grabber's error text.
		/// </summary>
		protected unsafe Boolean GrabAcquisitionStart() {
			Int32 nRes;

			if ( m_FgDmaMem == null || m_fg == null ) {
				return( false ) ;
			}

			// start the framegrabber
			nRes = Fg_AcquireEx( m_fg, m_FgPort, -1, 1, m_FgDmaMem );
			if ( nRes < 0 ) {
				SByte *p = Fg_getLastErrorDescription( m_fg ) ;
				object[] args = new object[] { new string( p ) } ;
				Debug.Print( "SiliconME GrabAcquisitionStart error : {0}", args ) ;
				return( false ) ;
			}
			return( true ) ;
		}


		/// <summary>
		/// Stops acquisition and prints any negative result from the grabber. It still returns true
		/// then, and returns false only when a handle is already null.
		/// </summary>
		protected unsafe Boolean GrabAcquisitionStop() {
			Int32 nRes;

			if ( m_FgDmaMem == null || m_fg == null ) {
				return( false ) ;
			}

			// stop the framegrabber
			nRes = Fg_stopAcquireEx( m_fg, m_FgPort, m_FgDmaMem, 0 );
			if ( nRes < 0 ) {
				SByte *p = Fg_getLastErrorDescription( m_fg ) ;
				object[] args = new object[] { new string( p ) } ;
				Debug.Print( "SiliconME GrabAcquisitionStop error : {0}", args ) ;
			}

			return( true ) ;
		}

		#region IDispose
		/// <summary>
		/// Native handles, the thread and the buffers are released through CleanUp only when
		/// disposing is true.
		/// </summary>
		protected virtual void Dispose(Boolean disposing) {
			if ( disposing ) {
				CleanUp() ;
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize( this );
		}

		#endregion
	}
}
