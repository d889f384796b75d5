/*
 * Event data for received images. The thermal frame's raw bytes go in Image, and the dual variant
 * adds the visual frame's bytes together with their VisualImageFormat.
 */
using Valvobex.Atlas.Image;
using System;

namespace Valvobex.Atlas.Live.Device
{
    public class ImageReceivedEventArgs : EventArgs
    {
        internal ImageReceivedEventArgs(byte[] imageBytes)
        {
            Image = imageBytes;
        }

        public byte[] Image { get; set; }
    }

    public class DualImageReceivedEventArgs : ImageReceivedEventArgs
    {
        internal DualImageReceivedEventArgs(byte[] thermal, byte[] visual, VisualImageFormat format)
            : base(thermal)
        {
            Visual = visual;
            FormatVisualImage = format;
        }

        public byte[] Visual { get; set; }
        public VisualImageFormat FormatVisualImage { get; set; }
    }
}
