/*
 * Writes recorded image data to the file: the first image goes through RecFrameInfo before it is
 * written, and later images pass straight to the base writer.
 */
using System;
using Valvobex.Cronos.Entities.XmlUtils;
using Valvobex.Cronos.Fundamentals.IO;

namespace Valvobex.Cronos.Net.Devices.Recorder
{
    public partial class FFFRecorder : FileRecorder
    {
        public override void Write(byte[] data, int offset, int length)
        {
            byte[] newData = null;
            // RecordedImages being zero marks the first image, whose bytes are replaced by
            // RecFrameInfo's result.
            if (RecordedImages == 0)
            {
                newData = RecFrameInfo(data, offset, length, UseTimeSpan, TimeSpan);
                m_File.Write(newData, 0, newData.Length);
            }
            else
                base.Write(data, offset, length);
        }
    }
}
