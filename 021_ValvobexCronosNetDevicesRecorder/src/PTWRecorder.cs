/*
 * Extends the file recorder with image geometry, a 14-bit default depth and a pointer to native
 * file-format state. Start and Stop store the given frame number before passing the call to the
 * base class. When single-frame mode is on, write signalling is held back until the image queue is
 * at least half full. Disposing with disposing true stops the recording, drops the buffer and
 * frees the native format. The finalizer path only frees the native format. In both cases the base
 * class is disposed afterwards.
 */
using System;
using Valvobex.Cronos.Entities.XmlUtils;
using System.IO;

namespace Valvobex.Cronos.Net.Devices.Recorder
{
    public partial class PTWRecorder : FileRecorder
    {
        #region File variables
        protected UInt32 m_dwImageWidth = 0;
        protected UInt32 m_dwImageHeight = 0;
        protected UInt16 m_wBitDepth = 14;
        /// <summary>
        /// Native file-format state, released through DeleteFileFormat in FreeResourcesWanted.
        /// </summary>
        protected unsafe d1x* m_PtrFileFormat = null;
        /// <summary>
        /// Timestamp of first image camera frame time
        /// </summary>
        protected UInt64 m_qwFirstCameraFrameTime = 0;
        /// <summary>
        /// Timestamp of first image synchronized time
        /// </summary>
        protected UInt64 m_qwFirstFrameSynchronisedTime = 0;

        private byte[] m_emptyBuffer;
        private UInt32 m_u32_CameraContextSize;
        private bool m_UseFileSingleFrame = false;
        #endregion

        /// <summary>
        /// Frame numbers passed to Start and Stop; OnFinalize calls Stop(0), which records a stop
        /// frame of zero.
        /// </summary>
        private UInt64 m_CurrentFrameNumber;
        private UInt64 m_startframenumber;
        private UInt64 m_stopframenumber;

        public PTWRecorder()
        {
            unsafe
            {
                try
                {
                    m_PtrFileFormat = null;
                    m_u32_CameraContextSize = 0;
                    m_emptyBuffer = null;
                    m_UseFileSingleFrame = false;
                    m_startframenumber = 0;
                    m_stopframenumber = 0;
                }
                catch (Exception)
                {
                    // If setup fails, base resources are released before the exception propagates,
                    // because the caller never gets an object to dispose.
                    base.Dispose(true);
                    throw;
                }
            }
        }

        private void OnFinalize()
        {
            Stop(0);
            if (m_emptyBuffer != null)
                m_emptyBuffer = null;

            m_emptyBuffer = null;
            FreeResourcesWanted(true);
            // Cleanup is finished at this point, so the finalizer is suppressed.
            GC.SuppressFinalize(this);
        }

        private unsafe void FreeResourcesWanted(bool all)
        {
            if (m_PtrFileFormat != null)
            {
                d1x* tmp1 = m_PtrFileFormat;
                if (tmp1 != null)
                    DeleteFileFormat(tmp1);
            }
            // The field is cleared in every case, so a second call does nothing.
            m_PtrFileFormat = null;
        }

        protected override void SignalThereAreImagesToWrite()
        {
            // Outside single-frame mode every call signals. In single-frame mode the signal is
            // sent only when fewer than half of m_MaxNumberOfPreRecordingImages offsets are free.
            // With 100, for example, the writer is woken once fewer than 50 free offsets remain.
            if (!m_UseFileSingleFrame || m_ImageQueue.CountNumberOfFreeOffsets() < m_MaxNumberOfPreRecordingImages * 0.5)
            {
                base.SignalThereAreImagesToWrite();
            }
        }

        public override void Start(UInt64 frameNumber)
        {
            m_startframenumber = frameNumber;
            base.Start(frameNumber);
        }

        public override void Stop(UInt64 frameNumber)
        {
            m_stopframenumber = frameNumber;
            base.Stop(frameNumber);
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The base class is disposed in finally, so it runs even if OnFinalize throws.
                try { OnFinalize(); }
                finally { base.Dispose(true); }
            }
            else
            {
                try { FreeResourcesWanted(disposing); }
                finally { base.Dispose(false); }
            }
        }
    }
}
