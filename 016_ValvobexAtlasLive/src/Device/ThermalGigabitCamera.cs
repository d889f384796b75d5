using System.Collections.Generic;
using Valvobex.Atlas.Live.DeviceProtocols.Common;
using Valvobex.Atlas.Live.Discovery;
using Valvobex.Atlas.Live.Remote;
using System;
using Valvobex.Atlas.Live.Interfaces;
using System.Linq;

namespace Valvobex.Atlas.Live.Device
{

    /// <summary>
    /// Represents a thermal Gigabit Ethernet camera.
    /// </summary>
    public class ThermalGigabitCamera : ThermalCamera
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalGigabitCamera"/> with autoStartGrabbing on.
        /// </summary>
        public ThermalGigabitCamera() : this(true)
        {
            //Calling this constructor does not need to do anything more.
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalGigabitCamera"/> class.
        /// </summary>
        /// <param name="autoStartGrabbing">If true, grabbing starts automatically upon connecting to a camera</param>
        public ThermalGigabitCamera(bool autoStartGrabbing) : base(autoStartGrabbing)
        {
            this.DeviceControl = new GenApi(this);
        }

        /// <summary>
        /// Connects the camera to the software.
        /// </summary>
        protected override bool ConnectToCamera()
        {
            // HSI and external IO are probed only after the base connection succeeds, since both
            // queries go through RemoteControl.
            if (base.ConnectToCamera())
            {
                if (IsHsiSupported())
                {
                    HighSpeedInterface = new RemoteHsi(this.RemoteControl);
                }


                if (IsExternalIoSupported())
                {
                    // The trigger is kept even when ExternalIo fails to initialize and is cleared.
                    this.Trigger = new ExternalTrigger();
                    this.ExternalIo = new ExternalIo(this.RemoteControl);
                    if (!this.ExternalIo.Initialize())
                    {
                        this.ExternalIo = null;
                    }
                }

                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        protected override bool ImageReady(ImageReadyEventArgs e, bool fireImageReady = true)
        {
            var ret = base.ImageReady(e, fireImageReady);

            // Trigger info is forwarded only when the frame carries it and external IO was
            // detected.
            if (e.Trigger != null && this.Trigger != null)
            {
                this.Trigger.SetTriggerInfo(e.Trigger.Value);
            }

            return ret;
        }

        /// <summary>
        /// Checks if the connected camera supports High Speed Interface (HSI).
        /// </summary>
        /// <returns>True if the camera can support HSI; otherwise false.</returns>
        private bool IsHsiSupported()
        {
            // Any error response, or a missing Value, counts as not supported.
            var cmd = CameraBase.CmdLibrary.GetCommand("IsHSISupported");
            DeviceCommand response = RemoteControl.ExecuteCommand(cmd, true);

            if (!response.IsError)
            {
                bool isSupported = false;
                return response.GetReturnParameterValue("Value", ref isSupported) ? isSupported : false;
            }

            return false;
        }

        /// <summary>
        /// Checks if the connected camera supports external IO.
        /// </summary>
        /// <returns>True if the camera supports external IO; otherwise false.</returns>
        private bool IsExternalIoSupported()
        {
            var cmd = CameraBase.CmdLibrary.GetCommand("IsExternalIOSupported");
            DeviceCommand response = RemoteControl.ExecuteCommand(cmd, true);

            if (!response.IsError)
            {
                bool isSupported = false;
                // If the read fails, isSupported stays false.
                response.GetReturnParameterValue("Value", ref isSupported);
                return isSupported;
            }

            return false;
        }

        
        /// <summary>
        /// Returns the list of supported sensor gain modes
        /// </summary>
        /// <returns>Returns the list of supported sensor gain modes</returns>
        public List<string> EnumSensorGainModes()
        {
            if (!this.IsConnected)
                throw new InvalidOperationException("Not connected");

            // Unlike the support probes, an error here throws rather than returning a default.
            var enumCommand = this.RemoteControl.ExecuteCommand(CameraBase.CmdLibrary.GetCommand("EnumSensorGainModes"), true);
            if (enumCommand.IsError)
                throw new CommandFailedException(enumCommand);

            string parameter = null;
            if (!enumCommand.GetReturnParameterValue("Modes", ref parameter))
                throw new CommandFailedException(enumCommand);

            // An empty or null mode list gives null rather than an empty list.
            if (string.IsNullOrEmpty(parameter))
                return null;

            // The device returns the modes as one string separated by '|'; for example "Low|High"
            // becomes ["Low","High"].
            return parameter.Split('|').ToList();
        }

        /// <summary>
        /// Gets the current sensor gain mode
        /// </summary>
        /// <returns>Returns the current sensor gain mode</returns>
        public string GetSensorGainMode()
        {
            if (!this.IsConnected)
                throw new InvalidOperationException("Not connected");

            // Read through GenICam, whereas the setter goes through the command channel.
            return this.DeviceControl.GetDeviceParameter("SensorGainMode", GenICamType.Enum) as string;
        }

        /// <summary>
        /// Sets the current sensor gain mode
        /// </summary>
        /// <param name="mode">The mode (low gain, high gain etc) to set</param>
        public void SetSensorGainMode(string mode)
        {
            if (!this.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CameraBase.CmdLibrary.GetCommand("SetSensorGainMode");
            cmd.SetParameterValue("Mode", mode);

            // The command is queued rather than run now, so a read right after may still return
            // the old mode.
            this.RemoteControl.AddCommand(cmd);
        }

        #region HSI
        /// <summary>
        /// Provides access to the External IO On a camera.
        /// </summary>
        public ExternalIo ExternalIo { get; private set; }


        /// <summary>
        /// Provides access to the external trigger on a camera.
        /// </summary>
        public ExternalTrigger Trigger { get; private set; }
        #endregion

        #region Generic interface for GenICam
        /// <summary>
        /// Provides access to the camera device control via the GenICam interface.
        /// </summary>
        public GenApi DeviceControl { get; set; }

        /// <summary>
        /// Provides access to the High Speed Interface.
        /// </summary>
        public RemoteHsi HighSpeedInterface { get; private set; }

        /// <summary>
        /// Support is currently being removed for the initial GenICam implementation.
        /// 
        /// Please use this.DeviceControl instead for all GenICam related operations.
        /// 
        /// Gets all the values for Host Communication Parameters using GenICam features.
        /// </summary>
        /// <returns>Returns all the values for Host Communication Parameters</returns>
        [Obsolete("GetHostCommunicationParameters is deprecated, please use DeviceControl instead.", true)]
        public List<GenICamParameter> GetHostCommunicationParameters()
        {
            return this.DeviceControl.GetHostCommunicationParameters();
        }

        /// <summary>
        /// Support is currently being removed for the initial GenICam implementation.
        /// 
        /// Please use this.DeviceControl instead for all GenICam related operations.
        /// 
        /// Gets all the values for Device Parameters using GenICam features.
        /// </summary>
        /// <returns>Returns all the values for Device Parameters</returns>
        [Obsolete("GetDeviceParameters is deprecated, please use DeviceControl instead.", true)]
        public List<GenICamParameter> GetDeviceParameters()
        {
            return this.DeviceControl.GetDeviceParameters();
        }

        /// <summary>
        /// Support is currently being removed for the initial GenICam implementation.
        /// 
        /// Please use this.DeviceControl instead for all GenICam related operations.
        /// 
        /// Gets all the values for Image Stream Parameters using GenICam features.
        /// </summary>
        /// <returns>Returns all the values for Image Stream Parameters</returns>
        [Obsolete("GetImageStreamParameters is deprecated, please use DeviceControl instead.", true)]
        public List<GenICamParameter> GetImageStreamParameters()
        {
            return this.DeviceControl.GetImageStreamParameters();
        }

        /// <summary>
        /// Support is currently being removed for the initial GenICam implementation.
        /// 
        /// Please use this.DeviceControl instead for all GenICam related operations.
        /// 
        /// Gets the Image Stream Parameter specified using GenICam features
        /// </summary>
        /// <param name="name">The name of the stream param</param>
        /// <param name="type">The type of the stream param</param>
        /// <returns>Returns the value</returns>
        [Obsolete("GetImageStreamParameters is deprecated, please use DeviceControl instead.", true)]
        public object GetImageStreamParameter(string name, GenICamType type)
        {
            return this.DeviceControl.GetImageStreamParameter(name, type);
        }

        /// <summary>
        /// Support is currently being removed for the initial GenICam implementation.
        /// 
        /// Please use this.DeviceControl instead for all GenICam related operations.
        /// 
        /// Gets the value for the Host Communication parameter.
        /// </summary>
        /// <param name="name">The name of the param</param>
        /// <param name="type">The type of the param</param>
        /// <returns>Returns the value</returns>
        [Obsolete("GetHostCommunicationParameter is deprecated, please use DeviceControl instead.", true)]
        public object GetHostCommunicationParameter(string name, GenICamType type)
        {
            return this.DeviceControl.GetHostCommunicationParameter(name, type);
        }

        /// <summary>
        /// Support is currently being removed for the initial GenICam implementation.
        /// 
        /// Please use this.DeviceControl instead for all GenICam related operations.
        /// 
        /// Gets the value for the device parameter.
        /// </summary>
        /// <param name="name">The name of the param</param>
        /// <param name="type">The type of the param</param>
        /// <returns>Returns the value</returns>
        [Obsolete("GetDeviceParameter is deprecated, please use DeviceControl instead.", true)]
        public object GetDeviceParameter(string name, GenICamType type)
        {
            return this.DeviceControl.GetDeviceParameter(name, type);
        }

        /// <summary>
        /// Support is currently being removed for the initial GenICam implementation.
        /// 
        /// Please use this.DeviceControl instead for all GenICam related operations.
        /// 
        /// Sets any value for the device parameter.
        /// </summary>
        /// <param name="name">The name of the param</param>
        /// <param name="type">The type of the param</param>
        [Obsolete("SetDeviceParameter is deprecated, please use DeviceControl instead.", true)]
        public void SetDeviceParameter(string name, GenICamType type)
        {
            this.DeviceControl.SetDeviceParameter(name, type);
        }

        /// <summary>
        /// Support is currently being removed for the initial GenICam implementation.
        /// 
        /// Please use this.DeviceControl instead for all GenICam related operations.
        /// 
        /// Sets the value for the device parameter.
        /// </summary>
        /// <param name="name">The name of the param</param>
        /// <param name="type">The type of the param</param>
        /// <param name="value">The value to set</param>
        [Obsolete("SetDeviceParameter is deprecated, please use DeviceControl instead.", true)]
        public void SetDeviceParameter(string name, GenICamType type, object value)
        {
            this.DeviceControl.SetDeviceParameter(name, type, value);
        }

        /// <summary>
        /// Support is currently being removed for the initial GenICam implementation.
        /// 
        /// Please use this.DeviceControl instead for all GenICam related operations.
        /// 
        /// Sets a value for a device parameter using the double GenICam type.
        /// </summary>
        /// <param name="name">The name of the param</param>
        /// <param name="value">The value to set</param>
        [Obsolete("SetDoubleValue is deprecated, please use DeviceControl instead.", true)]
        public void SetDoubleValue(string name, double value)
        {
            this.DeviceControl.SetDeviceParameter(name, GenICamType.Float, value);
        }

        /// <summary>
        /// Support is currently being removed for the initial GenICam implementation.
        /// 
        /// Please use this.DeviceControl instead for all GenICam related operations.
        /// 
        /// Sets a value for a device parameter using the Integer GenICam type.
        /// </summary>
        /// <param name="name">The name of the param</param>
        /// <param name="value">The value to set</param>
        [Obsolete("SetIntegerValue is deprecated, please use DeviceControl instead.", true)]
        public void SetIntegerValue(string name, int value)
        {
            this.DeviceControl.SetDeviceParameter(name, GenICamType.Integer, value);
        }

        /// <summary>
        /// Support is currently being removed for the initial GenICam implementation.
        /// 
        /// Please use this.DeviceControl instead for all GenICam related operations.
        /// 
        /// Sets a value for a device parameter using the Enum GenICam type.
        /// </summary>
        /// <param name="name">The name of the param</param>
        /// <param name="value">The value to set</param>
        [Obsolete("SetEnumValue is deprecated, please use DeviceControl instead.", true)]
        public void SetEnumValue(string name, string value)
        {
            this.DeviceControl.SetDeviceParameter(name, GenICamType.Enum, value);
        }

        /// <summary>
        /// Support is currently being removed for the initial GenICam implementation.
        /// 
        /// Please use this.DeviceControl instead for all GenICam related operations.
        /// 
        /// Sets a value for a device parameter using the Bool GenICam type.
        /// </summary>
        /// <param name="name">The name of the param</param>
        /// <param name="value">The value to set</param>
        [Obsolete("SetBoolValue is deprecated, please use DeviceControl instead.", true)]
        public void SetBoolValue(string name, int value)
        {
            this.DeviceControl.SetDeviceParameter(name, GenICamType.Boolean, value);
        }

        /// <summary>
        /// Support is currently being removed for the initial GenICam implementation.
        /// 
        /// Please use this.DeviceControl instead for all GenICam related operations.
        /// 
        /// Sets a value for a device parameter using the String GenICam type.
        /// </summary>
        /// <param name="name">The name of the param</param>
        /// <param name="value">The value to set</param>
        [Obsolete("SetStringValue is deprecated, please use DeviceControl instead.", true)]
        public void SetStringValue(string name, string value)
        {
            this.DeviceControl.SetDeviceParameter(name, GenICamType.String, value);
        }

        /// <summary>
        /// Support is currently being removed for the initial GenICam implementation.
        /// 
        /// Please use this.DeviceControl instead for all GenICam related operations.
        /// 
        /// Sets a value for a device parameter using the Command GenICam type.
        /// </summary>
        /// <param name="name">The name of the param</param>
        [Obsolete("SetCommandValue is deprecated, please use DeviceControl instead.", true)]
        public void SetCommandValue(string name)
        {
            this.DeviceControl.SetDeviceParameter(name, GenICamType.Command);
        }

        /// <summary>
        /// Support is currently being removed for the initial GenICam implementation.
        /// 
        /// Please use this.DeviceControl instead for all GenICam related operations.
        /// 
        /// Sets the value for the Stream parameter.
        /// </summary>
        /// <param name="name">The name of the parameter</param>
        /// <param name="type">The type of the parameter</param>
        /// <param name="value">The value to set</param>
        [Obsolete("SetImageStreamParameter is deprecated, please use DeviceControl instead.", true)]
        public void SetImageStreamParameter(string name, GenICamType type, object value)
        {
            this.DeviceControl.SetImageStreamParameter(name, type, value);
        }

        /// <summary>
        /// Support is currently being removed for the initial GenICam implementation.
        /// 
        /// Please use this.DeviceControl instead for all GenICam related operations.
        /// 
        /// Sets the value for the Host Communication parameter.
        /// </summary>
        /// <param name="name">The name of the parameter</param>
        /// <param name="type">The type of the parameter</param>
        /// <param name="value">The value to set</param>
        [Obsolete("SetHostCommunicationParameter is deprecated, please use DeviceControl instead.", true)]
        public void SetHostCommunicationParameter(string name, GenICamType type, object value)
        {
            this.DeviceControl.SetHostCommunicationParameter(name, type, value);
        }
        #endregion
    }
}
