using System;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Gigevision.Streaming
{
    /// <summary>
    /// Holds the stream's ThermalImage itself, not a copy.
    /// </summary>
    public class ThermalFrameReceivedEventArgs : EventArgs
    {
        private readonly ThermalImage thermalImage;

        internal ThermalFrameReceivedEventArgs(ref ThermalImage thermalImage)
        {
            this.thermalImage = thermalImage;
        }

        /// <summary>
        /// Swap runs on every read of this property, on the same image the stream reloads on the
        /// next frame.
        /// </summary>
        public ThermalImage ThermalImage
        {
            get
            {
                // The FireImageReceived was raised in the camera thread, since
                // we swap bytes the thermalImage.GetYDirection will change dimensions to Depth, Width, Height
                // this will need to be changed in the main thread to get correct dimensions
                thermalImage?.Swap();
                
                return thermalImage;
            }
        }
    }
}
