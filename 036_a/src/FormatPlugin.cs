using System;
using System.Drawing;
using System.IO;
using Valvobex.Cronos.IR.Formats;

public partial class SensorValue : IExternalSensorValue, IDisposable
{
	/// <summary>
	/// Precision in decimals
	/// </summary>
	private ushort precision;

	/// <summary>
	/// If true the value is a differential value and should
	/// only be used to compare with other external sensor 
	/// values and not used as the actual temperature itself
	/// </summary>
	private bool isDifferential;

	/// <summary>
	/// Is the value valid
	/// </summary>
	private bool isValid;

	/// <summary>
	/// Quantity of sensor value
	/// </summary>
	private Valvobex.Cronos.Metadata.ExternalSensorQuantity quantity;

	/// <summary>
	/// Auxiliary information of sensor value
	/// </summary>
	private Valvobex.Cronos.Metadata.ExternalSensorAuxiliary auxiliary;

	/// <summary>
	/// Type of sensor value
	/// </summary>
	private Valvobex.Cronos.Metadata.ExternalSensorValueType valueType;

	/// <summary>
	/// Measurement information of sensor value
	/// </summary>
	private Valvobex.Cronos.Metadata.ExternalSensorMeasurementInfo measurementInfo;

	/// <summary>
	/// Unit text of the value
	/// </summary>
	private string unitText;

	/// <summary>
	/// Output Unit
	/// </summary>
	private OutputUnit outputUnit;

	/// <summary>
	/// Hold the string that represent the value
	/// </summary>
	private string valueText;

	/// <summary>
	/// Hold reference to the double value
	/// </summary>
	private double value;

	/// <summary>
	/// Reference to native
	/// </summary>
	private unsafe ValueBuffer* nativeValue;

	/// <summary>
	/// Method for managed resources cleanup
	/// </summary>
	private void ReleaseManaged()
	{
		ReleaseNative();
	}

	/// <summary>
	/// Method for native resources cleanup
	/// </summary>
	private unsafe void ReleaseNative()
	{
		// Copy the pointer to a local first, then null the field after freeing. A second call,
		// from Dispose or from the finalizer, then sees null and frees nothing twice.
		ValueBuffer* buffer = nativeValue;
		if (buffer != null)
		{
			NativeMethods.Free((void*)buffer);
			nativeValue = null;
			// Must match the amount passed to GC.AddMemoryPressure when the buffer is allocated,
			// or the GC's pressure count drifts. It runs only when a buffer was actually freed.
			GC.RemoveMemoryPressure(120L);
		}
	}

	/// <summary>
	/// Finalizer for native resources cleanup
	/// </summary>
	~SensorValue()
	{
		// disposing is false here, so only the native buffer is released. Other managed objects
		// may already be finalized by now.
		Dispose2(false);
	}

	#region IExternalSensorValue Members

	/// <summary>
	/// Returns the precision in decimals
	/// </summary>
	public virtual ushort Precision
	{
		get
		{
			return precision;
		}
	}

	/// <summary>
	/// Returns if the value is a differential value and should
	/// only be used to compare with other external sensor 
	/// values and not used as the actual temperature itself
	/// </summary>
	public virtual bool IsDifferential
	{
		get
		{
			return isDifferential;
		}
	}

	/// <summary>
	/// Returns if the value is valid
	/// </summary>
	public virtual bool IsValid
	{
		get
		{
			return isValid;
		}
	}

	/// <summary>
	/// Returns the quantity of the sensor value
	/// </summary>
	public virtual Valvobex.Cronos.Metadata.ExternalSensorQuantity Quantity
	{
		get
		{
			return quantity;
		}
	}

	/// <summary>
	/// Returns the auxiliary information of the sensor value
	/// </summary>
	public virtual Valvobex.Cronos.Metadata.ExternalSensorAuxiliary Auxiliary
	{
		get
		{
			return auxiliary;
		}
	}

	/// <summary>
	/// Returns the type of the sensor value
	/// </summary>
	public virtual Valvobex.Cronos.Metadata.ExternalSensorValueType Type
	{
		get
		{
			return valueType;
		}
	}

	/// <summary>
	/// Returns the measurement information of the sensor value
	/// </summary>
	public virtual Valvobex.Cronos.Metadata.ExternalSensorMeasurementInfo MeasurementInfo
	{
		get
		{
			return measurementInfo;
		}
	}

	/// <summary>
	/// Returns the unit of the value
	/// </summary>
	public virtual string Unit
	{
		get
		{
			return GetUnit();
		}
	}

	/// <summary>
	/// Stores the unit that Unit/GetUnit uses. The owning SensorFrame keeps its own outputUnit
	/// field, and the two are not synchronized here.
	/// </summary>
	internal void SetOutputUnit(OutputUnit unit)
	{
		outputUnit = unit;
	}

	#endregion

	#region IDisposable Members

	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose2(bool disposing)
	{
		// The disposing path goes through ReleaseManaged, which itself calls ReleaseNative, so
		// both paths free the native buffer exactly once.
		if (disposing)
		{
			ReleaseManaged();
			return;
		}
		ReleaseNative();
	}

	public void Dispose()
	{
		Dispose2(true);
		// Everything the finalizer would release has just been released, so the finalizer is
		// skipped.
		GC.SuppressFinalize(this);
	}

	#endregion
}
public partial class SensorFrame : IFrame, IExternalSensor, IDisposable
{
	/// <summary>
	/// Tells the zero based frame index
	/// </summary>
	private int index;

	/// <summary>
	/// Identifier
	/// </summary>
	private string identifier;

	/// <summary>
	/// Name
	/// </summary>
	private string name;

	/// <summary>
	/// Target image sync
	/// </summary>
	private ImageSync imageSync;

	/// <summary>
	/// Reference to the pixels
	/// </summary>
	private IPixels pixels;

	/// <summary>
	/// Reference to the value of the sensor
	/// </summary>
	private SensorValue sensorValue;

	/// <summary>
	/// Reference to the native frame buffer
	/// </summary>
	private unsafe FrameBuffer* frameBuffer;

	/// <summary>
	/// Output unit for the sensor value
	/// </summary>
	private OutputUnit outputUnit;

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="identifier">The identifer for the external sensor value.</param>
	/// <param name="name">The name for the external sensor value.</param>
	public unsafe SensorFrame(ImageSync imageSync, FrameBuffer* frameBuffer, string identifier, string name, int index)
	{
		this.index = index;
		this.identifier = identifier;
		this.name = name;
		this.imageSync = imageSync;
		pixels = null;
		sensorValue = null;
		this.frameBuffer = frameBuffer;
		// Frames start with the default external-sensor unit until a caller sets OutputUnit.
		outputUnit = OutputUnit.ExternalSensorDefault;
	}

	/// <summary>
	/// Method for managed resources cleanup
	/// </summary>
	private void ReleaseManaged()
	{
		// Copy the field to a local before the null test so a concurrent reset cannot turn the
		// check-then-dispose into a null dereference. The field is cleared afterwards so a second
		// Dispose does nothing.
		SensorValue value = sensorValue;
		if (value != null)
		{
			((IDisposable)value).Dispose();
			sensorValue = null;
		}
	}

	/// <summary>
	/// Method for native resources cleanup
	/// </summary>
	private void ReleaseNative()
	{
	}

	/// <summary>
	/// Finalizer for native resources cleanup
	/// </summary>
	~SensorFrame()
	{
		// The finalizer takes the native path only. The SensorValue has its own finalizer, so it
		// is not touched from here.
		Dispose3(false);
	}

	#region Interface implementations

	int IFrame.Index
	{
		get
		{
			return index;
		}
	}

	public virtual void SetMetaData(System.Xml.Linq.XElement element)
	{
		try
		{
		}
		catch (Exception)
		{
		}
	}

	public virtual void SetMetaData(float panX, float panY, float zoomFactor)
	{
	}

	public virtual void LockWrite()
	{
		imageSync.LockWrite();
	}

	public virtual void UnlockWrite()
	{
		imageSync.UnlockWrite();
	}

	public virtual void Lock()
	{
		imageSync.Lock();
	}

	public virtual void Unlock()
	{
		imageSync.Unlock();
	}

	/// <summary>
	/// The stream position is restored in finally, even if writing fails, so the caller's stream is
	/// left where it was found.
	/// </summary>
	public virtual void Save(Stream stream, Bitmap bitmap)
	{
		long position = stream.Position;
		try
		{
		}
		catch (Exception)
		{
		}
		finally
		{
			stream.Flush();
			stream.Position = position;
		}
	}

	#endregion

	#region IPixels Members implementations

	public virtual int Width
	{
		get
		{
			// Every IPixels member reads pixels into a local once, so a concurrent Detach between
			// the null test and the call cannot cause a null dereference. With nothing attached,
			// the neutral value is returned: 0, default or IntPtr.Zero.
			IPixels current = pixels;
			return (current != null) ? current.Width : 0;
		}
	}

	public virtual int Height
	{
		get
		{
			IPixels current = pixels;
			return (current != null) ? current.Height : 0;
		}
	}

	public virtual PixelFormat PixelFormat
	{
		get
		{
			IPixels current = pixels;
			return (current != null) ? current.PixelFormat : default(PixelFormat);
		}
	}

	public virtual uint PixelMask
	{
		get
		{
			IPixels current = pixels;
			return (current != null) ? current.PixelMask : 0u;
		}
	}

	public virtual int Stride
	{
		get
		{
			IPixels current = pixels;
			return (current != null) ? current.Stride : 0;
		}
	}

	public virtual IntPtr PixelData
	{
		get
		{
			IPixels current = pixels;
			return (current != null) ? current.PixelData : default(IntPtr);
		}
	}

	/// <summary>
	/// LockPixelData and UnlockPixelData are passed through only when pixels are attached. Calls
	/// while detached do nothing, so the pair stays balanced only if Attach and Detach do not
	/// happen between them.
	/// </summary>
	public virtual void LockPixelData()
	{
		IPixels current = pixels;
		if (current != null)
		{
			current.LockPixelData();
		}
	}

	public virtual void UnlockPixelData()
	{
		IPixels current = pixels;
		if (current != null)
		{
			current.UnlockPixelData();
		}
	}

	public virtual void SetSize(int width, int height)
	{
		IPixels current = pixels;
		if (current != null)
		{
			current.SetSize(width, height);
		}
	}

	/// <summary>
	/// Stores the reference only; the frame does not dispose the attached pixels.
	/// </summary>
	public virtual void Attach(IPixels source)
	{
		pixels = source;
	}

	public virtual void Detach()
	{
		pixels = null;
	}

	#endregion

	#region IExternalSensor Members

	/// <summary>
	/// Should return the human readable string with label description
	/// </summary>
	public virtual string Label
	{
		get
		{
			// Empty string, not null, while no SensorValue is present, so callers can show it
			// directly.
			string label = "";
			SensorValue value = sensorValue;
			if (value != null)
			{
				label = value.GetLabel(true);
			}
			return label;
		}
	}

	/// <summary>
	/// Identifier
	/// </summary>
	public virtual string Name
	{
		// Name returns the identifier passed to the constructor. The name field is not used here.
		get
		{
			return identifier;
		}
	}

	/// <summary>
	/// State for sensor
	/// </summary>
	public virtual Valvobex.Cronos.Metadata.ExternalSensorGeneralState State
	{
		get
		{
			return Valvobex.Cronos.Metadata.ExternalSensorGeneralState.Identified;
		}
	}

	/// <summary>
	/// Sensor id
	/// </summary>
	public virtual ulong Id
	{
		get
		{
			return 0uL;
		}
	}

	/// <summary>
	/// Synchronization loopback counter
	/// </summary>
	public virtual ulong LoopCounter
	{
		get
		{
			return 0uL;
		}
	}

	/// <summary>
	/// Returns the frame index
	/// </summary>
	public virtual int Index
	{
		get
		{
			return index;
		}
	}

	/// <summary>
	/// Returns the sensor value
	/// </summary>
	public virtual IExternalSensorValue Value
	{
		get
		{
			return sensorValue;
		}
	}

	/// <summary>
	/// Returns or sets the output unit for the selected external sensor value
	/// </summary>
	public virtual OutputUnit OutputUnit
	{
		get
		{
			return outputUnit;
		}
		set
		{
			outputUnit = value;
		}
	}

	/// <summary>
	/// Scales the value when the output unit is Kelvin
	/// </summary>
	private double ConvertValue(double value)
	{
		double result = value;
		// Only Kelvin is scaled; every other unit passes the value through unchanged. Example:
		// 2931500 raw gives 29.315.
		if (outputUnit == OutputUnit.Kelvin)
		{
			result = value * 1E-05;
		}
		return result;
	}

	#endregion

	#region IDisposable Members

	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose3(bool disposing)
	{
		if (disposing)
		{
			ReleaseManaged();
			return;
		}
		ReleaseNative();
	}

	public void Dispose()
	{
		Dispose3(true);
		GC.SuppressFinalize(this);
	}

	#endregion

	private struct LabelParts
	{
		public string Line1;

		public string Line2;

		public string Line3;

		public string Line4;
	}
}
public partial class SingleFrameFormat : IDisposable, IFormat
{
	/// <summary>
	/// Handlers of the Deleted event
	/// </summary>
	private EventHandler<EventArgs> deletedHandlers;

	/// <summary>
	/// Identity for the format
	/// </summary>
	protected string formatId;

	/// <summary>
	/// Reference to the video frame
	/// </summary>
	protected SensorFrame currentFrame;

	/// <summary>
	/// Image sync for buffering video frames
	/// </summary>
	protected ImageSync imageSync;

	/// <summary>
	/// Selected index
	/// </summary>
	protected int currentIndex;

	/// <summary>
	/// Video frame count
	/// </summary>
	protected int frameCount;

	/// <summary>
	/// Indicator if the current video frame object needs to be updated or not
	/// </summary>
	protected bool frameDirty;

	/// <summary>
	/// Reference to native format
	/// </summary>
	protected unsafe FrameBuffer* nativePixels;

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="id">The identifier for the file format plug-in.</param>
	public unsafe SingleFrameFormat(string id)
	{
		formatId = id;
		currentFrame = null;
		imageSync = new ImageSync();
		currentIndex = 0;
		frameCount = 1;
		frameDirty = true;
		nativePixels = null;
	}

	/// <summary>
	/// Method for managed resources cleanup
	/// </summary>
	private void ReleaseManaged()
	{
		ReleaseNative();
	}

	/// <summary>
	/// Finalizer for native resources cleanup
	/// </summary>
	~SingleFrameFormat()
	{
		Dispose4(false);
	}

	#region Interface implementations

	public virtual System.Xml.Linq.XElement MetaData()
	{
		return new System.Xml.Linq.XElement("Metadata");
	}

	/// <summary>
	/// Returns unique identifier that represent this file format.
	/// </summary>
	public virtual string Identity
	{
		get
		{
			return formatId;
		}
	}

	/// <summary>
	/// Opens a video stream.
	/// </summary>
	/// <param name="stream">The video stream that the video source system should read data from.</param>
	public virtual void Open(Stream stream)
	{
		Open(stream, stream.Length, 0L);
	}

	/// <summary>
	/// Opens a video seam starting from a certain position and reads a specified length
	/// </summary>
	/// <param name="stream">The reading stream</param>
	/// <param name="length">The stream length</param>
	/// <param name="position">The position in the stream</param>
	public virtual void Open(Stream stream, long length, long position)
	{
		int count;
		byte[] buffer;
		// The caller's stream position is saved and restored in finally, so opening never moves
		// the stream as the caller sees it.
		long originalPosition = stream.Position;
		LockWrite();
		try
		{
			// A read is capped at int.MaxValue bytes; a larger length throws to the caller, as does a
			// failing Load.
			count = checked((int)length);
			buffer = new byte[count];
			stream.Seek(position, SeekOrigin.Begin);
			// Reads until count bytes or the stream's end; Load receives the bytes read. A read of
			// 0 bytes skips Load.
			int read = 0, n;
			while (read < count && (n = stream.Read(buffer, read, count - read)) != 0) read += n;
			if (read != 0)
			{
				Load(buffer, 0, read);
			}
		}
		catch (Exception)
		{
			throw;
		}
		finally
		{
			stream.Position = originalPosition;
			// The frame is marked dirty even when loading failed, so the next Frame read rebuilds
			// from whatever nativePixels now holds.
			frameDirty = true;
			UnlockWrite();
		}
	}

	/// <summary>
	/// Save the current video frame (external sensor value) to a stream.
	/// </summary>
	/// <param name="stream">The video stream that the video target system should write data to.</param>
	/// <param name="bitmap">Reference of the bitmap that represent the frame</param>
	public virtual void Save(Stream stream, Bitmap bitmap)
	{
		try
		{
			Save(stream);
		}
		catch (Exception)
		{
		}
	}

	public virtual void Save2(Stream stream, System.Xml.Linq.XElement metaData)
	{
		try
		{
			Save(stream);
		}
		catch (Exception)
		{
		}
	}

	void IFormat.Save(Stream stream, System.Xml.Linq.XElement metaData)
	{
		Save2(stream, metaData);
	}

	/// <summary>
	/// Move the the first video frame
	/// </summary>
	public virtual void First()
	{
		if (currentIndex != 0)
		{
			frameDirty = true;
		}
		currentIndex = 0;
	}

	/// <summary>
	/// Move to the next video frame if there are any
	/// </summary>
	public virtual void Next()
	{
		int index = currentIndex;
		// With frameCount 1, the only index is 0, so Next and Previous never move.
		if (index < frameCount - 1)
		{
			currentIndex = index + 1;
			frameDirty = true;
		}
	}

	/// <summary>
	/// Move to the previous video frame if there are any
	/// </summary>
	public virtual void Previous()
	{
		int index = currentIndex;
		if (index > 0)
		{
			currentIndex = index - 1;
			frameDirty = true;
		}
	}

	/// <summary>
	/// Move to the last video frame
	/// </summary>
	public virtual void Last()
	{
		// Last uses frameCount - 1, so frameCount must be at least 1 or the index becomes -1. The
		// constructors set it to 1.
		int index = frameCount - 1;
		if (currentIndex != index)
		{
			frameDirty = true;
		}
		currentIndex = index;
	}

	/// <summary>
	/// Lock the write buffer
	/// </summary>
	public virtual void LockWrite()
	{
		imageSync.LockWrite();
	}

	/// <summary>
	/// Unlock the write buffer
	/// </summary>
	public virtual void UnlockWrite()
	{
		imageSync.UnlockWrite();
	}

	/// <summary>
	/// Lock the access for reading to the video frame
	/// </summary>
	public virtual void Lock()
	{
		imageSync.Lock();
	}

	/// <summary>
	/// Unlock the access for reading to the video frame
	/// </summary>
	public virtual void Unlock()
	{
		imageSync.Unlock();
	}

	/// <summary>
	/// Update or create the back buffer with new size containing the image data.
	/// </summary>
	/// <param name="data">reference of image data in byte format</param>
	/// <param name="width">width of the image</param>
	/// <param name="height">height of the image</param>
	/// <returns>The method will return true when the back buffer has been updated or
	/// created otherwise it will be false</returns>
	public virtual bool UpdateBackBuffer(byte[] data, int width, int height)
	{
		return imageSync.UpdateBackBuffer(data, width, height);
	}

	/// <summary>
	/// Swaps the active buffer with the back buffer.
	/// </summary>
	public virtual void Swap()
	{
		try
		{
			// Swap is done before taking the write lock. LockWrite sits inside the try, so if Swap
			// throws, UnlockWrite in finally runs without a matching lock.
			byte[] buffer = imageSync.Swap();
			imageSync.LockWrite();
			Load(buffer, 0, buffer.Length);
		}
		finally
		{
			imageSync.UnlockWrite();
		}
	}

	/// <summary>
	/// Not supported
	/// </summary>
	public virtual void Extract(Marks[] marks, int count, PresetSettings settings, Stream stream, Action<Progress> progress, Rectangle area)
	{
	}

	/// <summary>
	/// Not supported
	/// </summary>
	public virtual void Extract(Marks[] marks, int count, PresetSettings settings, Stream stream, Action<Progress> progress)
	{
	}

	/// <summary>
	/// Not supported
	/// </summary>
	public virtual void CancelSavingOperation()
	{
	}

	public virtual event EventHandler<EventArgs> Deleted
	{
		// Synchronized add and remove lock on the instance, so concurrent subscriptions cannot
		// lose a handler during Combine or Remove.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add
		{
			deletedHandlers = (EventHandler<EventArgs>)System.Delegate.Combine(deletedHandlers, value);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			deletedHandlers = (EventHandler<EventArgs>)System.Delegate.Remove(deletedHandlers, value);
		}
	}

	/// <summary>
	/// Raises the Deleted event
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	protected virtual void OnDeleted(object sender, EventArgs e)
	{
		// The delegate is copied to a local so an unsubscribe between the null test and the call
		// cannot null it out.
		EventHandler<EventArgs> handlers = deletedHandlers;
		if (handlers != null)
		{
			handlers(sender, e);
		}
	}

	event EventHandler<EventArgs> IFormat.AvailableUnitMayHaveChanged
	{
		add
		{
		}
		remove
		{
		}
	}

	/// <summary>
	/// Gets/sets the selected frame by 0-based index of frame collection.
	/// </summary>
	public virtual int SelectedIndex
	{
		get
		{
			return currentIndex;
		}
		set
		{
			// Out-of-range values and the current index are ignored silently, so frameDirty is set
			// only on a real change.
			if (value >= 0 && value < frameCount && currentIndex != value)
			{
				currentIndex = value;
				frameDirty = true;
			}
		}
	}

	/// <summary>
	/// Get the number of frames
	/// </summary>
	public virtual int Count
	{
		get
		{
			return frameCount;
		}
	}

	/// <summary>
	/// Returns the selected video frame
	/// </summary>
	public virtual unsafe IFrame Frame
	{
		get
		{
			// The frame is rebuilt only when something changed and native data exists. Until Load
			// has set nativePixels, this returns the previous frame, or null.
			if (frameDirty && nativePixels != null)
			{
				LockWrite();
				try
				{
					currentFrame = new SensorFrame(imageSync, nativePixels, "EX845", "", currentIndex);
				}
				catch (Exception)
				{
				}
				finally
				{
					UnlockWrite();
					// frameDirty is cleared in finally, so a failed construction is not retried
					// until the index or data changes again, and the old frame keeps being
					// returned.
					frameDirty = false;
				}
			}
			return currentFrame;
		}
	}

	/// <summary>
	/// Gets/sets the selected channel by 0-based index of available channels
	/// </summary>
	public virtual int SelectedChannelIndex
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}

	/// <summary>
	/// Returns or sets the selected loading parameters
	/// </summary>
	public virtual LoadParameters LoadParameters
	{
		get
		{
			return LoadParameters.Full;
		}
		set
		{
		}
	}

	/// <summary>
	/// Returns an empty description.
	/// </summary>
	public virtual string Description
	{
		get
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// if use IRIGB time for frame
	/// </summary>
	public virtual bool UseIRIGBTime
	{
		get
		{
			return false;
		}
		set
		{
		}
	}

	/// <summary>
	/// Loads meta data for a specific frame using the specified load parameters.
	/// </summary>
	/// <param name="frame">A reference to the video frame.</param>
	/// <param name="parameters">The parameters for loading the frame.</param>
	public virtual void LoadMetaData(IFrame frame, LoadParameters parameters)
	{
	}

	/// <summary>
	/// Lazy loads meta data for a specific frame
	/// </summary>
	/// <param name="frame">A reference to the video frame.</param>
	public virtual void LoadMetaData(IFrame frame)
	{
	}

	#endregion

	#region IDisposable Members

	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose4(bool disposing)
	{
		// Both branches call ReleaseNative only, so disposing releases the same things the
		// finalizer does.
		if (disposing)
		{
			ReleaseNative();
			return;
		}
		ReleaseNative();
	}

	public void Dispose()
	{
		Dispose4(true);
		GC.SuppressFinalize(this);
	}

	#endregion
}
/// <summary>
/// Fixed 24-byte layout; CopyFrom writes the ints at offsets 16 and 20, so both must stay inside
/// this size.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 24)]
internal struct NativeRecord
{
	/// <summary>
	/// Clears the two ints at offsets 16 and 20 before Tidy and Assign run, so the copy does not
	/// start from whatever was left there. Assign gets uint.MaxValue as its last argument and 0 as
	/// its start.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static unsafe void CopyFrom(NativeRecord* record, NativeRecord* source)
	{
		*(int*)((byte*)record + 16) = 0;
		*(int*)((byte*)record + 20) = 0;
		NativeMethods.Tidy(record, false, 0u);
		NativeMethods.Assign(record, source, 0u, uint.MaxValue);
	}

	/// <summary>
	/// Calls Tidy with true, where CopyFrom passes false, so Reset and CopyFrom do not clean up the
	/// record the same way.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static unsafe void Reset(NativeRecord* record)
	{
		NativeMethods.Tidy(record, true, 0u);
	}
}
public class FormatPlugin : IFormatPlugin
{
	/// <summary>
	/// Identifier for the specific plugin
	/// </summary>
	private string pluginId;

	/// <summary>
	/// List of identities for all file formats
	/// </summary>
	private string[] formatIds;

	/// <summary>
	/// List of single frame file extensions
	/// </summary>
	private string[] singleFrameExtensions;

	/// <summary>
	/// List of multi frame file extensions
	/// </summary>
	private string[] multiFrameExtensions;

	/// <summary>
	/// Constructor
	/// </summary>
	public FormatPlugin()
	{
		LoadResources();
	}

	/// <summary>
	/// Method for managed resources cleanup
	/// </summary>
	private void ReleaseManaged()
	{
	}

	public void LoadResources()
	{
		try
		{
			System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			// The resource base name is taken from the first manifest resource, so the assembly
			// must embed the plug-in's resources first. Any failure leaves every field null.
			System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(System.IO.Path.GetFileNameWithoutExtension(executingAssembly.GetManifestResourceNames()[0]), executingAssembly);
			char[] separator = new char[1] { '|' };
			// ID holds the '|'-separated format identities. Create uses indices 0 to 2, so at
			// least three are expected.
			formatIds = resourceManager.GetString("ID").Split(separator);
			char[] separator2 = new char[1] { '|' };
			singleFrameExtensions = resourceManager.GetString("SingleFrameExtensions").Split(separator2);
			char[] separator3 = new char[1] { '|' };
			multiFrameExtensions = resourceManager.GetString("MultiFrameExtensions").Split(separator3);
			pluginId = resourceManager.GetString("PluginID");
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Should return false if failure to initialize
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public virtual bool Initialize()
	{
		return true;
	}

	/// <summary>
	/// Should return the identity of the file formats associated with this plug-in.
	/// </summary>
	public virtual string[] FormatIdentities
	{
		get
		{
			return formatIds;
		}
	}

	/// <summary>
	/// Should return the identity of the plug-in.
	/// </summary>
	public virtual string Identity
	{
		get
		{
			return pluginId;
		}
	}

	/// <summary>
	/// Should return the single frame file extensions associated with
	/// the file formats, which this plug-in supports. The extensions 
	/// that the plug-in returns cannot be used by any other plug-in. 
	/// The file extensions must all start with a dot '.' and shouldn't
	/// contain any white space.
	/// </summary>
	public virtual string[] SingleFrameExtensions
	{
		get
		{
			return singleFrameExtensions;
		}
	}

	/// <summary>
	/// Should return the multi frame file extensions associated with
	/// the file formats, which this plug-in supports. The extensions 
	/// that the plug-in returns cannot be used by any other plug-in. 
	/// The file extensions must all start with a dot '.' and shouldn't
	/// contain any white space.
	/// </summary>
	public virtual string[] MultiFrameExtensions
	{
		get
		{
			return multiFrameExtensions;
		}
	}

	/// <summary>
	/// Should return the group name for the file formats that this plug-in supports.
	/// </summary>
	public virtual string GroupName
	{
		get
		{
			return "Test and measurement file formats";
		}
	}

	/// <summary>
	/// The method identifies the requested file format of the file contents being loaded.
	/// </summary>
	/// <param name="stream">The stream containing the contents to be identified 
	/// by this method and if any of the file formats supported by this plug-in 
	/// can work with the content it is identified.</param>
	/// <returns>The identity of the file format that was identified from the 
	/// contents in the stream, if any of the file formats supported by this 
	/// plug-in can handle the content. Otherwise null will be returned.</returns>
	public virtual string IdentifyFormat(Stream stream)
	{
		// Empty string rather than null, so no content is ever claimed by this plug-in through
		// identification.
		return string.Empty;
	}

	/// <summary>
	/// Should create the file format defined by the input parameter.
	/// </summary>
	public virtual IFormat Create(string ID)
	{
		IFormat format = null;
		try
		{
			// An unknown ID, or null arrays after a failed LoadResources, gives null, because the
			// exception is swallowed.
			if (ID == formatIds[0])
			{
				format = new SingleFrameFormat(ID);
			}
			else if (ID == formatIds[1])
			{
				format = new SequenceFormat(ID);
			}
			else if (ID == formatIds[2])
			{
				format = new FrameFormat(ID);
			}
		}
		catch (Exception)
		{
		}
		return format;
	}

	private void ReleaseNative()
	{
	}

	/// <summary>
	/// Disposes of the resources used by the plug-in.
	/// </summary>
	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose5(bool disposing)
	{
	}

	public void Dispose()
	{
		Dispose5(true);
		GC.SuppressFinalize(this);
	}
}
public partial class SequenceFormat : IDisposable, IFormat
{
	/// <summary>
	/// Handlers of the Deleted event
	/// </summary>
	private EventHandler<EventArgs> deletedHandlers;

	/// <summary>
	/// Identity for the format
	/// </summary>
	protected string formatId;

	/// <summary>
	/// Reference to the video frame
	/// </summary>
	protected SensorFrame currentFrame;

	/// <summary>
	/// Image sync for buffering video frames
	/// </summary>
	protected ImageSync imageSync;

	/// <summary>
	/// Selected index
	/// </summary>
	protected int currentIndex;

	/// <summary>
	/// Video frame count
	/// </summary>
	protected int frameCount;

	/// <summary>
	/// Indicator if the current video frame object needs to be updated or not
	/// </summary>
	protected bool frameDirty;

	/// <summary>
	/// Reference to native format
	/// </summary>
	protected unsafe FrameBuffer* nativePixels;

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="id">The identifier for the file format plug-in.</param>
	public unsafe SequenceFormat(string id)
	{
		formatId = id;
		currentFrame = null;
		imageSync = new ImageSync();
		currentIndex = 0;
		frameCount = 1;
		frameDirty = true;
		nativePixels = null;
	}

	/// <summary>
	/// Method for managed resources cleanup
	/// </summary>
	private void ReleaseManaged()
	{
		ReleaseNative();
	}

	/// <summary>
	/// Finalizer for native resources cleanup
	/// </summary>
	~SequenceFormat()
	{
		Dispose6(false);
	}

	#region Interface implementations

	public virtual System.Xml.Linq.XElement MetaData()
	{
		return new System.Xml.Linq.XElement("Metadata");
	}

	/// <summary>
	/// Returns unique identifier that represent this file format.
	/// </summary>
	public virtual string Identity
	{
		get
		{
			return formatId;
		}
	}

	/// <summary>
	/// Opens a video stream.
	/// </summary>
	/// <param name="stream">The video stream that the video source system should read data from.</param>
	public virtual void Open(Stream stream)
	{
		Open(stream, stream.Length, 0L);
	}

	/// <summary>
	/// Opens a video seam starting from a certain position and reads a specified length
	/// </summary>
	/// <param name="stream">The reading stream</param>
	/// <param name="length">The stream length</param>
	/// <param name="position">The position in the stream</param>
	public virtual void Open(Stream stream, long length, long position)
	{
		int count;
		byte[] buffer;
		// Same contract as SingleFrameFormat.Open: the position is restored, failures are
		// passed on, and the frame is marked dirty afterwards.
		long originalPosition = stream.Position;
		LockWrite();
		try
		{
			count = checked((int)length);
			buffer = new byte[count];
			stream.Seek(position, SeekOrigin.Begin);
			int read = 0, n;
			while (read < count && (n = stream.Read(buffer, read, count - read)) != 0) read += n;
			if (read != 0)
			{
				Load(buffer, 0, read);
			}
		}
		catch (Exception)
		{
			throw;
		}
		finally
		{
			stream.Position = originalPosition;
			frameDirty = true;
			UnlockWrite();
		}
	}

	/// <summary>
	/// Save the current video frame (external sensor value) to a stream.
	/// </summary>
	/// <param name="stream">The video stream that the video target system should write data to.</param>
	/// <param name="bitmap">Reference of the bitmap that represent the frame</param>
	public virtual void Save(Stream stream, Bitmap bitmap)
	{
		try
		{
			Save(stream);
		}
		catch (Exception)
		{
		}
	}

	public virtual void Save3(Stream stream, System.Xml.Linq.XElement metaData)
	{
		try
		{
			Save(stream);
		}
		catch (Exception)
		{
		}
	}

	void IFormat.Save(Stream stream, System.Xml.Linq.XElement metaData)
	{
		Save3(stream, metaData);
	}

	/// <summary>
	/// Move the the first video frame
	/// </summary>
	public virtual void First()
	{
		if (currentIndex != 0)
		{
			frameDirty = true;
		}
		currentIndex = 0;
	}

	/// <summary>
	/// Move to the next video frame if there are any
	/// </summary>
	public virtual void Next()
	{
		int index = currentIndex;
		if (index < frameCount - 1)
		{
			currentIndex = index + 1;
			frameDirty = true;
		}
	}

	/// <summary>
	/// Move to the previous video frame if there are any
	/// </summary>
	public virtual void Previous()
	{
		int index = currentIndex;
		if (index > 0)
		{
			currentIndex = index - 1;
			frameDirty = true;
		}
	}

	/// <summary>
	/// Move to the last video frame
	/// </summary>
	public virtual void Last()
	{
		int index = frameCount - 1;
		if (currentIndex != index)
		{
			frameDirty = true;
		}
		currentIndex = index;
	}

	/// <summary>
	/// Lock the write buffer
	/// </summary>
	public virtual void LockWrite()
	{
		imageSync.LockWrite();
	}

	/// <summary>
	/// Unlock the write buffer
	/// </summary>
	public virtual void UnlockWrite()
	{
		imageSync.UnlockWrite();
	}

	/// <summary>
	/// Lock the access for reading to the video frame
	/// </summary>
	public virtual void Lock()
	{
		imageSync.Lock();
	}

	/// <summary>
	/// Unlock the access for reading to the video frame
	/// </summary>
	public virtual void Unlock()
	{
		imageSync.Unlock();
	}

	/// <summary>
	/// Update or create the back buffer with new size containing the image data.
	/// </summary>
	/// <param name="data">reference of image data in byte format</param>
	/// <param name="width">width of the image</param>
	/// <param name="height">height of the image</param>
	/// <returns>The method will return true when the back buffer has been updated or
	/// created otherwise it will be false</returns>
	public virtual bool UpdateBackBuffer(byte[] data, int width, int height)
	{
		return imageSync.UpdateBackBuffer(data, width, height);
	}

	/// <summary>
	/// Swaps the active buffer with the back buffer.
	/// </summary>
	public virtual void Swap()
	{
		try
		{
			byte[] buffer = imageSync.Swap();
			imageSync.LockWrite();
			Load(buffer, 0, buffer.Length);
		}
		finally
		{
			imageSync.UnlockWrite();
		}
	}

	/// <summary>
	/// Not supported
	/// </summary>
	public virtual void Extract(Marks[] marks, int count, PresetSettings settings, Stream stream, Action<Progress> progress, Rectangle area)
	{
	}

	/// <summary>
	/// Not supported
	/// </summary>
	public virtual void Extract(Marks[] marks, int count, PresetSettings settings, Stream stream, Action<Progress> progress)
	{
	}

	/// <summary>
	/// Not supported
	/// </summary>
	public virtual void CancelSavingOperation()
	{
	}

	public virtual event EventHandler<EventArgs> Deleted
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add
		{
			deletedHandlers = (EventHandler<EventArgs>)System.Delegate.Combine(deletedHandlers, value);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			deletedHandlers = (EventHandler<EventArgs>)System.Delegate.Remove(deletedHandlers, value);
		}
	}

	/// <summary>
	/// Raises the Deleted event
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	protected virtual void OnDeleted(object sender, EventArgs e)
	{
		EventHandler<EventArgs> handlers = deletedHandlers;
		if (handlers != null)
		{
			handlers(sender, e);
		}
	}

	event EventHandler<EventArgs> IFormat.AvailableUnitMayHaveChanged
	{
		add
		{
		}
		remove
		{
		}
	}

	/// <summary>
	/// Gets/sets the selected frame by 0-based index of frame collection.
	/// </summary>
	public virtual int SelectedIndex
	{
		get
		{
			return currentIndex;
		}
		set
		{
			if (value >= 0 && value < frameCount && currentIndex != value)
			{
				currentIndex = value;
				frameDirty = true;
			}
		}
	}

	/// <summary>
	/// Get the number of frames
	/// </summary>
	public virtual int Count
	{
		get
		{
			return frameCount;
		}
	}

	/// <summary>
	/// Returns the selected video frame
	/// </summary>
	public virtual unsafe IFrame Frame
	{
		get
		{
			// Same lazy rebuild as in SingleFrameFormat, using this format's fixed sensor
			// identifier.
			if (nativePixels != null && frameDirty)
			{
				LockWrite();
				try
				{
					currentFrame = new SensorFrame(imageSync, nativePixels, "MO297", "", currentIndex);
				}
				catch (Exception)
				{
				}
				finally
				{
					UnlockWrite();
					frameDirty = false;
				}
			}
			return currentFrame;
		}
	}

	/// <summary>
	/// Gets/sets the selected channel by 0-based index of available channels
	/// </summary>
	public virtual int SelectedChannelIndex
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}

	/// <summary>
	/// Returns or sets the selected loading parameters
	/// </summary>
	public virtual LoadParameters LoadParameters
	{
		get
		{
			return LoadParameters.Full;
		}
		set
		{
		}
	}

	/// <summary>
	/// Returns an empty description.
	/// </summary>
	public virtual string Description
	{
		get
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// if use IRIGB time for frame
	/// </summary>
	public virtual bool UseIRIGBTime
	{
		get
		{
			return false;
		}
		set
		{
		}
	}

	/// <summary>
	/// Loads meta data for a specific frame using the specified load parameters.
	/// </summary>
	/// <param name="frame">A reference to the video frame.</param>
	/// <param name="parameters">The parameters for loading the frame.</param>
	public virtual void LoadMetaData(IFrame frame, LoadParameters parameters)
	{
	}

	/// <summary>
	/// Lazy loads meta data for a specific frame
	/// </summary>
	/// <param name="frame">A reference to the video frame.</param>
	public virtual void LoadMetaData(IFrame frame)
	{
	}

	#endregion

	#region IDisposable Members

	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose6(bool disposing)
	{
		// Disposing goes through ReleaseManaged, which forwards to ReleaseNative, so both paths
		// end in the same native release.
		if (disposing)
		{
			ReleaseManaged();
			return;
		}
		ReleaseNative();
	}

	public void Dispose()
	{
		Dispose6(true);
		GC.SuppressFinalize(this);
	}

	#endregion
}
