using Valvobex.Atlas.Live.DeviceProtocols.Common;
using Valvobex.Atlas.Live.Remote;
using System;

namespace Valvobex.Atlas.Live.Device
{
    /// <summary>
    /// Device External IO
    /// </summary>
    public class ExternalIoSettings
    {

        /// <summary>
        /// Port Number
        /// </summary>
        public int Index { get; private set; }
        /// <summary>
        /// Type
        /// </summary>
        public IoType Type { get; private set; }
        /// <summary>
        /// Direction
        /// </summary>
        public IoDirection Direction { get; private set; }
        /// <summary>
        /// Polarity
        /// </summary>
        public IoPolarity Polarity { get; set; }
        /// <summary>
        /// Sensitivity
        /// </summary>
        public IoSensitivity Sensitivity { get; set; }
        /// <summary>
        /// Output State
        /// </summary>
        public IoState State { get; set; }
        /// <summary>
        /// Pulse shape configuration
        /// </summary>
        public IoConfig Config { get; set; }

        private readonly RemoteControl _remoteControl;

        /// <param name="index">Host port</param>
        /// <param name="remoteControl">Camera</param>
        internal ExternalIoSettings(int index, RemoteControl remoteControl)
        {
            _remoteControl = remoteControl;
            this.Index = index;
        }

        /// <summary>
        /// Get the device's External IO values
        /// </summary>
        /// <returns>True if the device External IO was got</returns>
        internal bool Initialize()
        {
            // Reads every port property from the camera in one synchronous round trip; the result
            // decides whether this port object is usable.
            var command = CameraBase.CmdLibrary.GetCommand("GetExternalIO");

            command.SetParameterValue("Port", Index);

            var returncommand = _remoteControl.ExecuteCommand(command, true);

            // A command error leaves all properties at their previous values and reports failure
            // rather than throwing.
            if (returncommand.IsError)
                return false;

            // One scratch variable is reused for every field; each read overwrites it, so a value
            // is only cast after its own read succeeded.
            var value = 0;

            // Reading stops at the first missing field, so a failure part way leaves earlier
            // properties updated and later ones unchanged.
            if (!returncommand.GetReturnParameterValue("Type", ref value))
                return false;
            Type = (IoType)value;

            if (!returncommand.GetReturnParameterValue("Direction", ref value))
                return false;
            Direction = (IoDirection)value;

            if (!returncommand.GetReturnParameterValue("Polarity", ref value))
                return false;
            Polarity = (IoPolarity)value;


            if (!returncommand.GetReturnParameterValue("Sensitivity", ref value))
                return false;
            Sensitivity = (IoSensitivity)value;

            if (!returncommand.GetReturnParameterValue("State", ref value))
                return false;
            State = (IoState)value;

            if (!returncommand.GetReturnParameterValue("Config", ref value))
                return false;
            Config = (IoConfig)value;

            return true;
        }

        /// <summary>
        /// Set I/O Port Parameters
        /// <para>
        /// Parameters specified by properties on this class are applied to the camera.
        /// Internal databases are updated.
        /// </para>
        /// <para>
        /// Use <see cref="ThermalCamera.CommitSettingsToFlash"/> function to store values in
        /// the camera permanently.
        /// </para>
        /// </summary>
        public void Apply()
        {
            // Checked before building the command so nothing is queued for a disconnected camera.
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            // Type and Direction are not sent; only the four settable properties travel with the
            // port number.
            var command = CameraBase.CmdLibrary.GetCommand("SetExternalIO");
            command.SetParameterValue("Port", this.Index);
            command.SetParameterValue("Polarity", (int)this.Polarity);
            command.SetParameterValue("Sensitivity", (int)this.Sensitivity);
            command.SetParameterValue("State", (int)this.State);
            command.SetParameterValue("Config", (int)this.Config);
            // Queued rather than executed, so no camera error is seen here and the change is not
            // yet stored in flash.
            _remoteControl.AddCommand(command);
        }
    }
}
