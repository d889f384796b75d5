namespace Valvobex.Cronos.IR.Formats
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Linq;
	using System.Xml.Linq;
	
	using System.Collections.Generic;	
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Runtime.ExceptionServices;

	using Valvobex.Utilities;
	using Valvobex.IRSdk;


	using Valvobex.Cronos.Common;

	/// <summary>
	/// Represents a disposable IR camera frame.
	/// </summary>
	public partial class JpegFrame : IFrame, IDefaultImage, IGPS, IMarkers, ISketch, IExif, IDisposable
	{
		///////////////////////////////////////////////////////////////////////
		#region INITIALIZE OBJECT

		/// <summary>
		/// Indicates, if <see cref="Clear"/> has been called.
		/// </summary>
		private bool _disposed = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="JpegFrame"/> class.
		/// </summary>
		/// <param name="iio">The COM Pointer to irsdk/IIO</param>
		/// <param name="exif">An Exif structure.</param>
		/// <param name="commonFrameSettings">The common frame settings.</param>
		/// <param name="sync">The image sync.</param>
		public unsafe JpegFrame(Valvobex.IRSdk.IO.IIO* iio, Valvobex.IRSdk.IO.Exif.IExif* exif, ICommonFrameSettings commonFrameSettings, ImageSync sync)
		{
			_iio = iio;
			_exif = exif;
			_frameMetaData = new XElement(XNames.SourceInfoXName);
			_gpsInfo = new GPSInfo();
			_lineMarkers = null;
			_spotMarkers = null;
			_areaMarkers = null;
			_commonFrameSettings = commonFrameSettings;
			_sync = sync;
			_externalPixels = null;
			_dcimageOverlay = new DCImageOverlay(iio);
			// The frame starts out assuming the source has the FovF tag until the loader clears
			// the flag.
			m_bHasFovf = true;
		}//ctor

		/// <summary>
		/// The COM Pointer to irsdk/IIO
		/// </summary>
		private unsafe Valvobex.IRSdk.IO.IIO* _iio = null;

		/// <summary>
		/// The COM Pointer to Valvobex.IRSdk.IO.Exif
		/// </summary>
		private unsafe Valvobex.IRSdk.IO.Exif.IExif* _exif = null;

		/// <summary>
		/// The meta data.
		/// </summary>
		private XElement _frameMetaData = null;

		/// <summary>
		/// Offscreen graphics.		
		/// </summary>
		private Graphics _offscreenGraphics = null;

		/// <summary>
		/// Offscreen buffer.		
		/// </summary>
		private Bitmap _offscreenBitmap = null;

		/// <summary>
		/// Image size.		
		/// </summary>
		private Size _imageSize = new Size();

		/// <summary>
		/// Gps instance (behind <see cref="IGPS"/>).
		/// </summary>
		private GPSInfo _gpsInfo = null;

		/// <summary>
		/// Line markers instance (which contains a list).
		/// </summary>
		private List<ILineMarker> _lineMarkers = null;

		/// <summary>
		/// Spot markers instance (which contains a list).
		/// </summary>
		private List<ISpotMarker> _spotMarkers = null;

		/// <summary>
		/// Area markers instance (which contains a list).
		/// </summary>
		private List<IAreaMarker> _areaMarkers = null;
		#endregion
		///////////////////////////////////////////////////////////////////////
		#region OTHER STUFF

		/// <summary>
		/// The viewing loading settings.
		/// </summary>
		private ICommonFrameSettings _commonFrameSettings = null;

		/// <summary>
		/// A thread sync unit.
		/// </summary>
		private ImageSync _sync = null;

		/// <summary>
		/// External pixels.
		/// </summary>
		private IPixels _externalPixels = null;
		#endregion
		///////////////////////////////////////////////////////////////////////
		#region V1.01

		/// <summary>
		/// In-memory access to the DC overlay. Stored in METADATA.
		/// </summary>
		private DCImageOverlay _dcimageOverlay = null;

		/// <summary>
		/// Flag indicating if the source file has the FovF TagId
		/// </summary>
		private bool m_bHasFovf = false;
		#endregion
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Gets or sets the viewing load settings.
		/// </summary>
		/// <value>
		/// The <see cref="ICommonFrameSettings"/> interface instance.
		/// </value>
		public virtual ICommonFrameSettings CommonFrameSettings
		{
			get
			{
				return _commonFrameSettings; 
			}//get
			set
			{
				_commonFrameSettings = value;
			}//set
		}//CommonFrameSettings

		/// <summary>
		/// Gets the frame index in the frame collection for this instance.
		/// </summary>
		/// <value>The frame index.</value>
		public virtual int Index
		{
			get
			{
				// A still image frame is always at index 0.
				return 0;
			}
		}//Index

		/// <summary>
		/// Gets the offset time used to avoid timezone corrections.
		/// </summary>
		/// <value>The creation time offset.</value>
		public virtual TimeSpan CreationTimeOffset
		{
			get
			{
				return TimeSpan.Zero;
			}
		}//CreationTimeOffset

		/// <summary>
		/// Lock back buffer from writing.
		/// </summary>
		public virtual void LockWrite()
		{
			_sync.LockWrite();
		}//LockWrite

		/// <summary>
		/// Unlock back buffer.
		/// </summary>
		public virtual void UnlockWrite()
		{
			_sync.UnlockWrite();
		}//UnlockWrite

		/// <summary>
		/// Lock front and back buffer from reading and writing.
		/// </summary>
		public virtual void Lock()
		{
			_sync.Lock();
		}//Lock

		/// <summary>
		/// Unlock front and back buffer.
		/// </summary>
		public virtual void Unlock()
		{
			_sync.Unlock();
		}//Unlock
		
		/// <summary>
		/// Saves the frame to stream.
		/// </summary>
		/// <param name="stream">The handle to save to.</param>
		/// <param name="thumbnail">The thumbnail.</param>
		public virtual unsafe void Save(Stream stream, Bitmap thumbnail)
		{
			// Only the thumbnail is written, as JPEG; frame data and metadata are not saved, and a
			// null thumbnail throws.
			thumbnail.Save(stream, ImageFormat.Jpeg);
		}//Save

		/// <summary>
		/// Request exclusive write access.
		/// </summary>
		public virtual unsafe void LockPixelData()
		{
			// Without an attached external buffer, locking and unlocking do nothing.
			if (_externalPixels != null)
			{
				_externalPixels.LockPixelData();
			}//if
		}//LockPixelData

		/// <summary>
		/// Release exclusive write access.
		/// </summary>
		public virtual unsafe void UnlockPixelData()
		{
			if (_externalPixels != null)
			{
				_externalPixels.UnlockPixelData();
			}//if
		}//UnlockPixelData

		/// <summary>
		/// Attach an external pixel buffer.
		/// </summary>
		/// <param name="pix">An <see cref="IPixels"/> implemetation instance.</param>
		public virtual unsafe void Attach(IPixels pix)
		{
			_externalPixels = pix;
		}//Attach

		/// <summary>
		/// Detach an external pixel buffer.
		/// Use internal pixel buffer.
		/// </summary>
		public virtual unsafe void Detach()
		{
			_externalPixels = null;
		}//Detach

		/// <summary>
		/// Gets a value indicating whether this instance has valid GPS values.
		/// </summary>
		/// <value>
		///	<c>True</c> if valid; otherwise, <c>false</c>.
		/// </value>
		public virtual bool IsValid
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				GPSInfo gpsInfo = _gpsInfo;
				// A missing GPS object counts as invalid rather than throwing, but the other GPS
				// getters dereference it and throw once Clear has set it to null.
				return gpsInfo != null ? gpsInfo.IsValid : false;
			}
		}//IsValid

		/// <summary>
		/// Gets the latitude ref. This has to do with JPEG and Exif.
		/// </summary>
		/// <value>The latitude ref.</value>
		public virtual unsafe string LatitudeRef
		{
			get
			{
				return _gpsInfo.LatitudeRef;
			}
		}

		/// <summary>
		/// Gets the latitude.
		/// </summary>
		/// <value>The latitude.</value>
		public virtual unsafe double Latitude
		{
			get
			{
				return _gpsInfo.Latitude;
			}
		}

		/// <summary>
		/// Gets the longitude ref. This has to do with JPEG and Exif.
		/// </summary>
		/// <value>The longitude ref.</value>
		public virtual unsafe string LongitudeRef
		{
			get
			{
				return _gpsInfo.LongitudeRef;
			}
		}

		/// <summary>
		/// Gets the longitude.
		/// </summary>
		/// <value>The longitude.</value>
		public virtual unsafe double Longitude
		{
			get
			{
				return _gpsInfo.Longitude;
			}
		}

		/// <summary>
		/// Gets the altitude ref. This has to do with JPEG and Exif.
		/// </summary>
		/// <value>The altitude ref.</value>
		public virtual unsafe long AltitudeRef
		{
			get
			{
				return _gpsInfo.AltitudeRef;
			}
		}

		/// <summary>
		/// Gets the altitude.
		/// </summary>
		/// <value>The altitude.</value>
		public virtual unsafe double Altitude
		{
			get
			{
				return _gpsInfo.Altitude;
			}
		}

		/// <summary>
		/// Gets the timestamp.
		/// </summary>
		/// <value>The timestamp.</value>
		public virtual unsafe long Time
		{
			get
			{
				return _gpsInfo.Timestamp;
			}
		}

		/// <summary>
		/// Gets the DOP.
		/// </summary>
		/// <value>The DOP.</value>
		public virtual unsafe double DOP
		{
			get
			{
				return _gpsInfo.Dop;
			}
		}

		/// <summary>
		/// Gets the satellites.
		/// </summary>
		/// <value>The satellites.</value>
		public virtual unsafe string Satellites
		{
			get
			{
				return _gpsInfo.Satellites;
			}
		}

		/// <summary>
		/// Gets the map datum.
		/// </summary>
		/// <value>The map datum.</value>
		public virtual unsafe string MapDatum
		{
			get
			{
				return _gpsInfo.MapDatum;
			}
		}

		/// <summary>
		/// Gets the line markers.
		/// </summary>
		/// <value>The line markers.</value>
		public virtual List<ILineMarker> LineMarkers
		{
			get
			{
				// Marker lists are created on first access, so these getters never return null
				// while the frame is alive.
				if (_lineMarkers == null)
				{
					_lineMarkers = new List<ILineMarker>();
				}//if
				return _lineMarkers;
			}
		}

		/// <summary>
		/// Gets the spot markers.
		/// </summary>
		/// <value>The spot markers.</value>
		public virtual List<ISpotMarker> SpotMarkers
		{
			get
			{
				if (_spotMarkers == null)
				{
					_spotMarkers = new List<ISpotMarker>();
				}//if
				return _spotMarkers;
			}
		}

		/// <summary>
		/// Gets the area markers.
		/// </summary>
		/// <value>The area markers.</value>
		public virtual List<IAreaMarker> AreaMarkers
		{
			get
			{
				if (_areaMarkers == null)
				{
					_areaMarkers = new List<IAreaMarker>();
				}//if
				return _areaMarkers;
			}
		}

		/// <summary>
		/// Clears all CLR and COM structures.
		/// </summary>
		/// <param name="disposing">if set to <c>true</c> [disposing].</param>
		protected void Clear([MarshalAs(UnmanagedType.U1)]bool disposing)
		{
			// Clear runs once; later calls do nothing, even with a different disposing value.
			if (!_disposed)
			{
				try
				{
					// On the finalizer path no managed objects are touched, since they may already
					// have been collected.
					if (disposing)
					{
						if (_frameMetaData != null)
						{
							// Each field is disposed only if its runtime type implements
							// IDisposable, then set to null either way.
							IDisposable disp = _frameMetaData as IDisposable;
							if (disp != null)
							{
								disp.Dispose();
							}//if
							_frameMetaData = null;
						}//if

						if (_offscreenGraphics != null)
						{
							_offscreenGraphics.Dispose();
							_offscreenGraphics = null;
						}//if

						if (_offscreenBitmap != null)
						{
							_offscreenBitmap.Dispose();
							_offscreenBitmap = null;
						}//if

						if (_pixels != IntPtr.Zero)
						{
							Marshal.FreeHGlobal(_pixels);
							_pixels = IntPtr.Zero;
						}//if

						if (_gpsInfo != null)
						{
							IDisposable disp = _gpsInfo as IDisposable;
							if (disp != null)
							{
								disp.Dispose();
							}//if
							_gpsInfo = null;
						}//if

						if (_lineMarkers != null)
						{
							IDisposable disp = _lineMarkers as IDisposable;
							if (disp != null)
							{
								disp.Dispose();
							}//if
							_lineMarkers = null;
						}//if

						if (_spotMarkers != null)
						{
							IDisposable disp = _spotMarkers as IDisposable;
							if (disp != null)
							{
								disp.Dispose();
							}//if
							_spotMarkers = null;
						}//if

						if (_areaMarkers != null)
						{
							IDisposable disp = _areaMarkers as IDisposable;
							if (disp != null)
							{
								disp.Dispose();
							}//if
							_areaMarkers = null;
						}//if
					}//if
				}//try
				finally
				{
				}//finally
				// The object is marked disposed even when only the finalizer path ran.
				_disposed = true;
			}//if
		}//Clear

		/// <summary>
		/// Gets or sets the GPS meta data.
		/// </summary>
		/// <value>The GPS info.</value>
		internal GPSInfo GPSInfo
		{
			set
			{
				_gpsInfo = value;
			}//set

			get
			{
				return _gpsInfo;
			}//get
		}//GPSInfo

		/// <summary>
		/// Sets a value indicating whether [has FovF].
		/// </summary>
		/// <value><c>true</c> if [has FovF]; otherwise, <c>false</c>.</value>
		internal bool HasFovF
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_bHasFovf;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_bHasFovf = value;
			}//set
		}//HasFovF
	
		/// <summary>Destructor.</summary>
		~JpegFrame()
		{
			Dispose(false);
		}//dtor

		/// <summary>Cleans up unmanaged resources.</summary>
		/// <param name="disposing">
		/// false if we are running the destructor (finalize) as a result of non-deterministic cleanup,
		/// true if we are running from Dispose().</param>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
		{
			if (disposing)
			{
				//managed calls here
				Clear(true);

				// Don't call this for a managed caller because we are passing the responsibility over to the GC.
				// If we where GC'ing, we wouldn't have had a reason to call Dispose.
				GC.SuppressFinalize(this);
			}
			else
			{
				//unmanaged calls go here
				Clear(false);
			}
		}//Dispose

		/// <summary>
		/// Disposes the specified object.
		/// </summary>
		/// <remarks>
		/// Call this for deterministic cleanup. It can be called by the
		/// user or from this object resides within its owner in the dispose stage.
		/// </remarks>
		public void Dispose()
		{
			// The finalizer is suppressed so Clear is not entered again from the finalizer thread.
			Dispose(true);
			GC.SuppressFinalize(this);
		}//Dispose
	}//JpegFrame
}//namespace
