namespace Valvobex.Cronos.IR.Formats
{
	using System;
	using System.IO;
	using System.Drawing;
	using System.Xml.Linq;

	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Runtime.ExceptionServices;

	using Valvobex.Utilities;
	using Valvobex.IRSdk;

	using Valvobex.Cronos.Isotherms;
	using Valvobex.Cronos.SegmentationTools;



	using Valvobex.Cronos.Measurements;

	using Valvobex.Cronos.Common;

	/// <summary>
	/// An image format for accessing irsdk/image.
	/// </summary>
	public partial class IRSDK_Format : IDisposable, IFormat, IFormat3, IFormat4, IFormat8, ISerializeApplicationData
	{
		/// <summary>
		/// Indicates, if <see cref="Dispose()"/> has been called.
		/// </summary>
		private bool _disposed = false;

		///////////////////////////////////////////////////////////////////////
		#region COM OBJECTS

		/// <summary>
		/// Occurs when the available units may have changed.
		/// </summary>
		public virtual event EventHandler<EventArgs> AvailableUnitsMayHaveChanged;

		/// <summary>A stream handle.</summary>
		private Stream _stream = null;
		/// <summary>A pointer to the irsdk/GmbIO : irsdk/IIO COM object.</summary>
		private unsafe Valvobex.IRSdk.IIRSDKPtr* _irsdk = null;
		/// <summary>A pointer to the irsdk/IImage COM object.</summary>
		private unsafe Valvobex.IRSdk.IImage* _image = null;
		#endregion
		///////////////////////////////////////////////////////////////////////
		#region OTHER FILE INFO	

		 /// <summary>
		/// An identity for vanilla irsdk/IRSDK_Format.
		/// THV500 streams have their own identity.
		/// </summary>
		private string _ID = "B7275980-5874-4271-B462-796F169DC607;IR;IRSDK";

		/// <summary>
		/// Which irsdk/IRSDK_Format layout.
		/// Corresponds to source_info.imageType attribute in ImageDescription.
		/// </summary>
		private global::MTX_IRIMG _imageType;

		/// <summary>
		/// Number of frames.
		/// One frame for images and more than one for sequences are allowed where sequences are multi-frame images.
		/// </summary>
		private int _numFrames = 0;

		/// <summary>
		/// Frame index of current frame.
		/// </summary>
		private int _currentFrameIndex = 0;

		/// <summary>
		/// The size in bytes of the first frame.
		/// </summary>		
		private int _frameSize1 = 0;

		/// <summary>
		/// The size in bytes of all frames exept the first.
		/// </summary>
		private int _frameSize2 = 0;

		/// <summary>
		/// Size list of frames when available.
		/// </summary>
		private List<long> _frameSizeList = new List<long>();

		/// <summary>
		/// Offset list of frames when available.
		/// </summary>
		private List<long> _offsetList = new List<long>();
		#endregion
		///////////////////////////////////////////////////////////////////////
		#region FRAMES

		/// <summary>
		/// The current loading settings.
		/// </summary>		
		private ICommonFrameSettings _commonFrameParameters = null;

		/// <summary>
		/// If the current frame needs to be reloaded.
		/// </summary>
		private bool _needToLoadData = false;

		/// <summary>
		/// When true, means that the .NET classes
		/// need to load itself from the unmanaged layer.
		/// </summary>
		private bool _loadFromImage = false;

		/// <summary>
		/// The current frame.
		/// </summary>
		private Frame _frame = null;

		/// <summary>
		/// A thread sync unit.
		/// </summary>
		private ImageSync _sync = null;
		#endregion		
		///////////////////////////////////////////////////////////////////////
		#region CACHING
	
		/// <summary>Temporary cache for the current palette.</summary>
		private Valvobex.Cronos.Palette _palette = null;

		/// <summary>Temporary cache for isotherms.</summary>
		private Valvobex.Cronos.Isotherms.Isotherms _isotherms = null;

		/// <summary>Temporary cache for alarms.</summary>
		private List<IAlarm> _alarms = null;

		/// <summary>Temporary cache for text comments.</summary>
		private Dictionary<string, string> _textComments = null;

		/// <summary>Temporary cache for measurements.</summary>
		private Valvobex.Cronos.Measurements.Measurements _measurements = null;

		/// <summary>Temporary cache for segmentation tools.</summary>
		private Valvobex.Cronos.SegmentationTools.SegmentationTools _segmentationTools = null;

		/// <summary>Temporary cache for fusion.</summary>
		private Fusion _fusion = null;

		/// <summary>Temporary cache for gps.</summary>
		private GPSInfo _gpsInfo = null;

		/// <summary>Temporary cache for delta collection.</summary>
		private DeltaTCollection _deltas = null;

		/// <summary>Temporary cache for line markers.</summary>
		private List<ILineMarker> _lineMarkers = null;

		/// <summary>Temporary cache for spot markers.</summary>
		private List<ISpotMarker> _spotMarkers = null;

		/// <summary>Temporary cache for area markers.</summary>
		private List<IAreaMarker> _areaMarkers = null;

		/// <summary>Temporary cache for histogram data.</summary>
		private unsafe Valvobex.Utilities.HistogramTable* _histogramData = null;
		#endregion
		///////////////////////////////////////////////////////////////////////
		#region EXTRACT THINGS

		/// <summary>Used as a temporary frame buffer.</summary>
		private byte[] _frameBuffer = null;

		/// <summary>Used as a temporary threshold video header.</summary>
		private byte[] _thv500Header = null;

		/// <summary>Set to true to abort a saving operation.</summary>
		private bool _abortSavingOperation = false;
		#endregion
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Gets the name/id of the plugin.
		/// </summary>
		public virtual unsafe string Identity
		{
			get
			{
				return _ID;
			}
		}

		/// <summary>
		/// Initializes the plugin with meta data and image data.
		/// </summary>
		/// <param name="data">The buffer serving as a stream.</param>
		/// <param name="offset">The position within the buffer.</param>
		/// <param name="length">The length of the stream.</param>
		/// <param name="loadImageData">if set to <c>true</c> [load data from image].</param>
		public virtual unsafe void Load(byte[] data, int offset, int length, [MarshalAs(UnmanagedType.U1)]bool loadImageData)
		{
			// The caller's filter is saved so a full load can be forced for this call only and
			// restored afterwards.
			LoadParameters save = LoadParameters;
			if (loadImageData)
			{
				// Forcing every load flag and marking the frame dirty makes the unmanaged layer
				// refill all managed caches, not just the ones the current filter selects.
				LoadParameters = LoadParameters.All;
				_needToLoadData = true;
				_loadFromImage = true;
			}//if

			this.Load(data, offset, length);

			// Restore loadign settings
			if (loadImageData)
			{
				// Restored only when it was overridden, so a load without image data never touches
				// the caller's filter.
				LoadParameters = save;
			}//if
		}//Load

		/// <summary>
		/// Opens a backup stream.
		/// </summary>
		/// <param name="stream">A stream object</param>
		public virtual void Open(Stream stream)
		{
			this.Open(stream, stream.Length, 0);
		}//Open
				
		/// <summary>
		/// Saves the current backup stream to a disk.
		/// </summary>
		/// <param name="stream">A stream object</param>
		/// <param name="thumbnail">A thumbnail</param>
		public virtual void Save(Stream stream, Bitmap thumbnail)
		{
			Save(stream);
		}//Save

		/// <summary>
		/// Saves using metadata in <see cref="XElement"/>.
		/// </summary>
		/// <param name="stream">A stream object</param>
		/// <param name="data">The metadata in Xml Element</param>
		/// <remarks>
		/// Save().
		/// </remarks>
		public virtual void Format_Save(Stream stream, XElement data)
		{
			// The metadata element is not used by this path.
			Save(stream);
		}//Save

		/// <summary>
		/// Saves using metadata in <see cref="XElement"/>.
		/// </summary>
		/// <param name="stream">A stream object</param>
		/// <param name="data">The metadata in Xml Element</param>
		/// <remarks>
		/// Save().
		/// </remarks>
		void IFormat.Save(Stream stream, XElement data)
		{
			Format_Save(stream, data);
		}//IFormat.Save

		/// <summary>
		/// Loads the first frame in the frame sequence.
		/// </summary>
		public virtual void First()
		{
			_currentFrameIndex = 0;
			_needToLoadData = true;
		}//First

		/// <summary>
		/// Loads the next frame from frame sequence.
		/// </summary>
		public virtual void Next()
		{
			// Stepping past the last frame is ignored rather than wrapping, so the dirty flag only
			// changes when the index actually moves.
			int currentFrameIndex = _currentFrameIndex;
			if (currentFrameIndex < _numFrames - 1)
			{
				_currentFrameIndex = currentFrameIndex + 1;
				_needToLoadData = true;
			}//if
		}//Next

		/// <summary>
		/// Loads the previous frame from frame sequence.
		/// </summary>
		public virtual void Previous()
		{
			int currentFrameIndex = _currentFrameIndex;
			// At index 0 this is a no-op, so the frame is not reloaded.
			if (currentFrameIndex > 0)
			{
				_currentFrameIndex = currentFrameIndex - 1;
				_needToLoadData = true;
			}//if
		}//Previous

		/// <summary>
		/// Loads the last frame in the current sequence.
		/// </summary>
		public virtual void Last()
		{
			// With zero frames this sets the index to -1; the Frame getter will then index the
			// frame tables out of range and the error is swallowed there.
			_currentFrameIndex = _numFrames - 1;
			_needToLoadData = true;
		}//Last
	
		/// <summary>
		/// Lock the back buffer for writing.
		/// </summary>
		public virtual void LockWrite()
		{
			_sync.LockWrite();
		}//LockWrite

		/// <summary>
		/// Unlock the back buffer.
		/// </summary>
		public virtual void UnlockWrite()
		{
			_sync.UnlockWrite();
		}//UnlockWrite

		/// <summary>
		/// Lock both the front and back buffer.
		/// </summary>
		public virtual void Lock()
		{
			_sync.Lock();
		}//Lock

		/// <summary>
		/// Unlock both the front and back buffer.
		/// </summary>
		public virtual void Unlock()
		{
			_sync.Unlock();
		}//Unlock

		/// <summary>
		/// Appends data to the back buffer possibly used for streaming.
		/// </summary>
		/// <param name="buffer">Data</param>
		/// <param name="offset">Start position</param>
		/// <param name="count">Thenumber of bytes</param>
		/// <returns>Returns true when a swap back buffer is possible.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool UpdateBackBuffer(byte[] buffer, int offset, int count)
		{
			return _sync.UpdateBackBuffer(buffer, offset, count);
		}//UpdateBackBuffer

		/// <summary>
		/// Swaps the back buffer to the front buffer without load the stream.
		/// </summary>
		public virtual void SwapBackBuffer()
		{
		}//SwapBackBuffer

		/// <summary>
		/// Makes a copy of the back buffer into the front buffer and load it (may be locked).
		/// </summary>
		public virtual void Swap()
		{
			try
			{
				//Lock back buffer
				_sync.LockWrite();

				//Get a copy of back buffer
				byte[] buffer = _sync.Swap();
				if (buffer != null)
				{
					int length = buffer.Length;
					// An empty or missing back buffer leaves the current frame unchanged.
					if (length > 0)
					{
						Load(buffer, 0, length);
					}//if
				}//if
			}//try
			finally
			{
				// Released in finally so a failing load cannot leave writers blocked.
				_sync.UnlockWrite();
			}//finally
		}//Swap
	
		/// <summary>
		/// Extracts the frames in Window Media Video format.
		/// </summary>
		/// <param name="markers">Unused</param>
		/// <param name="skipCount">Unused</param>
		/// <param name="preset">Unused</param>
		/// <param name="destination">A destination</param>
		/// <param name="progress">A progress handle</param>
		/// <param name="cropRect">Rectangle for cropping</param>
		public virtual void Extract(Marks[] markers, int skipCount, PresetSettings preset, Stream destination, Action<Progress> progress, Rectangle cropRect)
		{
			InternalExtract(markers, skipCount, preset, destination, progress, cropRect);
		}//Extract

		/// <summary>
		/// Extracts the frames in Window Media Video format.
		/// </summary>
		/// <param name="markers">Unused</param>
		/// <param name="skipCount">Unused</param>
		/// <param name="preset">Unused</param>
		/// <param name="destination">A destination</param>
		/// <param name="progress">A progress handle</param>
		public virtual void Extract(Marks[] markers, int skipCount, PresetSettings preset, Stream destination, Action<Progress> progress)
		{
			InternalExtract(markers, skipCount, preset, destination, progress, Rectangle.Empty);
		}//Extract

		/// <summary>
		/// Cancels a saving operation.
		/// </summary>
		public virtual void CancelSavingOperation()
		{
			_abortSavingOperation = true;			
		}
	
		/// <summary>
		/// Occurs when the available unit may have changed.
		/// </summary>
		event EventHandler<EventArgs> IFormat.AvailableUnitMayHaveChanged
		{
			add
			{
				AvailableUnitsMayHaveChanged += value;
			}
			remove
			{
				AvailableUnitsMayHaveChanged -= value;
			}
		}

		/// <summary>
		/// Gets or sets the index in frame sequence of the frame
		/// that should be read from disk and loaded into the plugin.
		/// </summary>
		public virtual int SelectedIndex
		{
			get
			{
				return _currentFrameIndex;
			}
			set
			{
				// Out-of-range values are ignored silently rather than throwing, and setting the
				// same index again does not force a reload.
				if (value >= 0 &&
					value < _numFrames)
				{
					if (_currentFrameIndex != value)
					{
						_currentFrameIndex = value;
						_needToLoadData = true;
					}//if
				}//if
			}//set
		}//SelectedIndex

		/// <summary>
		/// Gets the number of available frame in frame sequence.
		/// </summary>
		public virtual int Count
		{
			get
			{
				return _numFrames;
			}//get
		}//Count

		/// <summary>
		/// Gets the currently loaded frame.
		/// If the current frame needs to be reloaded first, it is done first.
		/// See also <see cref="ForceReLoad"/>.
		/// </summary>
		public virtual unsafe IFrame Frame
		{
			get
			{
				// Frames are loaded lazily: navigation only marks the frame dirty and the read
				// from the stream happens here on first access.
				if (_needToLoadData)
				{
					Stream stream = _stream;
					if (stream != null)
					{
						// The caller's stream position is saved and put back in finally so reading
						// a frame does not move it.
						long position = stream.Position;
						LockWrite();
						try
						{
							// THV500 streams store one shared header followed by fixed-size
							// frames, so each frame is rebuilt in memory as header plus that
							// frame's bytes before loading.
							if (_ID == "B7275980-5874-4271-B462-796F169DC607;IR;THV500")
							{
								int headerLength = _thv500Header.Length;
								int frameSize = _frameSize1;
								int bufferLength = headerLength + frameSize;
								// Frame data starts after the header; for example with a 512-byte
								// header and 1000-byte frames, frame 2 starts at 2 * 1000 + 512 =
								// 2512.
								long frameOffset = ((long)_currentFrameIndex * frameSize) + headerLength;
								AllocateFrameBuffer(bufferLength);
								byte[] header = _thv500Header;
								Array.Copy(header, _frameBuffer, header.Length);
								_stream.Seek(frameOffset, SeekOrigin.Begin);
								// A zero-byte read (past the end) skips the load and keeps the
								// previous frame data.
								if (_stream.Read(_frameBuffer, headerLength, bufferLength - headerLength) != 0)
								{
									Load(_frameBuffer, 0, bufferLength);
								}
							}
							else
							{
								int frameLength;
								long offset;
								// When per-frame size and offset tables exist they take precedence
								// over the fixed-size layout and must have an entry for every
								// frame index.
								if (_frameSizeList.Count > 0)
								{
									frameLength = (int)_frameSizeList[_currentFrameIndex];
									offset = _offsetList[_currentFrameIndex];
								}
								else
								{
									int index = _currentFrameIndex;
									long frameOffset;
									if (index != 0)
									{
										frameLength = _frameSize2;
										// The first frame can differ in size from the rest; for
										// example with a 1200-byte first frame and 1000-byte later
										// frames, frame 3 starts at 1000 * 2 + 1200 = 3200. The
										// cast to long keeps large sequences from overflowing int.
										frameOffset = (_frameSize2 * (long)(index - 1)) + _frameSize1;
									}
									else
									{
										frameLength = _frameSize1;
										frameOffset = 0L;
									}
									offset = frameOffset;
								}
								AllocateFrameBuffer(frameLength);
								_stream.Seek(offset, SeekOrigin.Begin);
								if (_stream.Read(_frameBuffer, 0, frameLength) != 0)
								{
									Load(_frameBuffer, 0, frameLength);
								}
							}
						}
						catch (Exception)
						{
						}
						finally
						{
							_stream.Position = position;
							// The dirty flag is cleared even on failure, so a broken frame is not
							// retried until the index changes or ForceReLoad is called.
							_needToLoadData = false;
							UnlockWrite();
						}
					}
				}//if
				return _frame;
			}
		}

		/// <summary>
		/// Gets or sets the selected IO channel index to access stream.
		/// </summary>
		/// <value>
		/// The selected IO channel index.
		/// </value>
		/// <remarks>
		/// For irsdk/IMG and irsdk/IMG_Format this is always 0
		/// since there is no concept of multiple IO channels.
		/// </remarks>
		public virtual int SelectedChannelIndex
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}//SelectedChannelIndex

		/// <summary>
		/// Gets the frame at given index. Bypasses SelectedIndex property.
		/// </summary>
		/// <param name="i">The index</param>
		/// <returns>The frame at index i.</returns>
		public virtual IFrame this[int i]
		{
			get
			{
				// This changes the selected index as a side effect, and an out-of-range index
				// returns the current frame instead of throwing.
				SelectedIndex = i;
				return Frame;
			}//get
		}//this[]

		///////////////////////////////////////////////////////////////
		#region IFormat3
		
		/// <summary>
		/// Gets or sets load parameters that filters what is loaded from file.
		/// </summary>
		/// <value>
		/// A <see cref="LoadParameters" /> value.
		/// </value>
		public virtual LoadParameters LoadParameters
		{
			get
			{
				// This requires the frame settings to exist; there is no null check.
				return _commonFrameParameters.LoadParameters;
			}//get
			set
			{
				_commonFrameParameters.LoadParameters = value;
			}//set
		}//LoadParameters
		#endregion
		///////////////////////////////////////////////////////////////

		#region IFormat4

		/// <summary>
		/// If this property is true use IRIG-B timestamps to set the value of Frame.CreationTime.
		/// If this property is false use the (second precision) timestamp of the disk file.
		/// </summary>
		/// <value>
		///     <c>true</c> if [use irig b time]; otherwise, <c>false</c>.
		/// </value>
		public virtual bool UseIRIGBTime
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return false; // Currently not supported --- UseIRIGBTime is always false !!! 
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
			}
		}//UseIRIGBTime

		#endregion
		///////////////////////////////////////////////////////////////
		#region IFormat8

		/// <summary>
		/// Loads the meta data from a frame at index frameNum.
		/// </summary>
		/// <param name="frame">The frame</param>
		/// <param name="loadParameters">Filter load what to load</param>
		public virtual void LoadMetaData(IFrame frame, LoadParameters loadParameters)
		{
			// Copying a frame onto itself is skipped; otherwise the other frame's metadata
			// replaces this one's and the image must not reload over it.
			if (!ReferenceEquals(frame, _frame))
			{
				// cycle: Frame to image - image to Frame
				FromImage.FromFrame(frame, _frame, loadParameters);
				_loadFromImage = false;
			}
		}//LoadMetaData		

		/// <summary>
		/// Retrieves tha data in a format form.
		/// </summary>
		/// <returns>Bytes</returns>
		public virtual byte[] GetFormattedImageData()
		{
			// Edits held in the managed frame must be written into the unmanaged image first, or
			// GetData would return the unedited data.
			ApplyImageData();
			return GetData();
		}//GetFormattedImageData
		
		/// <summary>
		/// Gets the duration of the entire plugin.
		/// </summary>
		/// <value>The duration.</value>
		public virtual TimeSpan Duration
		{
			get
			{
				// A still image or empty sequence has no duration.
				if (_numFrames <= 1)
				{
					return TimeSpan.FromHours(0);
				}//if
							
				// Measuring loads the first and last frames, so the caller's index is saved and
				// restored afterwards.
				int index = _currentFrameIndex;
						
				First();
                IFrame frame = Frame;
				if (frame == null)
				{
					// On these early returns the index is left at the first or last frame instead
					// of being restored.
					return TimeSpan.FromHours(0);
				}//if
				DateTime start = frame.CreationTime;
						
				Last();
				frame = Frame;
				if (frame == null)
				{
					return TimeSpan.FromHours(0);
				}//if
				DateTime end = frame.CreationTime;
						
				// The original frame is marked dirty so the next Frame access reloads it instead
				// of returning the last frame.
				_currentFrameIndex = index;
				_needToLoadData = true;
						
				return end - start;
			}
		}//Duration

		/// <summary>
		/// Force a reload of the current frame.
		/// </summary>
		public virtual void ForceReLoad()
		{
			_needToLoadData = true;
		}//ForceReLoad

		#endregion
		///////////////////////////////////////////////////////////////

		/// <summary>
		/// Copies image data into .NET classes.
		/// </summary>
		private unsafe void LoadImageData()
		{
			if (_loadFromImage)
			{
				// Each part is copied only when its load flag is set; delta T and markers are
				// controlled by the Measurements flag, not by flags of their own.
				if ((_commonFrameParameters.LoadParameters & LoadParameters.Palette) != 0)
				{
					FromImage.Palette(_image, _frame);
				}//if

				if ((_commonFrameParameters.LoadParameters & LoadParameters.Isotherms) != 0)
				{
					Frame frame = _frame;
					FromImage.Isotherms(_image, frame, frame);
				}//if

				if ((_commonFrameParameters.LoadParameters & LoadParameters.TextAnnotations) != 0)
				{
					FromImage.TextAnnotations(_image, _frame);
				}//if

				if ((_commonFrameParameters.LoadParameters & LoadParameters.Measurements) != 0)
				{
					Frame frame = _frame;
					FromImage.Measurements(_image, frame, frame);
				}//if

				if ((_commonFrameParameters.LoadParameters & LoadParameters.Alarms) != 0)
				{
					Frame frame = _frame;
					FromImage.Alarms(_image, frame, frame, frame);
				}//if

				if ((_commonFrameParameters.LoadParameters & LoadParameters.Measurements) != 0)
				{
					Frame frame = _frame;
					FromImage.DeltaT(_image, frame, frame, frame);
				}//if
				
				if ((_commonFrameParameters.LoadParameters & LoadParameters.Measurements) != 0)
				{
					FromImage.Markers(_image, _frame);
				}//if
								
				//save original files for measurements and annotations data
				_fusion.Store();
				_loadFromImage = false;
			}
			else
			{
				//apply edited measurements and annotations data to original.
				_fusion.Apply();
			}//if

			// Things that must always load
					
			FromImage.ExternalSensors(_image, _frame);
			_frame.GPSInfo = _gpsInfo = FromImage.GPS(_image);
		}//LoadImageData

		/// <summary>
		/// Retrive any changes to it's input image and apply to output image.
		/// </summary>
		private unsafe void ApplyImageData()
		{
			ToImage.Palette(_image, _frame);
			ToImage.Isotherms(_image, _frame);
			ToImage.TextAnnotations(_image, _frame);
			ToImage.Measurements(_image, _frame);
			ToImage.Alarms(_image, _frame);
			ToImage.DeltaT(_image, _frame);
			ToImage.Markers(_image, _frame);
		}

		/// <summary>
		/// Allocate low layer objects and create a high layer frame.
		/// </summary>
		private unsafe void CreateFrame()
		{
			Frame frame = new Frame(_image, _commonFrameParameters, _sync, _currentFrameIndex, 0L);

			_frame = frame;

			// The delta collection is bound to the first frame created and then reused for later
			// frames.
			if (_deltas == null)
				_deltas = new DeltaTCollection(frame);

			// These highlevel classes are only required to be created when missing, hence they can be cached.
			if (_measurements == null) _measurements = new Valvobex.Cronos.Measurements.Measurements();
			if (_segmentationTools == null) _segmentationTools = new Valvobex.Cronos.SegmentationTools.SegmentationTools();
			if (_fusion == null) _fusion = new Fusion();
			frame.Palette = _palette;
			frame.Isotherms = _isotherms;
			frame.ExternalSensorCollection = _externalSensors;
			frame.Alarms = _alarms;
			frame.TextComments = _textComments;
			frame.Measurements = _measurements;
			frame.SegmentationTools = _segmentationTools;
			frame.FusionData = _fusion;
			frame.GPSInfo = _gpsInfo;
			frame.DeltaCollection = _deltas;
			frame.LineMarkers = _lineMarkers;
			frame.SpotMarkers = _spotMarkers;
			frame.AreaMarkers = _areaMarkers;

			frame.SetHistogramData(_histogramData);
		}//CreateFrame

		/// <summary>
		/// Allocates the frame buffer.
		/// </summary>
		/// <param name="length">The length.</param>
		private void AllocateFrameBuffer(int length)
		{
			// The buffer only grows and is reused; it may be longer than the current frame, so
			// callers pass the exact length.
			if (_frameBuffer == null || _frameBuffer.Length < length)
			{
				_frameBuffer = new byte[length];
			}//if
		}//AllocateFrameBuffer
		
		///////////////////////////////////////////////////////////////////////
		#region DISPOSABLE

		/// <summary>Destructor.</summary>
		~IRSDK_Format()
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
			Dispose(true);
			GC.SuppressFinalize(this);
		}//Dispose
		#endregion
		///////////////////////////////////////////////////////////////////////
	}//IRSDK_Format
}//namespace
