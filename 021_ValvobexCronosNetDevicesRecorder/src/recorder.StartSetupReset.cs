#pragma warning disable 1591

namespace Valvobex.Cronos.Net.Devices.Recorder
{
    using System;
    using System.Threading;
    using System.Xml.Linq;

    public abstract partial class Recorder
    {
        /// <summary>
        /// Start recording. Frames kept by pre-recording are written first; without
        /// pre-recording, queued frames older than frameNumber are dropped.
        /// </summary>
        /// <param name="frameNumber">The first frame number to record</param>
        public virtual void Start(ulong frameNumber)
        {
            if (this.IsRecording())
                return;
            RecordingState previous = this.m_State;
            try
            {
                Monitor.Enter(this.m_objLockSeq);
                raise_PreProcessing(this, EventArgs.Empty);
                this.RecordedImages = 0;
                this.m_dLostImages = 0;
                this.m_lLastTimeLapseTimestamp = 0;
                this.m_NextFrameNumberToRecord = 0;
                this.LastRecordedFrameNumber = 0;
                if (!this.m_UsePreRecordingBuffer && this.m_QueueOfImagesToWrite != null)
                {
                    Monitor.Enter(this.m_LockQueueOfImagesToWrite);
                    try
                    {
                        while (this.m_QueueOfImagesToWrite.Count > 0 && this.m_QueueOfImagesToWrite.Peek().m_frameNumber < frameNumber)
                            AddImageToQueueOfFreeImages(this.m_QueueOfImagesToWrite.Dequeue().m_offset);
                    }
                    finally
                    {
                        Monitor.Exit(this.m_LockQueueOfImagesToWrite);
                    }
                }
                this.SetState(new StateRecording());
                try
                {
                    this.Start();
                }
                catch (Exception)
                {
                    // A recording that can't be opened leaves the recorder as it was.
                    this.SetState(previous);
                    throw;
                }
                this.m_Stopwatch.Reset();
                this.m_Stopwatch.Start();
            }
            finally
            {
                Monitor.Exit(this.m_objLockSeq);
            }
            raise_RecorderStatusChanged(this, new RecorderStatusEventArgs(RECORDING_STATE.RECORDING));
        }

        /// <summary>
        /// Take the recorder settings: time-lapse, pre-recording, and the derived recorder's own
        /// (folder, file names). Settings not given keep their value (the sub-folder defaults of
        /// the constructor, the sizes the recorder reports).
        /// </summary>
        public void Setup(XElement settings)
        {
            Monitor.Enter(this.m_Settings);
            try
            {
                foreach (XAttribute attribute in settings.Attributes())
                    this.m_Settings.XMLData.SetAttributeValue(attribute.Name, attribute.Value);
            }
            finally
            {
                Monitor.Exit(this.m_Settings);
            }
            this.m_bTimeLapse = this.m_Settings.IsTimeSpanEnabled;
            this.m_lTimeLapseInterval = this.m_Settings.TimeSpan;
            this.IsPreRecordingEnabled = this.m_Settings.IsPreRecordingEnabled;
            if (!this.IsRecording())
                this.SetState(this.m_UsePreRecordingBuffer ? (RecordingState)new StatePreRecording() : new StateIdle());
            this.SetupSpecial(this.m_Settings);
        }

        /// <summary>
        /// Leave recording: back to pre-recording when it is enabled, else idle. The counters of
        /// the recording stay readable in Settings until the next start.
        /// </summary>
        protected void Reset()
        {
            this.SetState(this.m_UsePreRecordingBuffer ? (RecordingState)new StatePreRecording() : new StateIdle());
            this.m_lLastTimeLapseTimestamp = 0;
            this.m_NextFrameNumberToRecord = 0;
            this.m_Stopwatch.Stop();
            raise_RecorderStatusChanged(this, new RecorderStatusEventArgs(this.m_State.GetState()));
        }
    }
}
#pragma warning restore 1591
