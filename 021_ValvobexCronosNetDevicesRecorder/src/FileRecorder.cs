/*
 * Records images to disk. SetupSpecial builds the target directory and file name from RecorderXml
 * settings and publishes them as a file URI. Start captures the persist element, opens the
 * recording file and launches a background writer thread running WriteToFile at below-normal
 * priority. Stop stops and joins that thread before closing the file and resetting the queue of
 * skipped frames. The thread is woken through two AutoResetEvents, one for queued images and one
 * for stop requests. Closing a SeqX recording appends an FcfWriter section before the stream is
 * closed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Valvobex.Cronos.Fundamentals.IO;
using Valvobex.Cronos.Entities.XmlUtils;
using System.Threading;
using System.Xml.Linq;

namespace Valvobex.Cronos.Net.Devices.Recorder
{
    public partial class FileRecorder : Recorder
    {
        // Class variables
        protected string m_Directory;
        /// <summary>
        /// Full path of the current recording file, rebuilt from m_Directory each time
        /// ConstructTimebasedFileName tries a candidate name.
        /// </summary>
        protected string m_FileName;
        protected string m_FileNamePrefix;
        protected string m_FileExtension;

        /// <summary>
        /// Image queue write to file thread
        /// </summary>
        private Thread m_ThreadWriteToFile = null;
        /// <summary>
        /// Event to signal that there are images in the image queue to write to file
        /// </summary>
        private AutoResetEvent m_EventThereAreImagesInQueue = new AutoResetEvent(false);
        /// <summary>
        /// Event to force the recorded to exit WriteToFile - function
        /// </summary>
        private AutoResetEvent m_EventStopThread = new AutoResetEvent(false);

        /// <summary>
        /// Open recording stream; while it is null, SeekPosition and Write do nothing and CloseFile
        /// returns at once.
        /// </summary>
        protected FileStream m_File = null;

        /// <summary>
        /// Indicates if image numbers should be added at end of current time-
        /// based filename
        /// </summary>
        protected bool m_AutoNumbering = false;
        /// <summary>
        /// Keep track of the next image number to use for auto-numbering filenames
        /// </summary>
        protected int m_NextImageNumber = 1;

        public FileRecorder()
        {
        }

        public virtual void SeekPosition(long position)
        {
            if (m_File != null)
                m_File.Seek(position, SeekOrigin.Begin);
        }

        public virtual void Write(byte[] data, int offset, int length)
        {
            if (m_File != null)
            {
                if (data != null)
                    m_File.Write(data, offset, length);
            }
        }
        /// <summary>
        /// The writer thread is stopped and joined before the file is closed, so the thread is no
        /// longer running when m_File is closed and set to null.
        /// </summary>
        protected override void Stop()
        {
            StopWriteToFileThread();
            CloseFile();
            ResetQueueOfSkippedFrames();
        }

        /// <summary>
        /// The persist element is built before the file is opened, and the writer thread is started
        /// only after OpenRecordingFile has run.
        /// </summary>
        protected override XElement Start()
        {
            XElement RecorderPersistChild = null;
            RecorderPersistChild = SaveXmlToElement();
            OpenRecordingFile();
            StartWriteToFileThread();
            return RecorderPersistChild;
        }


        /// <summary>
        /// Sets the directory, an optional subfolder and the first file name from the settings,
        /// then stores a file URI with the local machine name as host. The URI path is the
        /// directory for multiple-files recording and the full file name otherwise. Always returns
        /// true.
        /// </summary>
        public override bool SetupSpecial(RecorderXml settings)
        {
            UriBuilder u = null;
            m_Directory = settings.Directory;
            // Ensures a trailing separator so the subfolder or file name prefix appended below
            // forms a path inside the directory.
            if (!m_Directory.EndsWith(Path.DirectorySeparatorChar.ToString()))
                m_Directory += Path.DirectorySeparatorChar;

            //check if save at subfolder
            if (settings.SubFolder)
            {
                //check if auto naming for subfolder
                if (settings.IsAutoEnabled)
                {
                    //get the date
                    DateTime dm = DateTime.Now;
                    //convert to string according to index                
                    if (settings.DateFormatIndex == 0)
                        m_Directory += dm.ToString("yyMMdd");
                    else if (settings.DateFormatIndex == 1)
                        m_Directory += dm.ToString("MMddyy");
                    else if (settings.DateFormatIndex == 2)
                        m_Directory += dm.ToString("ddMMyy");
                }
                else    //explicit name for subfolder
                    m_Directory += settings.FolderName;

                // Ends the subfolder part. When auto naming is on and DateFormatIndex is not 0, 1
                // or 2, no name was added before this separator.
                m_Directory += Path.DirectorySeparatorChar;
            }

            m_FileNamePrefix = settings.FileNamePrefix;
            m_MultipleFilesRecording = settings.MultipleFilesRecording;
            m_FileExtension = settings.Extension;
            m_AutoNumbering = settings.AutoNumbering;
            // The return value is not used; the chosen name stays in m_FileName as a side effect.
            DetermineFileNameForTimebasedFiles();


            u = new UriBuilder();
            u.Scheme = "file";
            u.Host = Environment.MachineName;
            if (m_MultipleFilesRecording)
                u.Path = m_Directory;
            else
                u.Path = m_FileName;

            settings.URI = u.Uri.ToString();
            return true;
        }

        protected override void SignalThereAreImagesToWrite()
        {
            m_EventThereAreImagesInQueue.Set();
        }


        public void StartWriteToFileThread()
        {
            StopWriteToFileThread();
            // Clears any stop request still set from an earlier stop, so the new thread is not
            // told to end straight away.
            m_EventStopThread.Reset();
            m_ThreadWriteToFile = new Thread(WriteToFile);
            m_ThreadWriteToFile.Priority = ThreadPriority.BelowNormal;
            m_ThreadWriteToFile.Name = "VALVOBEX File Recorder Write Thread";
            m_ThreadWriteToFile.Start();

            // Activate the write to file thread if there are images in the queue to write to file when it starts
            if (m_QueueOfImagesToWrite != null)
            {
                // Images queued before this thread existed get an explicit signal, because the
                // image event is only set when SignalThereAreImagesToWrite is called.
                if (m_QueueOfImagesToWrite.Count > 0)
                    SignalThereAreImagesToWrite();
            }
        }

        public void StopWriteToFileThread()
        {
            if (m_ThreadWriteToFile != null)
            {
                m_EventStopThread.Set();
                // The image event is set as well as the stop event, so a wait on either one is
                // released. Join then blocks the caller until WriteToFile returns.
                m_EventThereAreImagesInQueue.Set();
                m_ThreadWriteToFile.Join();
                m_ThreadWriteToFile = null;
            }
        }


        private string DetermineFileNameForTimebasedFiles()
        {
            string FileName = null;
            // Keeps building names until one does not exist on disk. With auto numbering each try
            // uses up a number: if IR001 and IR002 exist, the loop returns IR003 and leaves
            // m_NextImageNumber at 4. With time-based names it retries until the timestamp gives
            // an unused name.
            do
            {
                FileName = ConstructTimebasedFileName();
            } while (File.Exists(FileName));
            return FileName;
        }

        private string ConstructTimebasedFileName()
        {
            m_FileName = m_Directory;
            m_FileName += m_FileNamePrefix;
            if (m_AutoNumbering)
            {
                int ImageNumber = m_NextImageNumber;
                m_NextImageNumber++;
                // Pads to at least three digits: 7 gives 007, while 1234 stays 1234.
                m_FileName += string.Format(@"{0:000}", ImageNumber);
            }
            else
            {
                DateTime LocalTime = DateTime.Now;
                m_FileName += LocalTime.ToString("yyyy-MM-ddTHHmmssfff");
            }						

            // SeqX always gives .fcf. With no configured extension, multiple-files recording gives
            // .fff and a single file gives .seq. Otherwise the configured extension follows a dot.
            // Example: directory C:\rec\, prefix IR, number 7, no extension and a single file give
            // C:\rec\IR007.seq.
            if (m_UseSeqX)
                m_FileName += ".fcf";
            else if (string.IsNullOrEmpty(m_FileExtension))
            {
                if (m_MultipleFilesRecording)
                    m_FileName += ".fff";
                else
                    m_FileName += ".seq";
            }
            else
            {
                m_FileName += ".";
                m_FileName += m_FileExtension;
            }

            return m_FileName;
        }
        protected void CloseFile()
        {
            if (m_File != null)
            {
                // Raised while m_File is still open, before anything else is written and before
                // the stream is closed.
                raise_PostProcessing(this, new EventArgs());
                
                if (m_UseSeqX)
                {
                    // For SeqX files the stream is moved to its end, and an FcfWriter for IRDATA
                    // is created there and closed before the file itself is closed.
                    m_File.Position = m_File.Seek(0, SeekOrigin.End);
                    FcfWriter mywriter = new FcfWriter(m_File, "IRDATA", FcfBase.GuidIrData);
                    mywriter.Close();
                }
                
                m_File.Close();
                m_File = null;
            }
        }

        protected override void BoostRecorder()
        {
            // The raised priority applies only to this thread; a thread created later by
            // StartWriteToFileThread starts again at BelowNormal.
            if (m_ThreadWriteToFile != null && m_ThreadWriteToFile.Priority != ThreadPriority.AboveNormal)
                m_ThreadWriteToFile.Priority = ThreadPriority.AboveNormal;
        }


        long m_RecordingTimeStamp = 0;

        protected long FutureRecordingTimeStamp
        {
            get
            {
                return m_RecordingTimeStamp;
            }
            set
            {
                m_RecordingTimeStamp = value;
            }
        }


        /// <summary>
        /// Set in SetupSpecial; it chooses between a directory and a file URI and between the
        /// default .fff and .seq extensions.
        /// </summary>
        bool m_MultipleFilesRecording = false;
    }


}
