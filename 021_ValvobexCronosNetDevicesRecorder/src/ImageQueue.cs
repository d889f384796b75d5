using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime;

namespace Valvobex.Cronos.Net.Devices.Recorder
{
	/// <summary>
	/// Aggregation class for all information needed to record a image.
	/// </summary>
	public class ImageToRecord
	{
		public ulong m_frameNumber;
		public int m_offset;
		public long m_timestamp;

		/// <summary>
		/// Aggregates all the information needed to record a image.
		/// </summary>
		/// <param name="frame">The frame number.</param>
		/// <param name="offset">The image offset in memory.</param>
		/// <param name="timestamp">The image timestamp.</param>
		public ImageToRecord(ulong frame, int offset, long timestamp)
		{
			m_frameNumber = frame;
			m_offset = offset;
			m_timestamp = timestamp;
		}
	}

	/// <summary>
	/// Image Queue for image buffering.
	/// </summary>
	public partial class ImageQueue : IDisposable
	{
		private bool m_bDisposed = false;
		private Queue<int> m_ImageOffsetQueue;
		private int m_numImages = 0;
		private int m_imageSize = 0;
		private byte[] m_mem = null;


		/// <summary>
		/// Initializes a new instance of the <see cref="ImageQueue"/> class.
		/// </summary>
		public ImageQueue()
		{
			m_numImages = 0;
			m_imageSize = 0;
		}

		/// <summary>
		/// Releases all resource used by the <see cref="ImageQueue"/> object.
		/// </summary>
		/// calling <see cref="Dispose"/> allows the resources used by the
		/// <see cref="ImageQueue"/> to be reallocated for other purposes.  For more
		/// information, see 'Implementing a Dispose Method'.
		/// <remarks>The <see cref="Dispose"/> method leaves the <see cref="ImageQueue"/>
		/// in an unusable state. After calling, you must release all references to the 
		/// <see cref="ImageQueue"/> so the garbage collector can reclaim the memory that 
		/// the <see cref="ImageQueue"/> was occupying.</remarks>
		private void DisposeNativeResources()
		{
			DisposeManagedResources();
			m_bDisposed = true;
			if(m_mem != null) 
			{
				m_mem = null;
				m_mem = null;
			}
			// After this the queue is null. Count, get, release and remove calls then fail until
			// Clear or SetImageSize(size, numImages) creates a new queue.
			if (m_ImageOffsetQueue != null)
			{
				m_ImageOffsetQueue.Clear();
				IDisposable disposableQueue = m_ImageOffsetQueue as IDisposable;
				if (disposableQueue != null) 
				{
					disposableQueue.Dispose();
				}
				m_ImageOffsetQueue = null;
			}
			// This forces a full collection right after the buffer reference is dropped.
			GC.Collect();
		}
		private void DisposeManagedResources()
		{
		}
		/// <summary>
		/// Clears the queue and the image buffer.
		/// </summary>
		public void Clear()
		{
			
			m_ImageOffsetQueue = new Queue<int>();
			if(m_mem != null) 
			{
				m_mem = null;
				m_mem = null;
			}
		}

		/// <summary>
		/// Sets the image size of the image buffer. The image size
		/// is calculated form the image width and height.
		/// Normally Queue.Clear() is called, therefore call ResetQueue() afterwards.
		/// </summary>
		/// <param name="size">The new image size in bytes.</param>
		/// <returns>the new number of images, the buffer is able to store.</returns>
		public int SetImageSize(int size)
		{
			if(m_mem == null)
			{
				throw new InvalidOperationException("Image buffer not set");
			}

			m_imageSize = size;
			// This reuses the existing buffer, so size must be positive. For example, 100,663,296
			// bytes / 2,000,000 gives 50 slots.
			m_numImages = m_mem.Length / size;
			// Every slot becomes free again, including slots callers still hold. Releasing those
			// later adds them a second time.
			ResetQueue();
			return m_numImages;
		}
		
		/// <summary>
		/// Sets the image buffer size of the image queue based on the image size per image.
		/// </summary>
		/// <param name="size">The new image size in bytes.</param>
		/// <param name="numImages">The number of images the buffer is able to store.</param>
		/// <returns>the new number of images, the buffer is able to store.</returns>
		/// <remarks>Warning: the size given here must correspond exactly to the size of the image in the device.</remarks>
		public int SetImageSize(int size, int numImages)
		{
            m_imageSize = size;
			// Clear gives a new empty queue and drops the old buffer before the new one is
			// allocated. Only call this while no slot is handed out or in use.
			Clear(); // don't clear it at any other time unless you can be sure the q isn't being used

			// A non-positive size leaves no buffer and zero capacity. Returning here also avoids
			// dividing by size.
			if( size <= 0 )
			{
				m_mem = null;
				m_numImages = 0;
				return 0;
			}
			// Reserve enough memory.

			long mem = CheckForAvailableMemory();

            // Crimp by 90%
            mem = (long)(mem * 0.9);


			// The request is capped at 90% of the available memory. For example, 100 images of
			// 1,000,000 bytes ask for 100,000,000 bytes.
			long neededMem = (long)numImages * (long)size < mem ? (long)numImages * (long)size : mem;

			// Allocate as much memory as the IEEE 1394 layer uses
			mem = neededMem;
			// This converts to whole megabytes and adds 1 to round up. For example, 100,000,000
			// bytes gives 95 MB, then 96 MB.
			mem /= (1024 * 1024);
			mem += 1;
			// The buffer is one byte array addressed by int offsets, so it holds at most 2047 MB.
			mem = Math.Min(mem, int.MaxValue / (1024 * 1024));
			m_numImages = -1;
			// The loop ends at the first successful allocation, or when the size drops below 1 MB.
			// After each failure it shrinks by 10% (96, 86, 77 MB and so on).
			while (m_numImages < 0 && mem >= 1) 
			{
				MemoryFailPoint failPoint = null;
				try 
				{
					// MemoryFailPoint throws InsufficientMemoryException if that many megabytes
					// cannot be expected. The finally block releases this check again after the
					// allocation.
					failPoint = new MemoryFailPoint((int)mem);
					// The slot count uses the whole rounded megabytes. For example, 96 * 1048576 /
					// 1,000,000 gives 100 slots, and the leftover bytes stay unused.
					m_numImages = (int)mem * 1024 * 1024 / size;
					m_mem = new Byte[m_numImages * size];
				}
				catch(InsufficientMemoryException)
				{
					mem = (long)(mem * 0.9);
					
					m_numImages = -1;
				}
				catch(Exception e) when (e is NotImplementedException || e is PlatformNotSupportedException)
				{
					// Where the runtime has no memory fail point (Mono), the buffer is allocated
					// without the check.
					m_numImages = (int)mem * 1024 * 1024 / size;
					m_mem = new Byte[m_numImages * size];
				}
				finally 
				{
					if (failPoint != null) 
					{
						((IDisposable)failPoint).Dispose();
						failPoint = null;
					}
				}
			}
						
			ResetQueue();
			Byte[] block = new Byte[size];
			for (int i = 0; i < m_numImages; i++) 
			{
				System.Buffer.BlockCopy(block, 0, m_mem, size * i, size);
			}
			block = null;

			return m_numImages;
		}

		/// <summary>
		/// Gets the maximum number of storable images in the current image buffer.
		/// </summary>
		/// <returns>The maximum number of storable images in the current image buffer.</returns>
		public int GetMaxNumberOfImages()
		{
			return m_numImages;
		}

		/// <summary>
		/// Returns the number of free offsets.
		/// </summary>
		/// <returns>Free offsets or images in the queue.</returns>
		public int CountNumberOfFreeOffsets()
		{
			return m_ImageOffsetQueue.Count;
		}

		/// <summary>
		/// Returns the next offset in the queue.
		/// </summary>
		/// <returns>Returns the queue head offset or -1 if no offsets are in the queue.</returns>
		public int GetOffsetToNextImage()
		{
			if(m_ImageOffsetQueue.Count > 0)
			{
				// Slots come back first in, first out, so the slot released longest ago is reused
				// first.
				return m_ImageOffsetQueue.Dequeue();
			}
			else
				return -1;
		}

		/// <summary>
		/// Releases an offset to the queue.
		/// </summary>
		/// <param name="offset">The offset.</param>
		public void ReleaseOffset(int offset)
		{
			// Duplicates are not checked. An offset released twice is handed out twice.
			m_ImageOffsetQueue.Enqueue(offset);
		}

		
		
		/// <summary>
		/// Returns the memory the queue holds.
		/// </summary>
		/// <returns>A memory block the queue is responsible for.</returns>
		public byte[] GetImageMemory()
		{
			// This returns the live buffer itself. After Clear or SetImageSize(size, numImages), a
			// reference held earlier points to the old array.
			return m_mem;
		}
		

		/// <summary>
		/// Removes the offsets from the queue.
		/// This is used when there is a resolution change in the camera and the
		/// offsets that are left over from the last acquired image, are no longer valid
		/// </summary>
		public void RemoveOffsets(List<int> offsets)
		{
			int[] ImageOffsetArray = null;
			List<int> UnusedOffsetQueue = null;
			ImageOffsetArray = new int[m_ImageOffsetQueue.Count];

			// This copies a snapshot so the queue can be rebuilt without the removed offsets,
			// keeping the order of the rest.
			m_ImageOffsetQueue.CopyTo(ImageOffsetArray,0);

			UnusedOffsetQueue = new List<int>();

			for(int i = 0; i < ImageOffsetArray.Length; i++)
			{
				bool add = true;
				int value = ImageOffsetArray[i];
				for (int j = 0; j < offsets.Count; j++)
				{
					// Every queued copy of a listed offset is dropped. Listed offsets that are not
					// queued are ignored, and slots currently handed out are not touched.
					if (offsets[j] == value)
					{
						add = false;
						break;
					}
					
				}


				if (add )
				{
					UnusedOffsetQueue.Add(ImageOffsetArray[i]);
				}

				
			}
				
			m_ImageOffsetQueue.Clear();
			for(int i = 0; i < UnusedOffsetQueue.Count; i++)
			{
				m_ImageOffsetQueue.Enqueue(UnusedOffsetQueue[i]);
			}

			
		}

		/// <summary>
		/// Resets the queue.
		/// </summary>
		public void ResetQueue()
		{
			// create the queue for all the images 
			m_ImageOffsetQueue = new Queue<int>(m_numImages);

			for(int i = 0; i < m_numImages; i++)
			{
				// Offsets are byte positions in the buffer. For example, a size of 1,000,000 gives
				// 0, 1,000,000, 2,000,000 and so on.
				m_ImageOffsetQueue.Enqueue(i * m_imageSize);
			}
		}
		
		/// <summary>
		/// Checks the memory available in the current
		/// process to record data.
		/// </summary>
		/// <returns>the available memory in bytes</returns>
		public static long CheckForAvailableMemory(long sizeImage)
		{
			
			if(sizeImage <= 0)
			{
				return 0;
			}
			
			// The result is the number of images that fit, not bytes. It is 0 for a size of zero
			// or less.
			return CheckForAvailableMemory() / sizeImage;
		}

		#region Dispose support
		/// <summary>
		/// Dispose method. 
		/// if Dispose is  called by a user's code put the values of bools
		/// disposing variable to true.
		/// if finalize method and references internal members are ok but
		/// well need to clean up the local variables.
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{

			// The object user should not have to explicitly call the
			// Dispose method but instead should
			// rely on the finalizer to do cleanup.
			// That would have us call close() from
			// the finalizer. Since finalizers run on their
			// own thread this might create
			// interesting multithreading scenarios.

			if (disposing)
			{
				DisposeNativeResources();
			}
			else
			{
				// Without disposing, only the managed cleanup runs, and that cleanup is empty.
				DisposeManagedResources();
			}
		}

		
		/// <remarks>Implements <see cref="IDisposable"/>.</remarks>
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		#endregion
	}

    /// <summary>
    /// Recording State.
    /// </summary>
	public class RecordingState : IDisposable
	{
        /// <summary>
        /// The state.
        /// </summary>
		private RECORDING_STATE mState;

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordingState"/> class.
        /// </summary>
        /// <param name="_State">The _ state.</param>
		public RecordingState(RECORDING_STATE _State)
		{
			mState = _State;
		}

        /// <summary>
        /// Disposes the native resources.
        /// </summary>
		private void DisposeNativeResources()
		{

		}

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <returns>The state of the recording.</returns>
		public RECORDING_STATE GetState()
		{
			return mState;
		}

		#region IDisposable Members

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposing)
		{

			// The object user should not have to explicitly call the
			// Dispose method but instead should
			// rely on the finalizer to do cleanup.
			// That would have us call close() from
			// the finalizer. Since finalizers run on their
			// own thread this might create
			// interesting multithreading scenarios.

			if (disposing)
			{
				DisposeNativeResources();
			}
		}

        /// <summary>
        /// Releases all resource used by the <see cref="RecordingState"/> object.
        /// </summary>
        /// <remarks>Calling <see cref="Dispose()"/> allows the resources used by
        /// the <see cref="RecordingState"/> to be reallocated for other purposes. For more
        /// information about <see cref="Dispose()"/>, see <see href="https://docs.microsoft.com/dotnet/api/system.idisposable.dispose">
        /// Implementing a Dispose Method</see>.</remarks>
        public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		#endregion
	}

	/// <summary>
	/// Each state subclass only fixes the RECORDING_STATE passed to the base class.
	/// </summary>
	public class StateIdle : RecordingState
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="StateIdle"/> class.
        /// </summary>
		public StateIdle()
			: base(RECORDING_STATE.IDLE)
		{

		}

	}

	public class StatePreRecording : RecordingState
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="StatePreRecording"/> class.
        /// </summary>
		public StatePreRecording()
			: base(RECORDING_STATE.PRE_RECORDING)
		{

		}
	}

	public class StateRecording : RecordingState
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="StateRecording"/> class.
        /// </summary>
		public StateRecording()
			: base(RECORDING_STATE.RECORDING)
		{

		}

	}

    /// <summary>
    /// Status event argss.
    /// </summary>
	public class RecorderStatusEventArgs : EventArgs
	{
        /// <summary>
        /// The state.
        /// </summary>
		private RECORDING_STATE mState;

        /// <summary>
        /// Initializes a new instance of the <see cref="RecorderStatusEventArgs"/> class.
        /// </summary>
        /// <param name="state">The state.</param>
		public RecorderStatusEventArgs(RECORDING_STATE state)
		{
			mState = state;
		}

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>The state of the recording.</value>
		public RECORDING_STATE State
		{
			get
			{
				return mState;
			}
		}

	}
}
