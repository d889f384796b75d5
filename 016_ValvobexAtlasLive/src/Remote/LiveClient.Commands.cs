/*
 * Gives a public Command view of an internal DeviceCommand, exposing its XML, name, error state
 * and parameter values by delegating each member to the wrapped object. CommandExecutedEventArgs
 * builds such a Command from a raw XElement.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Valvobex.Atlas.Live.Device;
using Valvobex.Atlas.Live.DeviceProtocols.Common;


namespace Valvobex.Atlas.Live.Remote
{
    public class Command
    {
        internal Command(DeviceCommand command)
        {
            DeviceCommand = command;
        }

        /// <summary>
        /// Builds a new DeviceCommand from the element rather than wrapping an existing one.
        /// </summary>
        internal Command(XElement command)
        {
            DeviceCommand = new DeviceCommand(command);
        }

        public XElement Xml
        {
            get { return DeviceCommand.XmlData; }
        }

        public string Name
        {
            get { return DeviceCommand.CommandName; }
        }

        public bool IsError
        {
            get { return DeviceCommand.IsError; }
        }

        public int ErrorCode
        {
            get { return DeviceCommand.ErrorCode; }
        }

        public string ErrorMessage
        {
            get
            {
                // A message carried by the command takes priority; when it is null or empty, the
                // text is looked up from ErrorCode through the camera adapter instead.
                if (!String.IsNullOrEmpty(DeviceCommand.ErrorMsg))
                    return DeviceCommand.ErrorMsg;
                
                return VALVOBEXCameraAdapter.CameraAdapter.GetErrorMessageFromCode(ErrorCode);
            }
        }

        #region Public Methods

        public Dictionary<string, string> GetReturnParametersValues()
        {
            return DeviceCommand.GetReturnParametersValues();
        }

        public Dictionary<string, string> GetParametersValues()
        {
            return DeviceCommand.GetParametersValues();
        }

        #endregion

        #region Private Fields and Properties

        /// <summary>
        /// The wrapped command that every public member reads from; it is set only by the
        /// constructors.
        /// </summary>
        private DeviceCommand DeviceCommand { get; set; }

        #endregion
    }

    public class CommandExecutedEventArgs : EventArgs
    {
        internal CommandExecutedEventArgs(XElement cmd)
        {
            // Each event args instance wraps its element in a new Command.
            Command = new Command(cmd);
        }

        public Command Command { get; private set; }
    }
}
