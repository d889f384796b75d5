using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Valvobex.GALVEFEN.IR.Formats.Measurement;
using Valvobex.Cronos;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.Isotherms;
using Valvobex.Cronos.SegmentationTools;
using Valvobex.Utilities;

namespace Valvobex.GALVEFEN.IR.Formats
{
    public partial class PTW_Format
    {
        public unsafe PTW_Format()
        {
            _formatLock = new object();
            m_io = new PTWio();
            _measurements = new Measurements();
            _measurements.IO = m_io;
            _segmentationTools = new SegmentationTools();
            _scale = new Scale();
            _sync = new ImageSync();
            _palette = new Palette();
            _isotherms = new Isotherms();
            _commonFrameParameters = new FrameSettings();
            _histogramData = (HistogramTable*)Marshal.AllocHGlobal(sizeof(HistogramTable));
        }

        /// <summary>The load parameters shared by every frame of this file.</summary>
        private class FrameSettings : ICommonFrameSettings
        {
            public LoadParameters LoadParameters { get; set; }
        }

        /// <summary>
        /// Recognises a PTW stream. A file stream is recognised by its name; the content of other
        /// streams is recognised by the ATS SDK's reader, whose header check is tried on a copy of
        /// the first bytes and leaves the stream where it was.
        /// </summary>
        public static bool IsFormatSupported(Stream stream)
        {
            if (stream == null)
                return false;
            if (stream is FileStream fileStream)
                return IsFormatSupported(fileStream.Name);
            long position = stream.Position;
            try
            {
                using (var io = new PTWio())
                {
                    io.Initialize();
                    io.SetStream(stream);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                stream.Position = position;
            }
        }

        /// <summary>(Re)builds the frame over the IO's current frame and carries the previous frame's settings over.</summary>
        protected unsafe void LoadFrame(PTWio io)
        {
            Frame oldFrame = m_frame;
            var frame = new Frame(io, _measurements, _segmentationTools, _scale, _sync, _histogramData, _palette, _isotherms);
            frame.DeltaCollection = _deltas;
            if (oldFrame != null)
                LoadParamFromFrame(frame, oldFrame);
            m_frame = frame;
        }

        public virtual string Identity => "PTW";

        public virtual XElement MetaData()
        {
            return m_frame?.MetaData();
        }

        public virtual void Load(IntPtr buffer, int length)
        {
            var data = new byte[length];
            Marshal.Copy(buffer, data, 0, length);
            Load(data, 0, length);
        }

        public virtual bool UseIRIGBTime { get; set; }
    }
}
