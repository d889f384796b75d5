/*
 * Exposes the camera's digital I/O ports. DigitalIo builds two DigitalOut objects, for ports 1 and
 * 2, and an empty DigitalIn list. Each DigitalOut holds the shared RemoteControl and its own port
 * number. Reading Relay sends a GetDigitalOut command and converts the reply's Value, while
 * writing Relay hands a SetDigitalOut command to AddCommand without reading a result. Both
 * directions require the camera to be connected first.
 */
using Valvobex.Atlas.Live.Device;
using Valvobex.Atlas.Live.Remote;
using System.Collections.Generic;

namespace Valvobex.Atlas.Live.IO
{
    public class DigitalOut
    {
        private readonly RemoteControl remoteControl;
        private readonly int port;

        /// <summary>
        /// Initializes a new instance of the <see cref="DigitalOut"/> class.
        /// </summary>
        internal DigitalOut(RemoteControl remoteControl, int port)
        {
            this.remoteControl = remoteControl;
            this.port = port;
        }

        public RelaySettings Relay
        {
            get
            {
                // Checked before any command is built, so a disconnected camera gives
                // InvalidOperationException rather than a failed command result.
                if (!remoteControl.Camera.IsConnected)
                {
                    throw new System.InvalidOperationException("Not connected"); ;
                }

                var getDigitalOut = CameraBase.CmdLibrary.GetCommand("GetDigitalOut");
                getDigitalOut.SetParameterValue("Port", this.port);

                var digitalOutResult = this.remoteControl.ExecuteCommand(getDigitalOut, true);
                // An error result, or a success whose reply has no Value parameter, falls through
                // to the CommandFailedException below.
                if (!digitalOutResult.IsError)
                {
                    int value = 0;
                    if (digitalOutResult.GetReturnParameterValue("Value", ref value))
                    {
                        // The integer from the reply is cast directly to RelaySettings.
                        return (RelaySettings)value;
                    }
                }
                throw new CommandFailedException(digitalOutResult);
            }
            set
            {
                if (!remoteControl.Camera.IsConnected)
                {
                    throw new System.InvalidOperationException("Not connected"); ;
                }

                var setDigitalIn = CameraBase.CmdLibrary.GetCommand("SetDigitalOut");
                setDigitalIn.SetParameterValue("Port", this.port);
                setDigitalIn.SetParameterValue("Value", (int)value);
                // The command goes through AddCommand rather than ExecuteCommand, and no result is
                // read or checked, so the setter reports no failure.
                remoteControl.AddCommand(setDigitalIn);
            }
        }
    }

    /// <summary>
    /// Contains settings for the digital input port.
    /// </summary>
    public class DigitalIn
    {
        public bool Active { get; set; }
    }

    public class DigitalIo
    {
        internal DigitalIo(RemoteControl remoteControl)
        {
            DigitalIn = new List<DigitalIn>();
            DigitalOut = new List<DigitalOut>();
            // Port numbers start at 1, so index 0 of the list is port 1 and index 1 is port 2.
            DigitalOut.Add(new DigitalOut(remoteControl, 1));
            DigitalOut.Add(new DigitalOut(remoteControl, 2));
        }

        public List<DigitalIn> DigitalIn { get; set; }
        public List<DigitalOut> DigitalOut { get; set; }
    }
}
