using Valvobex.Atlas.Live.DeviceProtocols.Common;
using Valvobex.Atlas.Live.Remote;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
namespace Valvobex.Atlas.Live.Device
{
    /// <summary>
    /// Typed get and set access to the camera's named parameters, grouped into the categories
    /// "Device", "Host" and "ImageStream".
    /// </summary>
    public class GenApi
    {
        private readonly ThermalGigabitCamera _camera;

        /// <summary>
        /// Cronos Constructor
        /// </summary>
        internal GenApi(ThermalGigabitCamera camera)
        {
            _camera = camera;
        }
        /// <summary>
        /// Returns the camera SDK version
        /// </summary>
        /// <returns>Camera SDK version</returns>
        public string GetVersion()
        {
            //Get the CameraSDK SWdef version
            var command = CameraBase.CmdLibrary.GetCommand("GetFullVersion");
            var returncommand = _camera.RemoteControl.ExecuteCommand(command, true);
            // A failed version query yields "Unknown" instead of throwing, unlike the parameter
            // list methods.
            if (returncommand.IsError) return "Unknown";

            string data = null;
            if (!returncommand.GetReturnParameterValue("Value", ref data))
                throw new CommandFailedException(returncommand);

            // Only the last comma-separated field is returned; for "a,b,c" the result is "c", and
            // text without a comma is returned whole.
            var split = data.Split(',');
            if (split.Count() > 1)
                return split[split.Count() - 1];
            else
                return data;
        }

        /// <summary>
        /// Returns the list of device parameters.
        /// <para>
        /// This information can be used to setup Cronos TestBench camera connection parameters.
        /// </para>
        /// </summary>
        /// <returns>List of device parameters</returns>
        public List<GenICamParameter> GetDeviceParameters()
        {
            var command = CameraBase.CmdLibrary.GetCommand("GetDeviceParameters");
            var returncommand = _camera.RemoteControl.ExecuteCommand(command, true);
            if (returncommand.IsError)
                throw new CommandFailedException(returncommand);

            string data = null;
            if (!returncommand.GetReturnParameterValue("Cmds", ref data))
                throw new CommandFailedException(returncommand);

            // The tag set afterwards decides which Set call a parameter's Value setter uses, so
            // each list method stamps its own category.
            var list = GenICamParameters(data);
            foreach (var param in list)
                param.GenICamCategory = "Device";
            return list;
        }

        /// <summary>
        /// Returns the list of host communication parameters
        /// </summary>
        /// <returns>List of host communication parameters</returns>
        public List<GenICamParameter> GetHostCommunicationParameters()
        {
            var command = CameraBase.CmdLibrary.GetCommand("GetHostCommunicationParameters");
            var returncommand = _camera.RemoteControl.ExecuteCommand(command, true);
            if (returncommand.IsError)
                throw new CommandFailedException(returncommand);

            string data = null;
            if (!returncommand.GetReturnParameterValue("Cmds", ref data))
                throw new CommandFailedException(returncommand);

            var list = GenICamParameters(data);
            foreach (var param in list)
                param.GenICamCategory = "Host";
            return list;
        }

        /// <summary>
        /// Returns the specified image stream parameter
        /// </summary>
        /// <param name="name">Name of parameter</param>
        /// <param name="type">Type of parameter</param>
        /// <returns>Value of the parameter</returns>
        public object GetImageStreamParameter(string name, GenICamType type)
        {
            return GetParameter(name, type, "ImageStream");
        }

        /// <summary>
        /// Returns the list of image stream parameters
        /// </summary>
        /// <returns>List of parameters</returns>
        public List<GenICamParameter> GetImageStreamParameters()
        {
            var command = CameraBase.CmdLibrary.GetCommand("GetImageStreamParameters");
            var returncommand = _camera.RemoteControl.ExecuteCommand(command, true);
            if (returncommand.IsError)
                throw new CommandFailedException(returncommand);

            string data = null;
            if (!returncommand.GetReturnParameterValue("Cmds", ref data))
                throw new CommandFailedException(returncommand);

            var list = GenICamParameters(data);
            foreach (var param in list)
                param.GenICamCategory = "ImageStream";
            return list;
        }

        /// <summary>
        /// Executes the specified camera command
        /// </summary>
        /// <param name="name">Name of command</param>
        /// <param name="type">Type of command</param>
        public void SetDeviceParameter(string name, GenICamType type)
        {
            // Command type carries no value, so null is passed and never cast.
            var command = CreateSetGenICamCommand(name, "Device", type, null);
            _camera.RemoteControl.AddCommand(command);
        }

        /// <summary>
        /// Configure the specified parameter
        /// </summary>
        /// <param name="name">Name of parameter</param>
        /// <param name="type">Type of parameter</param>
        /// <param name="value">Value to use</param>
        public void SetDeviceParameter(string name, GenICamType type, object value)
        {
            var command = CreateSetGenICamCommand(name, "Device", type, value);
            _camera.RemoteControl.AddCommand(command);
        }

        /// <summary>
        /// Configure the specified parameter
        /// </summary>
        /// <param name="name">Name of parameter</param>
        /// <param name="type">Type of parameter</param>
        /// <param name="value">Value to use</param>
        public void SetImageStreamParameter(string name, GenICamType type, object value)
        {
            var command = CreateSetGenICamCommand(name, "ImageStream", type, value);
            _camera.RemoteControl.AddCommand(command);
        }

        /// <summary>
        /// Configure the specified host communication parameter
        /// </summary>
        /// <param name="name">Name of parameter</param>
        /// <param name="type">Type of parameter</param>
        /// <param name="value">Value to use</param>
        public void SetHostCommunicationParameter(string name, GenICamType type, object value)
        {
            var command = CreateSetGenICamCommand(name, "Host", type, value);
            _camera.RemoteControl.AddCommand(command);
        }

        /// <summary>
        ///  This function sets the float type parameter on the camera.
        /// </summary>
        public void SetDoubleValue(string name, double value)
        {
            this.SetDeviceParameter(name, GenICamType.Float, value);
        }
        /// <summary>
        /// This function gets the float type parameter on the camera.
        /// </summary>
        public double GetDoubleValue(string name)
        {
            return (double)this.GetDeviceParameter(name, GenICamType.Float);
        }
        /// <summary>
        /// This function sets the integer type parameter on the camera.
        /// </summary>
        public void SetIntegerValue(string name, int value)
        {
            this.SetDeviceParameter(name, GenICamType.Integer, value);
        }
        /// <summary>
        /// This function gets the integer type parameter on the camera.
        /// </summary>
        public int GetIntegerValue(string name)
        {
            return (int)this.GetDeviceParameter(name, GenICamType.Integer);
        }
        /// <summary>
        /// This function sets the enumeration type parameter on the camera.
        /// </summary>
        public void SetEnumValue(string name, string value)
        {
            this.SetDeviceParameter(name, GenICamType.Enum, value);
        }
        /// <summary>
        /// This function gets the enumeration type parameter on the camera.
        /// </summary>
        public string GetEnumValue(string name)
        {
            return (string)this.GetDeviceParameter(name, GenICamType.Enum);
        }
        /// <summary>
        /// This function sets the boolean type parameter on the camera.
        /// </summary>
        public void SetBoolValue(string name, int value)
        {
            // Any non-zero integer becomes true; the camera receives a boolean, not the integer.
            this.SetDeviceParameter(name, GenICamType.Boolean, value != 0);
        }
        /// <summary>
        /// This function gets the boolean type parameter on the camera.
        /// </summary>
        public bool GetBoolValue(string name)
        {
            return (bool)this.GetDeviceParameter(name, GenICamType.Boolean);
        }
        /// <summary>
        /// This function sets the string type parameter on the camera.
        /// </summary>
        public void SetStringValue(string name, string value)
        {
            this.SetDeviceParameter(name, GenICamType.String, value);
        }
        /// <summary>
        /// This function gets the string type parameter on the camera.
        /// </summary>
        public string GetStringValue(string name)
        {
            return (string)this.GetDeviceParameter(name, GenICamType.String);
        }
        /// <summary>
        /// This function executes the command type parameter on the camera.
        /// </summary>
        public void SetCommandValue(string name)
        {
            this.SetDeviceParameter(name, GenICamType.Command);
        }

        /// <summary>
        /// Builds a set command for one typed value. The value is cast to the type's CLR type, so a
        /// mismatched boxed value throws InvalidCastException for Integer, Boolean and Float, while
        /// Enum and String pass null for a non-string.
        /// </summary>
        private static DeviceCommand CreateSetGenICamCommand(string name, string cat, GenICamType type, object value)
        {
            DeviceCommand command;

            switch (type)
            {
                case GenICamType.Integer:
                    command = CameraBase.CmdLibrary.GetCommand("SetGenTypeInteger");
                    command.SetParameterValue("Value", (int)value);
                    break;
                case GenICamType.Boolean:
                    command = CameraBase.CmdLibrary.GetCommand("SetGenTypeBoolean");
                    command.SetParameterValue("Value", (bool)value);
                    break;
                case GenICamType.Float:
                    command = CameraBase.CmdLibrary.GetCommand("SetGenTypeFloat");
                    command.SetParameterValue("Value", (double)value);
                    break;
                case GenICamType.Enum:
                    command = CameraBase.CmdLibrary.GetCommand("SetGenTypeEnum");
                    command.SetParameterValue("Value", value as string);
                    break;
                case GenICamType.String:
                    command = CameraBase.CmdLibrary.GetCommand("SetGenTypeString");
                    command.SetParameterValue("Value", value as string);
                    break;
                case GenICamType.Command:
                    command = CameraBase.CmdLibrary.GetCommand("SetGenTypeCommand");
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }

            // Name and Category are added after the switch so every type, including Command,
            // carries them.
            command.SetParameterValue("Name", name);
            command.SetParameterValue("Category", cat);

            return command;
        }

        /// <summary>
        /// Gets the specified device parameter
        /// </summary>
        /// <param name="name">Device parameter name</param>
        /// <param name="type">Device parameter type</param>
        /// <returns>Value</returns>
        public object GetDeviceParameter(string name, GenICamType type)
        {
            return GetParameter(name, type, "Device");
        }

        /// <summary>
        /// Gets the specified host communication parameter
        /// </summary>
        /// <param name="name">Host communication parameter name</param>
        /// <param name="type">Host communication parameter type</param>
        /// <returns>Value</returns>
        public object GetHostCommunicationParameter(string name, GenICamType type)
        {
            return GetParameter(name, type, "Host");
        }

        /// <summary>
        /// Executes synchronously and throws on a command error; a missing "Value" field is not an
        /// error and returns the type's default (0, empty string, false or 0.0).
        /// </summary>
        private object GetParameter(string name, GenICamType type, string cat)
        {
            var command = CreateGetGenICamCommand(name, cat, type);
            var returncommand = _camera.RemoteControl.ExecuteCommand(command, true);
            if (returncommand.IsError)
                throw new CommandFailedException(returncommand);

            switch (type)
            {
                case GenICamType.Integer:
                    {
                        var value = 0;
                        returncommand.GetReturnParameterValue("Value", ref value);
                        return value;
                    }
                case GenICamType.Enum:
                    {
                        var value = string.Empty;
                        returncommand.GetReturnParameterValue("Value", ref value);
                        return value;
                    }
                case GenICamType.Boolean:
                    {
                        var value = false;
                        returncommand.GetReturnParameterValue("Value", ref value);
                        return value;
                    }
                case GenICamType.String:
                    {
                        var value = string.Empty;
                        returncommand.GetReturnParameterValue("Value", ref value);
                        return value;
                    }
                case GenICamType.Float:
                    {
                        var value = 0.0;
                        returncommand.GetReturnParameterValue("Value", ref value);
                        return value;
                    }
                // Command has a get command in CreateGetGenICamCommand but no value to read, so it
                // lands here and throws.
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        private static DeviceCommand CreateGetGenICamCommand(string name, string cat, GenICamType type)
        {
            DeviceCommand command;

            switch (type)
            {
                case GenICamType.Integer:
                    command = CameraBase.CmdLibrary.GetCommand("GetGenTypeInteger");
                    break;
                case GenICamType.Boolean:
                    command = CameraBase.CmdLibrary.GetCommand("GetGenTypeBoolean");
                    break;
                case GenICamType.Float:
                    command = CameraBase.CmdLibrary.GetCommand("GetGenTypeFloat");
                    break;
                case GenICamType.Enum:
                    command = CameraBase.CmdLibrary.GetCommand("GetGenTypeEnum");
                    break;
                case GenICamType.String:
                    command = CameraBase.CmdLibrary.GetCommand("GetGenTypeString");
                    break;
                case GenICamType.Command:
                    command = CameraBase.CmdLibrary.GetCommand("GetGenTypeCommand");
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }

            command.SetParameterValue("Name", name);
            command.SetParameterValue("Category", cat);

            return command;
        }

        /// <summary>
        /// Parses the XML list sent by the camera; a missing Type, Category, Name or Description
        /// attribute throws NullReferenceException, and an unparsable Integer, Float or Boolean
        /// value throws FormatException.
        /// </summary>
        private List<GenICamParameter> GenICamParameters(string values)
        {
            var tree = XElement.Parse(values);

            var ret = new List<GenICamParameter>();

            // DescendantsAndSelf also matches when the root element is itself a single
            // GenICamParameter.
            var eles = tree.DescendantsAndSelf("GenICamParameter");
            foreach (var xe in eles)
            {
                GenICamParameter p;

                string type = xe.Attribute("Type").Value;
                switch (type)
                {
                    case "Integer":
                        p = new GenICamInteger(_camera, (int)xe.Attribute("Value"));
                        break;
                    case "Float":
                        p = new GenICamFloat(_camera, (double)xe.Attribute("Value"));
                        break;
                    case "Boolean":
                        p = new GenICamBoolean(_camera, (bool)xe.Attribute("Value"));
                        break;
                    case "Enum":
                        p = new GenICamEnum(_camera, xe.Attribute("Value").Value);
                        break;
                    case "String":
                        p = new GenICamString(_camera, xe.Attribute("Value").Value);
                        break;
                    case "Command":
                        p = new GenICamCommand(_camera);
                        break;
                    default:
                        // Unknown types are dropped.
                        continue;
                }

                p.Category = xe.Attribute("Category").Value;
                p.Name = xe.Attribute("Name").Value;
                p.Description = xe.Attribute("Description").Value;

                ret.Add(p);
            }

            return ret;
        }
    }
    /// <summary>
    /// GenICam parameter
    /// </summary>
    public abstract class GenICamParameter
    {
        /// <summary>
        /// Display name for the parameter
        /// </summary>
        public string DisplayName { get; internal set; }

        /// <summary>
        /// Name for the parameter
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Category for the parameter
        /// </summary>
        public string Category { get; internal set; }

        /// <summary>
        /// Description for the parameter
        /// </summary>
        public string Description { get; internal set; }

        /// <summary>
        /// Indicates if the parameter value can be stored permanently
        /// </summary>
        public bool IsPersistent { get; internal set; }

        /// <summary>
        /// Type for the parameter
        /// </summary>
        public GenICamType Type { get; protected set; }

        /// <summary>
        /// Set by the list methods; selects the category used when the value is written back.
        /// </summary>
        internal string GenICamCategory { get; set; }

        /// <summary>
        /// Refreshes the parameter value
        /// </summary>
        public abstract void Refresh();

        /// <summary>
        /// Reads the value from the category held in GenICamCategory: Host, ImageStream, or else Device.
        /// </summary>
        protected object ReadValue(GenICamType type)
        {
            if (this.GenICamCategory == "Host")
                return this.Camera.DeviceControl.GetHostCommunicationParameter(this.Name, type);
            if (this.GenICamCategory == "ImageStream")
                return this.Camera.DeviceControl.GetImageStreamParameter(this.Name, type);
            return this.Camera.DeviceControl.GetDeviceParameter(this.Name, type);
        }

        internal GenICamParameter(ThermalGigabitCamera camera)
        {
            this.Camera = camera;
        }

        /// <summary>
        /// Camera that have this parameter
        /// </summary>
        protected ThermalGigabitCamera Camera { get; set; }
    }

    /// <summary>
    /// GenICam Integer
    /// </summary>
    public class GenICamInteger : GenICamParameter
    {
        private int _value;

        internal GenICamInteger(ThermalGigabitCamera camera, int value)
            : base(camera)
        {
            this.Type = GenICamType.Integer;
            _value = value;
        }

        /// <summary>
        /// ParameterValue Value
        /// </summary>
        public int Value
        {
            get => _value;
            set
            {
                _value = value;

                // Any tag other than "Host" or "Device", including null, writes as an image stream
                // parameter. The setter queues the write and does not wait for the camera.
                if (this.GenICamCategory == "Host")
                    this.Camera.DeviceControl.SetHostCommunicationParameter(this.Name, GenICamType.Integer, _value);
                else if (this.GenICamCategory == "Device")
                    this.Camera.DeviceControl.SetDeviceParameter(this.Name, GenICamType.Integer, _value);
                else this.Camera.DeviceControl.SetImageStreamParameter(this.Name, GenICamType.Integer, _value);
            }
        }

        /// <summary>
        /// Refreshes the parameter value
        /// </summary>
        public override void Refresh()
        {
            // Refresh reads Host parameters from Host, image stream parameters from ImageStream and
            // everything else as Device.
            switch (this.GenICamCategory)
            {
                default:
                    _value = (int)this.Camera.DeviceControl.GetDeviceParameter(this.Name, GenICamType.Integer);
                    break;
                case "ImageStream":
                    _value = (int)this.Camera.DeviceControl.GetImageStreamParameter(this.Name, GenICamType.Integer);
                    break;
                case "Host":
                    _value = (int)this.Camera.DeviceControl.GetHostCommunicationParameter(this.Name, GenICamType.Integer);
                    break;
            }
        }
    }

    /// <summary>
    /// GenICam Float
    /// </summary>
    public class GenICamFloat : GenICamParameter
    {
        private double _value;

        internal GenICamFloat(ThermalGigabitCamera camera, double value)
            : base(camera)
        {
            this.Type = GenICamType.Float;
            _value = value;
        }

        /// <summary>
        /// ParameterValue Value
        /// </summary>
        public double Value
        {
            get => _value;
            set
            {
                _value = value;

                if (this.GenICamCategory == "Host")
                    this.Camera.DeviceControl.SetHostCommunicationParameter(this.Name, GenICamType.Float, _value);
                else if (this.GenICamCategory == "Device")
                    this.Camera.DeviceControl.SetDeviceParameter(this.Name, GenICamType.Float, _value);
                else this.Camera.DeviceControl.SetImageStreamParameter(this.Name, GenICamType.Float, _value);
            }
        }

        /// <summary>
        /// Refreshes the parameter value
        /// </summary>
        public override void Refresh()
        {
            _value = (double)ReadValue(GenICamType.Float);
        }
    }

    /// <summary>
    /// GenICam Boolean
    /// </summary>
    public class GenICamBoolean : GenICamParameter
    {
        private bool _value;

        internal GenICamBoolean(ThermalGigabitCamera camera, bool value)
            : base(camera)
        {
            this.Type = GenICamType.Boolean;
            _value = value;
        }

        /// <summary>
        /// ParameterValue Value
        /// </summary>
        public bool Value
        {
            get => _value;
            set
            {
                _value = value;

                if (this.GenICamCategory == "Host")
                    this.Camera.DeviceControl.SetHostCommunicationParameter(this.Name, GenICamType.Boolean, _value);
                else if (this.GenICamCategory == "Device")
                    this.Camera.DeviceControl.SetDeviceParameter(this.Name, GenICamType.Boolean, _value);
                else this.Camera.DeviceControl.SetImageStreamParameter(this.Name, GenICamType.Boolean, _value);
            }
        }

        /// <summary>
        /// Refreshes the parameter value
        /// </summary>
        public override void Refresh()
        {
            _value = (bool)ReadValue(GenICamType.Boolean);
        }
    }

    /// <summary>
    /// GenICam String
    /// </summary>
    public class GenICamString : GenICamParameter
    {
        private string _value;

        internal GenICamString(ThermalGigabitCamera camera, string value)
            : base(camera)
        {
            this.Type = GenICamType.String;
            _value = value;
        }

        /// <summary>
        /// ParameterValue Value
        /// </summary>
        public string Value
        {
            get => _value;
            set
            {
                _value = value;

                if (this.GenICamCategory == "Host")
                    this.Camera.DeviceControl.SetHostCommunicationParameter(this.Name, GenICamType.String, _value);
                else if (this.GenICamCategory == "Device")
                    this.Camera.DeviceControl.SetDeviceParameter(this.Name, GenICamType.String, _value);
                else this.Camera.DeviceControl.SetImageStreamParameter(this.Name, GenICamType.String, _value);
            }
        }

        /// <summary>
        /// Refreshes the parameter value
        /// </summary>
        public override void Refresh()
        {
            _value = (string)ReadValue(GenICamType.String);
        }
    }

    /// <summary>
    /// GenICam Enum
    /// </summary>
    public class GenICamEnum : GenICamParameter
    {
        private string _value;

        internal GenICamEnum(ThermalGigabitCamera camera, string value)
            : base(camera)
        {
            this.Type = GenICamType.Enum;
            _value = value;
        }

        /// <summary>
        /// ParameterValue Value
        /// </summary>
        public string Value
        {
            get => _value;
            set
            {
                _value = value;

                if (this.GenICamCategory == "Host")
                    this.Camera.DeviceControl.SetHostCommunicationParameter(this.Name, GenICamType.Enum, _value);
                else if (this.GenICamCategory == "Device")
                    this.Camera.DeviceControl.SetDeviceParameter(this.Name, GenICamType.Enum, _value);
                else this.Camera.DeviceControl.SetImageStreamParameter(this.Name, GenICamType.Enum, _value);
            }
        }

        /// <summary>
        /// Refreshes the parameter value
        /// </summary>
        public override void Refresh()
        {
            _value = (string)ReadValue(GenICamType.Enum);
        }
    }

    /// <summary>
    /// GenICam Command
    /// </summary>
    public class GenICamCommand : GenICamParameter
    {
        internal GenICamCommand(ThermalGigabitCamera camera)
            : base(camera)
        {
            this.Type = GenICamType.Command;
        }

        /// <summary>
        /// Refreshes the parameter value
        /// </summary>
        public override void Refresh()
        {
        }
    }
}
