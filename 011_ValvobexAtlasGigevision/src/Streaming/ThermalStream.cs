using System;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Gigevision.Streaming
{
    public class ThermalStream : GigeVisionStream
    {
        private ThermalImage thermalImage;

        internal ThermalStream(GigeVisionThermalCamera camera) :
            base(camera)
        {
        }

        protected override void DisposeManagedResources()
        {
            // The grab thread is stopped first, so no frame is loaded into the image after it is
            // disposed.
            StopGrabbing();

            if (thermalImage != null)
            {
                thermalImage.Dispose();
                thermalImage = null;
            }

            base.DisposeManagedResources();
        }

        /// <summary>
        /// Raw handlers run first, before the frame is decoded into the thermal image.
        /// </summary>
        protected override void FireImageReceived(ref byte[] frame, ref int size)
        {
            base.FireImageReceived(ref frame, ref size);

            // One ThermalImage, made on the first frame, is reused for every frame and disposed
            // with the stream.
            if (thermalImage == null)
            {
                thermalImage = new ThermalImage();
                thermalImage.CreateFFF();
            }

            // Uses size, not frame.Length, because the buffer carries padding and stale bytes.
            thermalImage.Load(frame, size);

            // Handlers get the shared instance, which the next frame reloads.
            ThermalFrameReceived?.Invoke(this, new ThermalFrameReceivedEventArgs(ref thermalImage));
        }

        public event EventHandler<ThermalFrameReceivedEventArgs> ThermalFrameReceived;

        /// <summary>
        /// Returns the same shared instance and calls Swap on it, as the event args property does.
        /// </summary>
        public ThermalImage GetThermalImage()
        {
            // The FireImageReceived was raised in the camera thread, since
            // we swap bytes the thermalImage.GetYDirection will change dimensions to Depth, Width, Height
            // this will need to be changed in the main thread to get correct dimensions
            thermalImage?.Swap();

            return thermalImage;
        }
    }
}
