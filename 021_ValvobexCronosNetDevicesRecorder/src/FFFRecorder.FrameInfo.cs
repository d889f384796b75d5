using System;

namespace Valvobex.Cronos.Net.Devices.Recorder
{
    public partial class FFFRecorder
    {
        /// <summary>
        /// The bytes written for the first frame of a recording. No layout for a frame
        /// information block is known, so the frame is written as received; the time-lapse
        /// values are kept in the Settings XML.
        /// </summary>
        protected byte[] RecFrameInfo(byte[] data, int offset, int length, bool useTimeSpan, long timeSpan)
        {
            byte[] frame = new byte[length];
            Buffer.BlockCopy(data, offset, frame, 0, length);
            return frame;
        }
    }
}
