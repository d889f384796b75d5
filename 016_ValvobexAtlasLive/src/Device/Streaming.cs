/*
 * Typed containers for one frame of streamed video: each subclass fixes its StreamingType through
 * the internal base constructor and exposes the raw frame bytes in Data.
 */
namespace Valvobex.Atlas.Live.Device
{
    public abstract class Video
    {
        internal Video(StreamingType type)
        {
            this.StreamingType = type;
        }

        public StreamingType StreamingType { get;}

        public byte[] Data { get; internal set; }
    }

    public class ThermalMono16 : Video
    {
        private FusionSettings fusionSettings;

        internal ThermalMono16()
            : base(StreamingType.ThermalMono16)
        {
        }

        /// <summary>
        /// Created on first access and then kept, so the pan, zoom and area written for every frame
        /// reuse one settings object.
        /// </summary>
        public FusionSettings FusionSettings { get { return fusionSettings ?? (fusionSettings = new FusionSettings()); } }
    }

    public class OverlayJpg : Video
    {
        internal OverlayJpg()
            : base(StreamingType.Jpg)
        {
        }
    }

    public class OverlayYuy2 : Video
    {
        internal OverlayYuy2()
            : base(StreamingType.Yuy2)
        {
        }

        private void ToBgra(ref byte[] rgba)
        {
        }
    }

    public class OverlayPpmArgb : Video
    {
        internal OverlayPpmArgb()
            : base(StreamingType.PpmArgb)
        {
        }
    }
}
