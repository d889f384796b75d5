#pragma warning disable 1591

namespace Valvobex.Cronos.Net.Devices.Recorder
{
    using System;
    using System.Threading;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Linq;
    using Valvobex.Cronos.Entities.XmlUtils;

    /// <summary>
    /// The base class of all recorders
    /// All recorders must be derived from the Recorder class
    /// </summary>
    public abstract partial class Recorder : System.IDisposable
    {
        protected bool m_disposed;
        protected RecordingState m_State;
        protected RecorderXml m_Settings;
        private uint m_recordedImages;
        private ulong m_dLostImages;
        private Stopwatch m_Stopwatch;
        private long m_lTimeLapseInterval;
        private bool m_bTimeLapse;
        private long m_lLastTimeLapseTimestamp;
        private object m_objLockSeq;
        protected int m_ImageSize;
        protected int m_SizeImageBuffer;
        protected int m_SizeImageBufferPreRecording;
        protected bool m_UsePreRecordingBuffer;
        protected bool m_UseSeqX;
        private object m_objLock;
        protected Queue<ImageToRecord> m_QueueOfImagesToWrite;
        protected object m_LockQueueOfImagesToWrite;
        protected uint m_dwImagePacketsCount;
        private ImageQueue m_ImageQueueOfSkippedFrames;
        private Queue<ImageToRecord> m_QueueOfSkippedFrames;
        protected int m_MaxNumberOfPreRecordingImages;
        protected ImageQueue m_ImageQueue;
        protected ulong m_StopRecordingFrameNumber;
        protected ulong m_AutoStopRecordingAfterNumberOfFrames;
        protected ulong m_StopRecordingAfterNumberOfFrames;
        private byte[][] m_ImageBuffers;
        private byte[] m_ImageBuffer;
        private long m_lLastTimestamp;
        private ulong m_frameCounter;
        private ulong m_dwNrFramesMissedWhenNotRecording;
        private ulong m_dwLastWritenFrame;
        private ulong m_dwLastKeepedFrame;
        protected ulong m_NextFrameNumberToRecord;
        protected int m_nWantedQueueSize;

        protected abstract XElement Start();

        protected abstract void Stop();

        protected abstract void SignalThereAreImagesToWrite();

        public abstract bool SetupSpecial(RecorderXml recorderXML);

        protected Recorder()
        {
            this.m_disposed = false;
            this.m_Settings = new RecorderXml();
            this.RecordedImages = 0x0;
            this.m_dLostImages = 0x0;
            this.m_Stopwatch = new Stopwatch();
            this.m_bTimeLapse = false;
            this.m_lLastTimeLapseTimestamp = 0x0;
            this.m_objLockSeq = new object();
            this.m_ImageSize = 0x0;
            this.m_SizeImageBuffer = 10;
            this.m_SizeImageBufferPreRecording = 600;
            this.m_UsePreRecordingBuffer = false;
            this.m_objLock = new object();
            this.m_QueueOfImagesToWrite = null;
            this.m_LockQueueOfImagesToWrite = new object();
            this.m_ImageQueueOfSkippedFrames = new ImageQueue();
            this.m_MaxNumberOfPreRecordingImages = 600;
            this.m_ImageQueue = new ImageQueue();
            this.m_AutoStopRecordingAfterNumberOfFrames = 0;
            this.m_StopRecordingAfterNumberOfFrames = 0;
            this.m_dwNrFramesMissedWhenNotRecording = 0x0;
            this.m_dwLastWritenFrame = 0x0;
            this.m_dwLastKeepedFrame = 0x0;
            this.m_Settings.CreateSubFolderSettings(true, true, 0x0, "Capture");
            this.SetState(new StateIdle());
            // -1 means no wanted size, so the maximum in SetImageSize falls back to
            // m_SizeImageBuffer.
            this.m_nWantedQueueSize = -0x1;
            // Defaults to one packet per frame, so packet numbers equal frame numbers.
            this.m_dwImagePacketsCount = 0x1;
            this.m_frameCounter = 0;
        }

        /// <summary>
        /// Stop(0) runs first so the derived recorder shuts down before the queue memory is
        /// released. Without disposing only the flag is set.
        /// </summary>
        protected void Delete(bool disposing)
        {
            if (!this.m_disposed && disposing)
            {
                this.Stop(0x0);
                if (this.m_ImageQueue != null)
                {
                    IDisposable imageQueue = this.m_ImageQueue as IDisposable;
                    if (imageQueue != null)
                    {
                        imageQueue.Dispose();
                    }
                    this.m_ImageQueue = null;
                }
                if (this.m_ImageQueueOfSkippedFrames != null)
                {
                    IDisposable imageQueueSkipped = this.m_ImageQueueOfSkippedFrames as IDisposable;
                    if (imageQueueSkipped != null)
                    {
                        imageQueueSkipped.Dispose();
                    }
                    this.m_ImageQueueOfSkippedFrames = null;
                }
            }
            this.m_disposed = true;
        }

        protected void SetState(RecordingState state)
        {
            this.m_State = state;
        }

        /// <summary>
        /// Events
        /// </summary>
        public virtual event System.EventHandler PreProcessing;
        public virtual event System.EventHandler PostProcessing;
        public virtual event System.EventHandler<RecorderStatusEventArgs> RecorderStatusChanged;

        /// <summary>
        /// Raises the PreProcessing event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void raise_PreProcessing(object sender, System.EventArgs e)
        {
            EventHandler handler = this.PreProcessing;
            if (handler != null)
                handler(sender, e);
        }

        /// <summary>
        /// Raises the PostProcessing event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void raise_PostProcessing(object sender, System.EventArgs e)
        {
            EventHandler handler = this.PostProcessing;
            if (handler != null)
                handler(sender, e);
        }

        /// <summary>
        /// Raises the RecorderStatusChanged event.
        /// </summary>
        /// <param name="e">A <see cref="RecorderStatusEventArgs"/> that contains the event data.</param>
        protected virtual void raise_RecorderStatusChanged(object sender, RecorderStatusEventArgs e)
        {
            EventHandler<RecorderStatusEventArgs>  handler = this.RecorderStatusChanged;
            if (handler != null)
                handler(sender, e);
        }


        /// <summary>
        /// Stop recording according to the specified counter
        /// </summary>
        /// <param name="frameNumber">Counter value so that to wait for before stopping recording</param>
        public virtual void Stop(ulong frameNumber)
        {
            // Does nothing unless recording, so stopping twice is harmless.
            if (!this.IsRecording())
                return;
            try
            {
                // The same lock as AddImage is held, so no frame is added while the stop frame is
                // set and the derived recorder stops.
                Monitor.Enter(this.m_objLockSeq);
                // Set before Stop() so the derived recorder can use it to find the last frame in
                // the skipped-frame store.
                this.m_StopRecordingFrameNumber = frameNumber;
                this.Stop();
                this.Reset();
            }
            catch (System.Exception)
            {
            }
            finally
            {
                Monitor.Exit(this.m_objLockSeq);
            }
        }

        protected virtual void BoostRecorder()
        {
        }

        /// <summary>
        /// Give back the state of the recorder
        /// </summary>
        /// <returns>To flag indicating that the recorder is recording</returns>
        public bool IsRecording()
        {
            if (this.m_State.GetState() == RECORDING_STATE.RECORDING)
                return (true);
            return (false);
        }

        /// <summary>
        /// Set the image size in the recorder
        /// The image size effects the allocated memory size
        /// </summary>
        /// <param name = "bytes">Size of the frame in bytes</param>
        public void SetImageSize(int bytes)
        {
            try
            {
                Monitor.Enter(this.m_objLockSeq);
                // With pre-recording already set up, the skipped-frame store is resized only when
                // the size really changes, but the main queue is always rebuilt. That drops any
                // queued entries.
                if ((this.m_UsePreRecordingBuffer) && (this.m_QueueOfImagesToWrite != null))
                {
                    if (bytes != this.m_ImageSize)
                    {
                        this.m_ImageSize = bytes;
                        this.m_Settings.ImageSize = this.m_ImageSize;
                        this.m_ImageQueueOfSkippedFrames.SetImageSize(this.m_ImageSize);
                        this.m_QueueOfSkippedFrames = new Queue<ImageToRecord>(this.m_ImageQueueOfSkippedFrames.GetMaxNumberOfImages());
                    }
                    this.m_MaxNumberOfPreRecordingImages = this.m_ImageQueue.SetImageSize(this.m_ImageSize);
                    this.m_QueueOfImagesToWrite = new Queue<ImageToRecord>(this.m_ImageQueue.GetMaxNumberOfImages());
                    this.m_Settings.MaxNumberOfFramesInPreRecording = this.m_MaxNumberOfPreRecordingImages - this.m_SizeImageBuffer;
                    this.m_Settings.BufferSize = this.m_ImageQueue.GetMaxNumberOfImages();
                }
                else
                {
                    this.m_ImageSize = bytes;
                    this.m_Settings.ImageSize = this.m_ImageSize;
                    // The skipped-frame store here is sized for 10 images.
                    this.m_ImageQueueOfSkippedFrames.SetImageSize(this.m_ImageSize, 0xa);
                    this.m_QueueOfSkippedFrames = new Queue<ImageToRecord>(this.m_ImageQueueOfSkippedFrames.GetMaxNumberOfImages());
                    // The queue holds the larger of the default buffer size and the wanted size,
                    // which is -1 until set, so the default applies. Pre-recording then adds its
                    // own room: with 10 and 600, 610 slots.
                    int numberOfImages = (this.m_SizeImageBuffer > this.m_nWantedQueueSize) ? this.m_SizeImageBuffer : this.m_nWantedQueueSize;
                    if ((this.m_State.GetState() == RECORDING_STATE.PRE_RECORDING) || (this.m_UsePreRecordingBuffer))
                    {
                        numberOfImages += this.m_SizeImageBufferPreRecording;
                    }
                    this.m_MaxNumberOfPreRecordingImages = this.m_ImageQueue.SetImageSize(this.m_ImageSize, numberOfImages);
                    this.m_QueueOfImagesToWrite = new Queue<ImageToRecord>(this.m_ImageQueue.GetMaxNumberOfImages());
                    // The pre-recording capacity shown excludes the reserve slots kept free by
                    // GetOffsetForImage, for example 610 - 10 = 600.
                    this.m_Settings.MaxNumberOfFramesInPreRecording = this.m_MaxNumberOfPreRecordingImages - this.m_SizeImageBuffer;
                    this.m_Settings.BufferSize = this.m_ImageQueue.GetMaxNumberOfImages();
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                Monitor.Exit(this.m_objLockSeq);
            }
        }

        /// <summary>
        /// Add an image to the recorder queue according to the set recorder state
        /// </summary>
        /// <param name = "imageData">Image provided to the recorder</param>
        /// <param name = "offsetImage">offset in the image data</param>
        /// <param name = "timestamp">The timestamp when the image was generated</param>
        /// <returns>The frame number</returns>
        public ulong AddImage(byte[] imageData, int offsetImage, long timestamp)
        {
            int offset;
            try
            {
                Monitor.Enter(this.m_objLockSeq);
                this.m_frameCounter++;
                if (this.m_bTimeLapse)
                {
                    if ((this.m_State.GetState() != RECORDING_STATE.IDLE))
                    {
                        // The first frame is always accepted.
                        if ((this.m_lLastTimeLapseTimestamp == 0x0) || ((timestamp - this.m_lLastTimeLapseTimestamp) >= this.m_lTimeLapseInterval))
                        {
                            this.m_lLastTimeLapseTimestamp = timestamp;
                        }
                        else
                        {
                            // Frames between accepted ones go to the skipped-frame store and never
                            // reach m_ImageQueue. The returned counter still advances, so callers
                            // see every frame numbered.
                            KeepImage(imageData, offsetImage, this.m_frameCounter, timestamp);
                            return (this.m_frameCounter);
                        }
                    }
                }
                else if (this.IsRecording())
                {
                    // m_NextFrameNumberToRecord stays 0 until one frame has set it, so the first
                    // frame after start never counts as lost. Counts are in packets: with
                    // m_dwImagePacketsCount 4, the last frame 10 expects 44 next; if frame 12
                    // arrives, 48 - 44 = 8 packets are added to the lost count.
                    if ((this.m_NextFrameNumberToRecord > 0) && (this.m_frameCounter * this.m_dwImagePacketsCount > this.m_NextFrameNumberToRecord))
                    {
                        //lost images
                        this.m_dLostImages += this.m_frameCounter * this.m_dwImagePacketsCount - this.m_NextFrameNumberToRecord;
                    }
                }
                // Set on every frame, including frames seen while not recording, so the gap check
                // above only measures gaps between consecutive frames. Example: frame 5 with 2
                // packets per frame expects 12 next.
                this.m_NextFrameNumberToRecord = (this.m_frameCounter + 1) * this.m_dwImagePacketsCount;
                offset = GetOffsetForImage();
                // A negative offset means no slot could be found. The frame is then neither copied
                // nor queued, but its number is still returned.
                if (offset >= 0)
                {
                    // Copies exactly m_ImageSize bytes. imageData must hold at least offsetImage +
                    // m_ImageSize bytes, or BlockCopy throws and the catch below drops the frame
                    // silently.
                    System.Buffer.BlockCopy(imageData, offsetImage, this.m_ImageQueue.GetImageMemory(), offset, this.m_ImageSize);
                    AddImageToQueueOfImagesToWrite(offset, this.m_frameCounter, timestamp);
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                Monitor.Exit(this.m_objLockSeq);
            }
            return (this.m_frameCounter);
        }

        /// <summary>
        /// Pause recording according to the specified counter
        /// </summary>
        /// <param name="frameNumber">Counter value so that to wait for before pausing recording</param>
        public void Pause(ulong frameNumber)
        {
            if (!this.IsRecording())
                return;

            // Only reached while recording.
            throw new System.NotImplementedException("Pause not yet implemented");
        }

        public XElement Settings
        {
            get
            {
                XElement newSettings = null;
                try
                {
                    // Locks on the settings object itself, so it does not block frame intake. A
                    // new XElement is built from the data, so callers get a copy. On failure null
                    // is returned.
                    Monitor.Enter(this.m_Settings);
                    this.m_Settings.IsRecording = this.IsRecording();
                    this.m_Settings.FrameCount = this.RecordedImages;
                    // The 64-bit count is cut to 32 bits here and wraps once it passes
                    // uint.MaxValue.
                    this.m_Settings.LostImages = (uint)this.m_dLostImages;
                    System.TimeSpan cronosTime = this.m_Stopwatch.Elapsed;
                    this.m_Settings.ElapsedTime = cronosTime;
                    newSettings = new XElement(this.m_Settings.XMLData);
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    Monitor.Exit(this.m_Settings);
                }
                return (newSettings);
            }
        }

        /// <summary>
        /// No lock is taken here. Set this before frames arrive, or the lost-image math sees a
        /// jump.
        /// </summary>
        public void SetFrameCounter(ulong counter)
        {
            this.m_frameCounter = counter;
        }

        public uint RecordedImages
        {
            get
            {
                return (this.m_recordedImages);
            }
            set
            {
                this.m_recordedImages = value;
            }
        }

        public bool UseTimeSpan
        {
            get
            {
                return (this.m_bTimeLapse);
            }
        }

        public long TimeSpan
        {
            get
            {
                return (this.m_lTimeLapseInterval);
            }
        }

        public bool IsPreRecordingEnabled
        {
            get
            {
                return (this.UsePreRecordingBuffer);
            }
            set
            {
                // With no image size yet, only the flag changes. The queue is sized later by
                // SetImageSize, which reads the same flag.
                if ((this.m_UsePreRecordingBuffer == value) || (this.m_ImageSize == 0))
                {
                    this.m_UsePreRecordingBuffer = value;
                    return;
                }
                try
                {
                    Monitor.Enter(this.m_objLockSeq);
                    this.m_UsePreRecordingBuffer = value;
                    int numberOfImages = (this.m_SizeImageBuffer > this.m_nWantedQueueSize) ? this.m_SizeImageBuffer : this.m_nWantedQueueSize;
                    if ((this.m_State.GetState() == RECORDING_STATE.PRE_RECORDING) || (this.m_UsePreRecordingBuffer))
                    {
                        numberOfImages += this.m_SizeImageBufferPreRecording;
                    }
                    this.m_MaxNumberOfPreRecordingImages = this.m_ImageQueue.SetImageSize(this.m_ImageSize, numberOfImages);
                    // Rebuilding the queue of images to write discards frames that are already
                    // waiting, so toggling this while frames are buffered loses them.
                    this.m_QueueOfImagesToWrite = new Queue<ImageToRecord>(this.m_ImageQueue.GetMaxNumberOfImages());
                    this.m_Settings.MaxNumberOfFramesInPreRecording = this.m_MaxNumberOfPreRecordingImages - this.m_SizeImageBuffer;
                    this.m_Settings.BufferSize = this.m_ImageQueue.GetMaxNumberOfImages();
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    Monitor.Exit(this.m_objLockSeq);
                }
            }
        }

        public bool UsePreRecordingBuffer
        {
            get
            {
                return (this.m_UsePreRecordingBuffer);
            }
            set
            {
                this.m_UsePreRecordingBuffer = value;
            }
        }

        public int SizeImageBuffer
        {
            get
            {
                return (this.m_SizeImageBuffer);
            }
            set
            {
                this.m_SizeImageBuffer = value;
            }
        }

        public int SizeImageBufferPreRecording
        {
            get
            {
                return (this.m_SizeImageBufferPreRecording);
            }
            set
            {
                this.m_SizeImageBufferPreRecording = value;
            }
        }

        /// <summary>
        /// Add an image to the free queue
        /// </summary>
        /// <param name = "offset">offset in the buffer</param>
        protected void AddImageToQueueOfFreeImages(int offset)
        {
            try
            {
                // Uses the same lock as GetOffsetForImage, so a slot is never freed while another
                // is being chosen.
                Monitor.Enter(m_objLock);
                this.m_ImageQueue.ReleaseOffset(offset);
            }
            finally
            {
                Monitor.Exit(m_objLock);
            }
        }

        /// <summary>
        /// Gets the offset in the image memory where the next image is stored.
        /// If no free offset is available the oldest image waiting to be written is dropped.
        /// </summary>
        /// <returns>The offset for the next image, or -1 if none is available</returns>
        private int GetOffsetForImage()
        {
            int offset;
            ImageToRecord image = null;
            offset = -1;
            try
            {
                Monitor.Enter(this.m_objLock);
                // When not recording, the queue acts as a ring: once fewer than m_SizeImageBuffer
                // offsets are free and frames are waiting, the oldest waiting frame's slot is
                // reused. The pre-recording history then holds the newest frames and always leaves
                // m_SizeImageBuffer slots in reserve.
                if (this.m_State.GetState() != RECORDING_STATE.RECORDING)
                {
                    if ((this.m_QueueOfImagesToWrite.Count > 0) && (this.m_ImageQueue.CountNumberOfFreeOffsets() < this.m_SizeImageBuffer))
                    {
                        image = GetNextImageToWrite();
                        offset = (image == null) ? -1 : image.m_offset;
                    }
                    else
                    {
                        offset = this.m_ImageQueue.GetOffsetToNextImage();
                    }
                }
                else if (this.m_ImageQueue.CountNumberOfFreeOffsets() > 0)
                {
                    offset = this.m_ImageQueue.GetOffsetToNextImage();
                    // Below 10 free slots the derived recorder gets a chance to drain faster. The
                    // base BoostRecorder does nothing.
                    if (this.m_ImageQueue.CountNumberOfFreeOffsets() < 10)
                    {
                        BoostRecorder();
                    }
                }
                else
                {
                    // The queue is full while recording: the oldest unwritten frame is dropped and
                    // its slot reused, and that drop is counted as a lost image. If nothing is
                    // waiting either, -1 is returned and the new frame is not stored.
                    image = GetNextImageToWrite();
                    if (this.IsRecording())
                    {
                        this.m_dLostImages = this.m_dLostImages + 0x1;
                    }
                    offset = (image == null) ? -1 : image.m_offset;
                }
            }
            finally
            {
                Monitor.Exit(this.m_objLock);
            }
            return offset;
        }

        /// <summary>
        /// Add an image to the queue of images that are waiting of being written into a file
        /// </summary>
        /// <param name = "offset">Byte offset in the image</param>
        /// <param name = "frameNumber">Current frame number</param>
        /// <param name = "timestamp">The timestamp when the image was generated</param>
        protected void AddImageToQueueOfImagesToWrite(int offset, ulong frameNumber, long timestamp)
        {
            try
            {
                Monitor.Enter(this.m_LockQueueOfImagesToWrite);
                this.m_QueueOfImagesToWrite.Enqueue(new ImageToRecord(frameNumber, offset, timestamp));
            }
            finally
            {
                Monitor.Exit(this.m_LockQueueOfImagesToWrite);
            }
            // Only a recording recorder is woken. Pre-recorded frames wait in the queue until
            // recording starts.
            if (this.IsRecording())
            {
                SignalThereAreImagesToWrite();
            }
        }

        /// <summary>
        /// Get the next image to be written in the file
        /// </summary>
        /// <returns>A list that includes the frame metedata and the offset ine the shared memory area</returns>
        protected ImageToRecord GetNextImageToWrite()
        {
            ImageToRecord image = null;
            image = null;
            try
            {
                Monitor.Enter(this.m_LockQueueOfImagesToWrite);
                if (this.m_QueueOfImagesToWrite.Count > 0)
                    image = this.m_QueueOfImagesToWrite.Dequeue();
            }
            finally
            {
                Monitor.Exit(this.m_LockQueueOfImagesToWrite);
            }
            return (image);
        }

        /// <summary>
        /// Reset last keeped frame number
        /// Reset last frame number that should be kept
        /// </summary>
        protected void ResetQueueOfSkippedFrames()
        {
            this.m_dwLastKeepedFrame = 0;
            this.m_dwLastWritenFrame = 0;
            if (this.m_QueueOfSkippedFrames != null)
            {
                this.m_QueueOfSkippedFrames.Clear();
            }
            this.m_ImageQueueOfSkippedFrames.ResetQueue();
        }

        /// <summary>
        /// Add an image to the queue of skipped frames to be able to retrieve the correct frame when recording is started
        /// </summary>
        /// <param name = "imageData">Image open for writing in the queue</param>
        /// <param name = "frameCounter">Current frame counter</param>
        protected void KeepImage(byte[] imageData, ulong frameCounter, long timestamp)
        {
            KeepImage(imageData, 0x0, frameCounter, timestamp);
        }

        private void KeepImage(byte[] imageData, int offsetImage, ulong frameCounter, long timestamp)
        {
            ImageToRecord image = null;
            int nextOffset = this.m_ImageQueueOfSkippedFrames.GetOffsetToNextImage();
            image = null;
            if (nextOffset < 0)
            {
                // The store is full: the oldest kept frame's slot is reused for the new frame.
                image = this.m_QueueOfSkippedFrames.Dequeue();
                image = new ImageToRecord(frameCounter, image.m_offset, timestamp);
            }
            else
            {
                image = new ImageToRecord(frameCounter, nextOffset, timestamp);
            }
            // Copies from the given offset in imageData, as AddImage does.
            System.Buffer.BlockCopy(imageData, offsetImage, this.m_ImageQueueOfSkippedFrames.GetImageMemory(), image.m_offset, this.m_ImageSize);
            this.m_QueueOfSkippedFrames.Enqueue(image);
            this.m_dwLastKeepedFrame = frameCounter;
        }

        /// <summary>
        /// Checks whether there are kept skipped images that still have to be written
        /// </summary>
        /// <returns>True if there are skipped images to write</returns>
        protected bool ThereAreSkippedImagesToWrite()
        {
            // Kept frames are pending only while recording, before the stop frame has been
            // written, and when something newer than the last written frame was kept. A value of 0
            // means nothing was kept.
            if (this.IsRecording() && (this.m_dwLastWritenFrame < this.m_StopRecordingFrameNumber) && (this.m_dwLastKeepedFrame > 0) && (this.m_dwLastKeepedFrame > this.m_dwLastWritenFrame))
            {
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// This method is virtual and hence need to be retyped in all derived classes
        /// </summary>
        /// <returns>The first frame that could be be retrieved from the skipped frame. Can be null se return is null.</returns>
        protected virtual ImageToRecord FindTheStopFrameOrTheClosestFound()
        {
            ImageToRecord image;
            ImageToRecord imageToReturn = null;
            image = null;
            imageToReturn = null;
            while (this.m_QueueOfSkippedFrames.Count > 0)
            {
                image = this.m_QueueOfSkippedFrames.Dequeue();
                // A frame matches when the stop number equals its first packet number or falls
                // inside its packets. With 4 packets per frame, frame 8 covers stop numbers 8 to
                // 11. Otherwise the newest frame after the last written one is tracked, and the
                // search ends at the first one past the stop number. Dequeued frames that don't
                // match are gone from the store.
                if ((image.m_frameNumber == this.m_StopRecordingFrameNumber) || ((this.m_StopRecordingFrameNumber > image.m_frameNumber) && (this.m_StopRecordingFrameNumber < (image.m_frameNumber + this.m_dwImagePacketsCount))))
                {
                    imageToReturn = image;
                    break;
                }
                else if (image.m_frameNumber > this.m_dwLastWritenFrame)
                {
                    imageToReturn = image;
                    if (imageToReturn.m_frameNumber > this.m_StopRecordingFrameNumber)
                    {
                        break;
                    }
                }
            }
            return (imageToReturn);
        }

        /// <summary>
        /// Give back the image memory
        /// </summary>
        /// <returns>A pointer to the imaga memory</returns>
        protected byte[] GetSkippedImageMemory()
        {
            return (this.m_ImageQueueOfSkippedFrames.GetImageMemory());
        }

        /// <summary>
        /// Give back the image memory
        /// </summary>
        /// <returns>A pointer to the imaga memory</returns>
        protected byte[] GetImageQueueMemory()
        {
            return (this.m_ImageQueue.GetImageMemory());
        }

        /// <summary>
        /// Set last written frame number
        /// </summary>
        protected ulong LastRecordedFrameNumber
        {
            get
            {
                return (this.m_dwLastWritenFrame);
            }
            set
            {
                this.m_dwLastWritenFrame = value;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Delete(true);
            }
            else
            {
                Delete(false);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
#pragma warning restore 1591
