/*
 * Holds recorder settings and recorder results as attributes of one Recorder element. A host fills
 * in the settings, passes XMLData to the device recorder's Setup, and afterwards reads the
 * counters back by wrapping the Recorder child of the device's XML in a new RecorderXml. Missing
 * attributes read as defaults: Directory as the user's Documents folder, most strings as empty,
 * URI as null, flags as false, numbers as 0 and ElapsedTime as zero.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

namespace Valvobex.Cronos.Entities.XmlUtils
{
    /// <summary>
    /// Recorder settings (where and how frames are written) and recorder state (counters,
    /// buffer sizes, elapsed time), kept as attributes of one Recorder element.
    /// </summary>
    public class RecorderXml : XmlElementBase
    {
        public RecorderXml() : base(XmlNames.RecorderXName, null) { }

        /// <summary>
        /// Each setter writes its own attribute, so the order of these four assignments has no
        /// effect.
        /// </summary>
        public void CreateSubFolderSettings(bool subFolder, bool isAutoEnabled, int dateFormatIndex, string folderName)
        {
            SubFolder = subFolder;
            IsAutoEnabled = isAutoEnabled;
            DateFormatIndex = dateFormatIndex;
            FolderName = folderName;
        }

        // Where and how the recording is written.
        public string Directory { get { return Get("Directory", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)); } set { Set("Directory", value); } }
        public bool SubFolder { get { return GetBool("SubFolder"); } set { SetBool("SubFolder", value); } }
        public bool IsAutoEnabled { get { return GetBool("IsAutoEnabled"); } set { SetBool("IsAutoEnabled", value); } }
        public int DateFormatIndex { get { return (int)GetLong("DateFormatIndex"); } set { Set("DateFormatIndex", value); } }
        public string FolderName { get { return Get("FolderName", ""); } set { Set("FolderName", value); } }
        public string FileNamePrefix { get { return Get("FileNamePrefix", ""); } set { Set("FileNamePrefix", value); } }
        public bool MultipleFilesRecording { get { return GetBool("MultipleFilesRecording"); } set { SetBool("MultipleFilesRecording", value); } }
        public string Extension { get { return Get("Extension", ""); } set { Set("Extension", value); } }
        public bool AutoNumbering { get { return GetBool("AutoNumbering"); } set { SetBool("AutoNumbering", value); } }
        public bool IsPreRecordingEnabled { get { return GetBool("IsPreRecordingEnabled"); } set { SetBool("IsPreRecordingEnabled", value); } }
        /// <summary>Time-lapse: keep one frame per TimeSpan.</summary>
        public bool IsTimeSpanEnabled { get { return GetBool("IsTimeSpanEnabled"); } set { SetBool("IsTimeSpanEnabled", value); } }
        /// <summary>Time-lapse duration in milliseconds.</summary>
        public long TimeSpan { get { return GetLong("TimeSpan"); } set { Set("TimeSpan", value); } }

        // Written by the recorder.
        public string URI { get { return Get("URI"); } set { Set("URI", value); } }
        public int ImageSize { get { return (int)GetLong("ImageSize"); } set { Set("ImageSize", value); } }
        public int MaxNumberOfFramesInPreRecording { get { return (int)GetLong("MaxNumberOfFramesInPreRecording"); } set { Set("MaxNumberOfFramesInPreRecording", value); } }
        public int BufferSize { get { return (int)GetLong("BufferSize"); } set { Set("BufferSize", value); } }
        public bool IsRecording { get { return GetBool("IsRecording"); } set { SetBool("IsRecording", value); } }
        /// <summary>
        /// Read through a long and cast to uint.
        /// </summary>
        public uint FrameCount { get { return (uint)GetLong("FrameCount"); } set { Set("FrameCount", value); } }
        public uint LostImages { get { return (uint)GetLong("LostImages"); } set { Set("LostImages", value); } }
        /// <summary>
        /// Written as System.TimeSpan because, inside this class, TimeSpan names the long property
        /// above.
        /// </summary>
        public System.TimeSpan ElapsedTime
        {
            // Parsed with the invariant culture. When the attribute is absent, the default
            // 00:00:00 yields a zero span.
            get { return System.TimeSpan.Parse(Get("ElapsedTime", "00:00:00"), CultureInfo.InvariantCulture); }
            // The c format writes 1 min 5.5 s as 00:01:05.5000000 and 1 day 2 h as 1.02:00:00, and
            // the getter parses both back unchanged.
            set { Set("ElapsedTime", value.ToString("c", CultureInfo.InvariantCulture)); }
        }
    }
}
