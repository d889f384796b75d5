using System.IO;
using System.Threading;
using System.Xml.Linq;

namespace Valvobex.Cronos.Net.Devices.Recorder
{
    public partial class FileRecorder
    {
        /// <summary>
        /// The recorder's persisted settings.
        /// </summary>
        protected virtual XElement SaveXmlToElement()
        {
            return new XElement(m_Settings.XMLData);
        }

        /// <summary>
        /// Creates the recording folder and, for a single-file recording, its file, so a folder
        /// that can't be written fails the start. A name already used by an earlier recording is
        /// replaced by a new one.
        /// </summary>
        protected void OpenRecordingFile()
        {
            if (!m_MultipleFilesRecording && File.Exists(m_FileName))
                SetupSpecial(m_Settings);
            Directory.CreateDirectory(m_Directory);
            if (!m_MultipleFilesRecording)
                m_File = new FileStream(m_FileName, FileMode.CreateNew, FileAccess.Write);
        }

        /// <summary>
        /// Writer thread: writes queued images until stopped. At stop it writes the images up to
        /// the stop frame and, in a time-lapse recording, the kept frame at (or closest to) the
        /// stop frame.
        /// </summary>
        private void WriteToFile()
        {
            WaitHandle[] events = new WaitHandle[] { m_EventStopThread, m_EventThereAreImagesInQueue };
            bool stopping = false;
            ImageToRecord image;
            while (!stopping)
            {
                stopping = WaitHandle.WaitAny(events) == 0;
                while ((image = NextImageToWrite(stopping)) != null)
                {
                    WriteImage(GetImageQueueMemory(), image);
                    AddImageToQueueOfFreeImages(image.m_offset);
                }
            }
            if (ThereAreSkippedImagesToWrite())
            {
                image = FindTheStopFrameOrTheClosestFound();
                if (image != null)
                    WriteImage(GetSkippedImageMemory(), image);
            }
        }

        private ImageToRecord NextImageToWrite(bool stopping)
        {
            Monitor.Enter(m_LockQueueOfImagesToWrite);
            try
            {
                if (stopping && m_StopRecordingFrameNumber > 0 && m_QueueOfImagesToWrite.Count > 0 && m_QueueOfImagesToWrite.Peek().m_frameNumber > m_StopRecordingFrameNumber)
                    return null;
                return GetNextImageToWrite();
            }
            finally
            {
                Monitor.Exit(m_LockQueueOfImagesToWrite);
            }
        }

        private void WriteImage(byte[] memory, ImageToRecord image)
        {
            if (m_MultipleFilesRecording)
            {
                if (File.Exists(m_FileName))
                    DetermineFileNameForTimebasedFiles();
                m_File = new FileStream(m_FileName, FileMode.CreateNew, FileAccess.Write);
            }
            Write(memory, image.m_offset, m_ImageSize);
            RecordedImages++;
            LastRecordedFrameNumber = image.m_frameNumber;
            if (m_MultipleFilesRecording)
                CloseFile();
        }
    }
}
