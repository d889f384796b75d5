namespace Valvobex.Atlas.Gigevision.Remote
{
    /// <summary>
    /// Set of commands available for performing remote control on a Gigevision camera.
    /// </summary>
    public class GigeVisionRemoteControl
    {
        /// <summary>
        /// All typed accessors below go through this camera's Spinnaker wrapper using GenICam node
        /// names.
        /// </summary>
        internal GigeVisionRemoteControl(GigeVisionCamera camera)
        {
            Camera = camera;
        }

        /// <summary>
        /// Return the camera this GigeVision remote control object belongs to.
        /// </summary>
        public GigeVisionCamera Camera { get; }

        /// <summary>
        /// Set a resource camera parameter of type integer.
        /// </summary>
        public GigeVisionError SetInteger(string resource, int value)
        {
            // Every accessor checks the connection first, so calls on a disconnected camera throw
            // instead of returning a GigeVisionError.
            Camera.ThrowIfNotConnected();
            return Camera.GetSpinnakerWrapper().SetInteger(resource, value);
        }

        /// <summary>
        /// Get a resource camera parameter of type integer if supported by camera in current state.
        /// </summary>
        public GigeVisionError GetInteger(string resource, out int value)
        {
            Camera.ThrowIfNotConnected();
            return Camera.GetSpinnakerWrapper().GetInteger(resource, out value);
        }

        /// <summary>
        /// Set a resource camera parameter of type float.
        /// </summary>
        public GigeVisionError SetFloat(string resource, float value)
        {
            Camera.ThrowIfNotConnected();
            return Camera.GetSpinnakerWrapper().SetFloat(resource, value);
        }

        /// <summary>
        /// Get a resource camera parameter of type float if supported by camera in current state.
        /// </summary>
        public GigeVisionError GetFloat(string resource, out float value)
        {
            Camera.ThrowIfNotConnected();
            return Camera.GetSpinnakerWrapper().GetFloat(resource, out value);
        }

        /// <summary>
        /// Set a resource camera parameter of type boolean.
        /// </summary>
        public GigeVisionError SetBoolean(string resource, bool value)
        {
            Camera.ThrowIfNotConnected();
            return Camera.GetSpinnakerWrapper().SetBool(resource, value);
        }

        /// <summary>
        /// Get a resource camera parameter of type boolean if supported by camera in current state.
        /// </summary>
        public GigeVisionError GetBoolean(string resource, out bool value)
        {
            Camera.ThrowIfNotConnected();
            return Camera.GetSpinnakerWrapper().GetBool(resource, out value);
        }

        /// <summary>
        /// Execute a command resource.
        /// </summary>
        public GigeVisionError ExecuteCommand(string resource)
        {
            Camera.ThrowIfNotConnected();
            return Camera.GetSpinnakerWrapper().ExecuteCommand(resource);
        }

        /// <summary>
        /// Get current enumerator if supported by camera in current state.
        /// </summary>
        public GigeVisionError GetEnumAsInt(string resource, out int value)
        {
            Camera.ThrowIfNotConnected();
            // Enumerations are exchanged as integer values, so the C# enums used by callers must
            // match the camera's numbering.
            return Camera.GetSpinnakerWrapper().GetEnumInt(resource, out value);
        }

        /// <summary>
        /// Set an enumerator.
        /// </summary>
        public GigeVisionError SetEnumAsInt(string resource, int index)
        {
            Camera.ThrowIfNotConnected();
            // An index outside the camera's enumeration is passed to the wrapper unchanged; this
            // method does not check it.
            return Camera.GetSpinnakerWrapper().SetEnumInt(resource, index);
        }
    }
}
