/*
 * Reads and changes the camera's working environments through the shared remote control, and each
 * method first checks that the camera is connected. The current index is fetched by executing a
 * command, while setting the index only queues one. The environment list arrives as one string,
 * with entries separated by '|' and fields separated by ';'. Each entry is parsed into a
 * WorkingEnvironment that holds a description, a frame rate, a temperature range and a windowing
 * mode. One malformed entry throws, and no partial list is returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Valvobex.Atlas.Live.Device;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Live.Remote
{
    /// <summary>
    /// Data for one working environment; its setters are internal, so callers outside the assembly
    /// only read values filled in by GetWorkingEnvironments.
    /// </summary>
    public class WorkingEnvironment
    {
        public string Description { get; internal set; }

        public string FrameRate { get; internal set; }

        public Windowing Windowing { get; internal set; }

        public Range<double> Range { get; internal set; }
    }

    public class RemoteHsi
    {
        /// <summary>
        /// Message for a native windowing number that is not 0, 1 or 2.
        /// </summary>
        private const string ModeOutOfRange = "Windowing mode is out of range";
        private readonly RemoteControl _remoteControl; 

        internal RemoteHsi(RemoteControl remoteControl)
        {
            _remoteControl = remoteControl;
        }

        /// <summary>
        /// Current camera lens name.
        /// </summary>
        public String LensName { get; internal set; }

        /// <summary>
        /// Returns index of current working environment.
        /// </summary>
        /// <exception cref="InvalidOperationException" />
        /// <exception cref="CommandFailedException" />
        /// <returns> working environment index</returns> 
        public int GetCurrentWorkingEnvironmentIndex()
        {
            if (!_remoteControl.Camera.IsConnected)
            {
                throw new InvalidOperationException("Not connected");
            }
            // Executed at once, unlike in SetWorkingEnvironmentIndex; an error reply and a missing
            // Index parameter both raise CommandFailedException.
            DeviceProtocols.Common.DeviceCommand command = CameraBase.CmdLibrary.GetCommand("GetCurrentWE");
            DeviceProtocols.Common.DeviceCommand result = _remoteControl.ExecuteCommand(command, true);
            if (result.IsError)
            {
                throw new CommandFailedException(result);
            }
            int value = 0;
            if (!result.GetReturnParameterValue("Index", ref value))
            {
                throw new CommandFailedException(result);
            }
            return value;
        }


        /// <summary>
        /// Sets working environment index on the camera.
        /// </summary>
        /// <param name="index">index of environment</param>
        /// <exception cref="InvalidOperationException" />
        /// <exception cref="CommandFailedException" />
        public void SetWorkingEnvironmentIndex(int index)
        {
            if (!_remoteControl.Camera.IsConnected)
            {
                throw new InvalidOperationException("Not connected");
            }
            DeviceProtocols.Common.DeviceCommand command = CameraBase.CmdLibrary.GetCommand("SetCurrentWE");
            // The index is not range-checked here, and the command is only queued, so this method
            // does not report a bad index.
            command.SetParameterValue("Index", index);
            _remoteControl.AddCommand(command);
        }
        /// <summary>
        /// Returns a list of working environment.
        /// </summary>
        /// <returns>List of working environments</returns>
        /// <exception cref="InvalidOperationException" />
        /// <exception cref="CommandFailedException" />
        /// <exception cref="ArgumentException"> Parse data from camera. Data is invalid. It cant be parse to desired type. </exception>
        /// <exception cref="ArgumentOutOfRangeException">Received windowing mode is out of range. </exception>
        public List<WorkingEnvironment> GetWorkingEnvironments()
        {
            if (!_remoteControl.Camera.IsConnected)
            {
                throw new InvalidOperationException("Not connected");
            }
            DeviceProtocols.Common.DeviceCommand command = CameraBase.CmdLibrary.GetCommand("EnumWE");
            DeviceProtocols.Common.DeviceCommand result = _remoteControl.ExecuteCommand(command, true);
            if (result.IsError)
            {
                throw new CommandFailedException(result);
            }
            string value = string.Empty;
            if (!result.GetReturnParameterValue("Value", ref value))
            {
                throw new CommandFailedException(result);
            }
            // An empty Value string still yields one entry, which then fails the five-field check
            // and throws ArgumentException.
            string[] workingEnvironmentList = value.Split('|');
            List<WorkingEnvironment> list = new List<WorkingEnvironment>(workingEnvironmentList.Count());
            foreach (string we in workingEnvironmentList)
            {
                // Field order is minimum;maximum;frame rate;windowing;description, so
                // "-20;120;30;1;Normal" gives range -20 to 120, frame rate "30", Windowing.Half
                // and description "Normal"; fields after the fifth are ignored.
                string[] memberList = we.Split(';');
                if (memberList.Count() < 5)
                {
                    throw new ArgumentException("Parsing working environment failed.");
                }

                double minimum;
                // Invariant culture makes '.' the decimal point on every machine; these styles
                // allow neither exponents nor surrounding spaces, so "1e3" and " 20" both fail.
                if (!Double.TryParse(memberList[0], NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out minimum))
                {
                    throw new ArgumentException("Parsing temperature range failed.");
                }

                double maximum;

                if (!Double.TryParse(memberList[1], NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out maximum))
                {
                    throw new ArgumentException("Parsing temperature range failed.");
                }

                int windowing;
                // Parsed with the default integer rules of the current culture; a number other
                // than 0 to 2 passes here but throws ArgumentOutOfRangeException in the converter.
                if (!Int32.TryParse(memberList[3], out windowing))
                {
                    throw new ArgumentException("Parsing windowing setting failed."); ;
                }

                // The frame rate is kept as the raw field text and is not parsed as a number.
                var workingEnvironment = new WorkingEnvironment
                {
                    Description = memberList[4],
                    FrameRate = memberList[2],
                    Range = new Range<double>(minimum, maximum),
                    Windowing = ConvertFromNativeWindowingToWindowingEnum(windowing)
                };
                
                list.Add(workingEnvironment);
            }
            return list;
        }

        /// <summary>
        /// Maps the native numbers 0, 1 and 2 to Off, Half and Quarter; for example, 2 gives
        /// Quarter and 3 throws.
        /// </summary>
        private static Windowing ConvertFromNativeWindowingToWindowingEnum(int windowing)
        {
            switch (windowing)
            {
                case 0:
                    return Windowing.Off;

                case 1:
                    return Windowing.Half;

                case 2:
                    return Windowing.Quarter;

                default:
                    throw new ArgumentOutOfRangeException(ModeOutOfRange);
            }
        }
    }
}
