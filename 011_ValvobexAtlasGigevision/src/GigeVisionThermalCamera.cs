/*
 * Specializes the camera for thermal use by creating its thermal stream and thermal remote control
 * in the constructor, before any connection exists.
 */
using System.IO;
using Valvobex.Atlas.Gigevision.Remote;
using Valvobex.Atlas.Image.Helpers;

namespace Valvobex.Atlas.Gigevision
{
    public class GigeVisionThermalCamera : GigeVisionCamera
    {
        public GigeVisionThermalCamera()
        {
            Stream = new Streaming.ThermalStream(this);
            ThermalRemoteControl = new ThermalRemoteControl(this);
        }

        public Valvobex.Atlas.Gigevision.Streaming.ThermalStream ThermalStream
        {
            get
            {
                // Null if Stream has been replaced by a stream of another type.
                return Stream as Valvobex.Atlas.Gigevision.Streaming.ThermalStream;
            }
        }

        protected override void OnIsConnected()
        {
            // Only the base behavior runs here, which creates Remote.
            base.OnIsConnected();
        }

        public ThermalRemoteControl ThermalRemoteControl { get; set; }
       }
}
