namespace Valvobex.Atlas.Gigevision.Remote
{
    /// <summary>
    /// Remote control for thermal cameras that adds focus and camera command sets on top of the
    /// generic parameter access.
    /// </summary>
    public class ThermalRemoteControl : GigeVisionRemoteControl
    {
        internal ThermalRemoteControl(GigeVisionCamera camera) : base(camera)
        {
            // Both helpers take this instance, so every command goes through the same camera
            // connection.
            FocusControl = new ThermalFocusControl(this);
            CameraControl = new ThermalCameraControl(this);
        }

        /// <summary>
        /// Commands specific to lenses and their focus control.
        /// </summary>
        public ThermalFocusControl FocusControl { get; private set; }

        /// <summary>
        /// Commands specific to the camera.
        /// </summary>
        public ThermalCameraControl CameraControl { get; private set; }
    }
}
