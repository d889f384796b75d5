/*
 * Carries one grabbed frame to FrameReceived handlers. Image can be longer than Size, and only its
 * first Size bytes hold the frame.
 */
using System;

namespace Valvobex.Atlas.Gigevision.Streaming
{
    public class FrameReceivedEventArgs : EventArgs
    {
        internal FrameReceivedEventArgs(byte[] imageBytes, int size)
        {
            Image = imageBytes;
            Size = size;
        }

        /// <summary>
        /// Get image that was received
        /// </summary>
        public byte[] Image { get; set; }

        public int Size { get; set; }
    }
}
