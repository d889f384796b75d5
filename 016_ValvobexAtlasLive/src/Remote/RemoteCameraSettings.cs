using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Valvobex.Atlas.Image;
using static Valvobex.Atlas.Live.Device.CameraBase;

namespace Valvobex.Atlas.Live.Remote
{
    /// <summary>
    /// Exposes the camera's measurement and display settings through named commands from
    /// CmdLibrary. Getters run the command synchronously through ExecuteCommand and read its return
    /// parameters. Setters only queue the command with AddCommand, so a setter returning does not
    /// mean the camera has applied the value, and a getter called right after a setter may still
    /// report the old value.
    /// </summary>
    public class RemoteCameraSettings
    {
        /// <summary>
        /// Owner of the connection. Every public member except GetTimeUntilCameraIsReady checks
        /// Camera.IsConnected on it before building a command.
        /// </summary>
        private readonly RemoteControl _remoteControl;

        /// <summary>
        /// Cached answer of the shutter support query. It is only meaningful once
        /// _initShutterSupported has been cleared.
        /// </summary>
        private bool _isShutterSupported;
        private bool _isHsmSupported;
        /// <summary>
        /// True until the first IsShutterSupported call on a connected camera. The flag is cleared
        /// before the query runs, so a failed or incomplete query is never retried and later calls
        /// return the cached false.
        /// </summary>
        private bool _initShutterSupported = true;
        /// <summary>
        /// Same one-shot rule as _initShutterSupported, applied to the high sensitivity mode query.
        /// </summary>
        private bool _initHsmSupported = true;

        /// <summary>
        /// Internal so instances are only created alongside a RemoteControl. No connection is
        /// checked or command sent here.
        /// </summary>
        internal RemoteCameraSettings(RemoteControl remoteControl)
        {
            _remoteControl = remoteControl;
        }

        ///<summary>
        /// Query the camera for the currently available temperature ranges.
        ///</summary>
        ///<returns>Array of temperature ranges</returns>
        ///<exception cref="CommandFailedException">If the range could not be retrieved.</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public Range<double>[] EnumerateTemperatureRanges()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("TemperatureRanges");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            // Unlike the other getters, an error result is treated as "no ranges available" and
            // does not throw.
            if (result.IsError)
                return new List<Range<double>>().ToArray();

            string csvRanges = null;
            if (!result.GetReturnParameterValue("Ranges", ref csvRanges))
                throw new CommandFailedException(result);
  
            // An empty or missing list is a valid answer and gives an empty array. Splitting ""
            // would otherwise produce one empty entry and fail the two-part check below.
            if (String.IsNullOrEmpty(csvRanges))
                return new List<Range<double>>(0).ToArray(); // Empty array

            // A trailing or doubled '|' produces an empty entry, and that entry fails the count
            // check and throws.
            var ranges = csvRanges.Split('|');
            var rangesList = new List<Range<double>>(ranges.Count());

            foreach (var rangeString in ranges)
            {
                // Split range string into minimum and maximum
                // Format is min;max
                var rangeLimits = rangeString.Split(';');
                // Each entry must have exactly a minimum and a maximum. Anything else aborts the
                // whole parse, so no partial list is ever returned.
                if (rangeLimits.Count() != 2)
                    throw new ArgumentException("Parsing temperature range failed.");

                double rangeMin;
                // AllowThousands with the invariant culture lets "1,200" parse as 1200. Exponents
                // and surrounding whitespace are rejected, because those styles are not included.
                if (!double.TryParse(rangeLimits[0], 
                    NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands, 
                    CultureInfo.InvariantCulture, out rangeMin))
                    throw new ArgumentException("Parsing temperature range failed.");

                double rangeMax;
                if (!double.TryParse(rangeLimits[1],
                    NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands,
                    CultureInfo.InvariantCulture, out rangeMax))
                    throw new ArgumentException("Parsing temperature range failed.");


                // The order reported by the camera is kept, so list positions line up with the
                // index used by SetTemperatureRangeIndex.
                rangesList.Add(new Range<double>(rangeMin, rangeMax));
            }

            return rangesList.ToArray();
        }

        ///<summary>
        /// Set the currently used temperature range.
        ///</summary>
        ///<param name="index">Index from zero to camera.EnumerateTemperatureRanges().Length</param>
        public void SetTemperatureRangeIndex(int index)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetTemperatureRangeIndex");
            

            cmd.SetParameterValue("Index", index);
            _remoteControl.AddCommand(cmd);
        }

        ///<summary>
        /// Get the index of the currently used temperature range.
        ///</summary>
        ///<returns>Index of the current temperature range.</returns>
        ///<exception cref="CommandFailedException">If the temperature range index could not be retrieved.</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public int GetTemperatureRangeIndex()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetTemperatureRangeIndex");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            // The 0 here is only an initial value. A reply without Index throws instead of
            // returning it.
            int index = 0;
            if (result.GetReturnParameterValue("Index", ref index))
                return index;

            throw new CommandFailedException(result);
        }

        ///<summary>
        /// Select a stored palette by its name.
        ///</summary>
        ///<param name="name"></param>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public void SetPaletteByName(string name)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SelectPaletteByName");
            

            cmd.SetParameterValue("Palette", name);
            _remoteControl.AddCommand(cmd);
        }

        ///<summary>
        /// Get the name of the currently used palette.
        ///</summary>
        ///<returns></returns>
        ///<exception cref="CommandFailedException">If the palette name could not be retrieved.</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public string GetPaletteName()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetPaletteName");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            string palette = string.Empty;
            if (result.GetReturnParameterValue("Name", ref palette))
                return palette;

            throw new CommandFailedException(result);
        }

        ///<summary>
        /// Determine if the battery is charging.
        ///</summary>
        ///<returns>True if the battery is charging, false otherwise.</returns>
        ///<exception cref="CommandFailedException">If the charging state could not be retrieved.</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public bool IsBatteryCharging()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("IsBatteryCharging");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                return false;

            bool charging = false;
            if (result.GetReturnParameterValue("Charging", ref charging))
                return charging;

            throw new CommandFailedException(result);
        }

        /// <summary>
        /// Get time (in seconds) to wait until camera is ready.
        /// </summary>
        /// <returns>Number of seconds until camera is ready.</returns>
        public int GetTimeUntilCameraIsReady()
        {
            try
            {
                return _remoteControl.GetIntValue(@".system.cooler.timeUntilCool");
            }
            catch (Exception)
            {
                return 0;
            }
        }

        ///<summary>
        /// Get the current video mode for the camera.
        ///</summary>
        ///<returns>The current video mode.</returns>
        ///<exception cref="CommandFailedException">If the video mode could not be retrieved.</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public VideoMode GetVideoMode()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetVideoMode");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            int value = 0;
            if (!result.GetReturnParameterValue("Value", ref value))
                return VideoMode.None;

            if (value == 0)
                return VideoMode.Pal;

            return VideoMode.Ntsc;
        }

        ///<summary>
        /// Set the current video mode for the camera.
        ///</summary>
        ///<param name="mode"></param>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public void SetVideoMode(VideoMode mode)
        {
            // The mode is validated before the connection check, so an unsupported mode throws
            // ArgumentOutOfRangeException even when disconnected.
            int value;

            switch (mode)
            {
                // The wire value 0 is Pal and 1 is Ntsc, matching how GetVideoMode decodes it.
                case VideoMode.Pal:
                    value = 0;
                    break;

                case VideoMode.Ntsc:
                    value = 1;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("mode");
            }

            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetVideoMode");
            

            cmd.SetParameterValue("Value", value);
            _remoteControl.AddCommand(cmd);
        }

        ///<summary>
        /// Thermal engine unit specification.
        ///</summary>
        ///<returns>The current temperature unit used by the thermal engine.</returns>
        ///<exception cref="CommandFailedException">If the temperature unit could not be retrieved.</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public TemperatureUnit GetTemperatureUnit()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetTempUnit");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            int value = 0;
            if (result.GetReturnParameterValue("Unit", ref value))
            {
                // Only 0 maps to Celcius; every other code is reported as Kelvin.
                if (value == 0)
                    return TemperatureUnit.Celsius;

                // There is support of more units in the thermal engine, but as this 
                // method is used only to determine the current unit between C and K,  
                // we just return Kelvin here.
                return TemperatureUnit.Kelvin;
            }

            throw new CommandFailedException(result);
        }

        ///<summary>
        /// Thermal engine unit specification.
        ///</summary>
        ///<param name="unit">Setpoint value that the thermal engine should operate on.</param>
        ///<exception cref="InvalidOperationException">
        /// If not connected to a camera or the unit is not supported.
        /// Valid values are Celcius and Kelvin.
        ///</exception>
        public void SetTemperatureUnit(TemperatureUnit unit)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            int value;
            switch (unit)
            {
                case TemperatureUnit.Celsius:
                    value = 0;
                    break;

                case TemperatureUnit.Kelvin:
                    value = 1;
                    break;

                case TemperatureUnit.Fahrenheit:
                    throw new InvalidOperationException("Unsupported temperature unit.");

                case TemperatureUnit.Signal:
                    throw new InvalidOperationException("Unsupported temperature unit.");

                default:
                    throw new ArgumentOutOfRangeException("unit");
            }
            // The connection is checked a second time after mapping the unit. Neither check has
            // any effect on the value that gets sent.
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetTempUnit");
            

            cmd.SetParameterValue("Unit", value);
            _remoteControl.AddCommand(cmd);
        }

        ///<summary>
        /// Distance unit used internally by the thermal engine.
        ///</summary>
        ///<returns>Currently used distance unit.</returns>
        ///<exception cref="CommandFailedException">If the distance unit could not be retrieved.</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public DistanceUnit GetDistanceUnit()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetDistUnit");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            int value = 0;
            if (result.GetReturnParameterValue("Unit", ref value))
            {
                // 0 is Meter and any other code is Feet, mirroring the encoding in
                // SetDistanceUnit.
                if (value == 0)
                    return DistanceUnit.Meter;

                return DistanceUnit.Feet;
            }

            throw new CommandFailedException(result);
        }

        ///<summary>
        /// Distance unit used internally by the thermal engine.
        ///</summary>
        ///<param name="unit">Distance unit to be used by the thermal engine.</param>
        public void SetDistanceUnit(DistanceUnit unit)
        {
            // As with SetVideoMode, the unit is validated before the connection is checked.
            int value;
            switch (unit)
            {
                case DistanceUnit.Meter:
                    value = 0;
                    break;

                case DistanceUnit.Feet:
                    value = 1;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("unit");
            }

            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetDistUnit");
            

            cmd.SetParameterValue("Unit", value);
            _remoteControl.AddCommand(cmd);
        }

        ///<summary>
        /// Property representing the external lens temperature setting used when calculating
        /// thermal data (temperatures etc.).
        ///</summary>
        ///<returns>The current lens temperature used during thermal calculations.</returns>
        ///<exception cref="CommandFailedException">
        /// If the external optics temperature could not be retrieved.
        ///</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public double GetExternalOpticsTemperature()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetExternalLensTemp");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            // The variable name lensTemp is reused by several getters below for unrelated values
            // such as distance, emissivity and humidity.
            double lensTemp = 0.0;
            if (result.GetReturnParameterValue("Value", ref lensTemp))
                return lensTemp;

            throw new CommandFailedException(result);
        }

        ///<summary>
        /// Property representing the external lens temperature setting used when calculating
        /// thermal data (image).
        ///</summary>
        ///<param name="value">The current lens temperature used during thermal calculations.</param>
        public void SetExternalOpticsTemperature(double value)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetExternalLensTemp");
            

            // The value is sent unchanged, with no unit conversion or range check.
            cmd.SetParameterValue("Value", value);
            _remoteControl.AddCommand(cmd);
        }

        ///<summary>
        /// Property representing the reference temperature setting used when calculating
        /// thermal data (temperatures etc.).
        ///</summary>
        ///<returns>The current reference temperature used during thermal calculations.</returns>
        ///<exception cref="CommandFailedException">If the reference temperature could not be retrieved.</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public double GetReferenceTemperature()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetReferenceTemperature");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            double lensTemp = 0.0;
            if (result.GetReturnParameterValue("Value", ref lensTemp))
                return lensTemp;

            throw new CommandFailedException(result);
        }

        ///<summary>
        /// Property representing the reference temperature setting used when calculating
        /// thermal data (temperatures etc.).
        ///</summary>
        ///<param name="value">The current reference temperature used during thermal calculations.</param>
        ///<exception cref="InvalidOperationException">If the Camera is not connected to a camera.</exception>
        public void SetReferenceTemperature(double value)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetReferenceTemperature");
            

            cmd.SetParameterValue("Value", value);
            _remoteControl.AddCommand(cmd);
        }

        ///<summary>
        /// Property representing the atmospheric temperature setting used when calculating
        /// thermal data (temperatures etc.).
        ///</summary>
        ///<returns>The current atmospheric temperature used during thermal calculations.</returns>
        ///<exception cref="CommandFailedException">If the atmospheric temperature could not be retrieved.</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public double GetAtmosphericTemperature()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetAtmosphericTemperature");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            double lensTemp = 0.0;
            if (result.GetReturnParameterValue("Value", ref lensTemp))
                return lensTemp;

            throw new CommandFailedException(result);
        }

        ///<summary>
        /// Property representing the atmospheric temperature setting used when calculating
        /// thermal data (temperatures etc.).
        ///</summary>
        ///<param name="value">The current atmospheric temperature used during thermal calculations.</param>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public void SetAtmosphericTemperature(double value)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetAtmosphericTemperature");
            

            cmd.SetParameterValue("Value", value);
            _remoteControl.AddCommand(cmd);
        }

        ///<summary>
        /// Property representing the reflected temperature setting used when calculating
        /// thermal data (temperatures etc.).
        ///</summary>
        ///<returns>The current reflected temperature used during thermal calculations.</returns>
        ///<exception cref="CommandFailedException">If the reflected temperature could not be retrieved.</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public double GetReflectedTemperature()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetReflectedTemperature");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            double lensTemp = 0.0;
            if (result.GetReturnParameterValue("Value", ref lensTemp))
                return lensTemp;

            throw new CommandFailedException(result);
        }

        ///<summary>
        /// Property representing the reflected temperature setting used when calculating
        /// thermal data (temperatures etc.).
        ///</summary>
        ///<param name="value">The current reflected temperature used during thermal calculations.</param>
        ///<exception cref="InvalidOperationException">If the camera is not connected to a camera.</exception>
        public void SetReflectedTemperature(double value)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetReflectedTemperature");
            

            cmd.SetParameterValue("Value", value);
            _remoteControl.AddCommand(cmd);
        }

        /// <summary>
        /// Changes the mechanism used by the camera to determine the scale temperature range.
        /// </summary>
        /// <param name="mode">New mode to set.</param>
        /// <exception cref="InvalidOperationException">If not connected to a camera.</exception>
        public void SetScaleAdjustMode(ScaleAdjustMode mode)
        {
            if(!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            // The command is fetched before the mode is validated, so an invalid mode throws after
            // it is built but before anything is queued.
            var cmd = CmdLibrary.GetCommand("SetScaleAdjustMode");

            int intMode;
            switch (mode)
            {
                case ScaleAdjustMode.Manual:
                    intMode = 1;
                    break;

                case ScaleAdjustMode.Auto:
                    intMode = 0;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("mode");
            }

            cmd.SetParameterValue("Mode", intMode);
            _remoteControl.AddCommand(cmd);
        }

        /// <summary>
        /// Enables or disablesthe mechanism used by the camera to determine the scale temperature range.
        /// </summary>
        /// <param name="value">If mode is true, auto range bank switching and adjustment by user is enabled, if mode is false they are disabled.</param>
        /// <exception cref="InvalidOperationException">If not connected to a camera.</exception>
        public void SetScaleAdjustEnabled(bool value)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetAdjustModeActive");
            
            // The bool is sent directly as the Mode parameter. This is a separate command from
            // SetScaleAdjustMode, whose Mode parameter is an int.
            cmd.SetParameterValue("Mode", value);
            _remoteControl.AddCommand(cmd);
        }

        /// <summary>
        /// Get if the mechanism used by the camera to determine the scale temperature range are enabled.
        /// </summary>
        /// <returns>If true, auto range bank switching and adjustment by user is enabled, if mode is false they are disabled.</returns>
        /// <exception cref="InvalidOperationException">If not connected to a camera.</exception>
        public bool GetIsScaleAdjustEnabled()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetAdjustModeActive");

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            bool mode = false;
            if (result.GetReturnParameterValue("Mode", ref mode))
                return mode;

            throw new CommandFailedException(result);
        }

        /// <summary>
        /// Gets the mechanism used by the camera to determine the scale temperature range.
        /// </summary>
        /// <returns>Mode currently set.</returns>
        /// <exception cref="InvalidOperationException">If not connected to a camera.</exception>
        public ScaleAdjustMode GetScaleAdjustMode()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetScaleAdjustMode");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            int mode = 0;
            if (result.GetReturnParameterValue("Mode", ref mode))
            {
                // Any nonzero code is reported as Manual.
                if (mode == 0)
                    return ScaleAdjustMode.Auto;

                return ScaleAdjustMode.Manual;
            }

            throw new CommandFailedException(result);
        }

        /// <summary>
        /// Gets the current manual limits of the temperatures in the image.
        /// </summary>
        /// <returns>Limits of the temperatures in the image.</returns>
        /// <exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public Range<double> GetScaleLimits()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetScaleLimit");

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            double min = 0.0;
            double max = 0.0;
            if (!result.GetReturnParameterValue("Min", ref min))
                throw new CommandFailedException(result);

            if (!result.GetReturnParameterValue("Max", ref max))
                throw new CommandFailedException(result);

            return new Range<double>(min, max);
        }

        /// <summary>
        /// Sets the manual limits of the temperatures in the image.
        /// Requires use of SetScaleAdjustEnabled
        /// </summary>
        /// <param name="limits">Limits of the temperatures in the image.</param>
        /// <exception cref="InvalidOperationException">If not connected to a camera.</exception>
        public void SetScaleLimits(Range<double> limits)
        {
            // A null argument is reported as InvalidOperationException, not ArgumentNullException,
            // and it is checked before the connection.
            if(limits == null)
                throw new InvalidOperationException("Limits are null");

            if(!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetScaleLimit");

            cmd.SetParameterValue("Min", limits.Minimum);
            cmd.SetParameterValue("Max", limits.Maximum);
            _remoteControl.AddCommand(cmd);
        }

        ///<summary>
        /// Property representing the object distance temperature setting used when calculating
        /// thermal data (temperatures, isotherms etc.).
        ///</summary>
        ///<returns>The current object distance used during thermal calculations.</returns>
        ///<exception cref="CommandFailedException">If the object distance could not be retrieved.</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public double GetObjectDistance()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetObjectDistance");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            double lensTemp = 0.0;
            if (result.GetReturnParameterValue("Value", ref lensTemp))
                return lensTemp;

            throw new CommandFailedException(result);
        }

        ///<summary>
        /// Property representing the object distance temperature setting used when calculating
        /// thermal data (temperatures, isotherms etc.).
        ///</summary>
        ///<param name="value">The current object distance used during thermal calculations.</param>
        ///<exception cref="InvalidOperationException">If not connected to a camera.</exception>
        public void SetObjectDistance(double value)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetObjectDistance");
            

            cmd.SetParameterValue("Value", value);
            _remoteControl.AddCommand(cmd);
        }

        ///<summary>
        /// Property representing the object emissivity setting used when calculating
        /// thermal data (temperatures, isotherms etc.).
        ///</summary>
        ///<returns>The current object emissivity used during thermal calculations.</returns>
        ///<exception cref="CommandFailedException">If the object emissivity could not be retrieved.</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public double GetObjectEmissivity()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetObjectEmissivity");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            double lensTemp = 0.0;
            if (result.GetReturnParameterValue("Value", ref lensTemp))
                return lensTemp;

            throw new CommandFailedException(result);
        }

        ///<summary>
        /// Property representing the object emissivity setting used when calculating
        /// thermal data (temperatures, isotherms etc.).
        ///</summary>
        ///<param name="value">The current object emissivity used during thermal calculations.</param>
        ///<exception cref="InvalidOperationException">If not connected to a camera.</exception>
        public void SetObjectEmissivity(double value)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetObjectEmissivity");
            

            cmd.SetParameterValue("Value", value);
            _remoteControl.AddCommand(cmd);
        }

        ///<summary>
        /// Property representing the relative humidity temperature setting used when calculating
        /// thermal data (temperatures, isotherms etc.).
        ///</summary>
        ///<returns>The current relative humidity percent used during thermal calculations.</returns>
        ///<exception cref="CommandFailedException">If the relative humidity could not be retrieved.</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public double GetRelativeHumidity()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetRelativeHumidity");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            double lensTemp = 0.0;
            // Scaling by 100 converts the stored fraction into percent.
            if (result.GetReturnParameterValue("Value", ref lensTemp))
                return lensTemp*100;

            throw new CommandFailedException(result);
        }

        ///<summary>
        /// Property representing the relative humidity temperature setting used when calculating
        /// thermal data (temperatures, isotherms etc.).
        ///</summary>
        ///<param name="value">The current relative humidity percent used during thermal calculations.</param>
        ///<exception cref="InvalidOperationException">If not connected to a camera.</exception>
        public void SetRelativeHumidity(double value)
        {
            // Percent is converted to a fraction before sending, so 45 is sent as 0.45. The
            // argument is not range-checked, so 150 would be sent as 1.5.
            value = value/100;
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetRelativeHumidity");
            

            cmd.SetParameterValue("Value", value);
            _remoteControl.AddCommand(cmd);
        }

        ///<summary>
        /// Property representing the external optics transmission temperature setting used when calculating
        /// thermal data (temperatures, isotherms etc.).
        ///</summary>
        ///<returns>The current external optics transmission used during thermal calculations.</returns>
        ///<exception cref="CommandFailedException">If the external optics transmission could not be retrieved.</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public double GetExternalOpticsTransmission()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetExternalOpticsTransmission");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            double lensTemp = 0.0;
            if (result.GetReturnParameterValue("Value", ref lensTemp))
                return lensTemp*100;

            throw new CommandFailedException(result);
        }

        ///<summary>
        /// Property representing the external optics transmission temperature setting used when calculating
        /// thermal data (temperatures, isotherms etc.).
        ///</summary>
        ///<param name="value">The current external optics transmission used during thermal calculations.</param>
        ///<exception cref="InvalidOperationException">If not connected to a camera.</exception>
        public void SetExternalOpticsTransmission(double value)
        {
            // Percent is converted to a fraction, so 95 is sent as 0.95. GetExtOptTransmAltVal and
            // SetExtOptTransAltVal below do not scale their value.
            value = value/100;
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetExternalOpticsTransmission");
            

            cmd.SetParameterValue("Value", value);
            _remoteControl.AddCommand(cmd);
        }

        ///<summary>
        /// Gets the zoom factor.
        ///</summary>
        ///<returns>The current zoom factor.</returns>
        ///<exception cref="CommandFailedException">If the zoom factor could not be retrieved.</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public double GetZoomFactor()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetZoomFactor");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            double zoomFactor = 0.0;
            if (result.GetReturnParameterValue("Value", ref zoomFactor))
                return zoomFactor;

            throw new CommandFailedException(result);
        }

        ///<summary>
        /// Sets the zoom factor.
        ///</summary>
        ///<param name="value">The current zoom factor.</param>
        public void SetZoomFactor(double value)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetZoomFactor");
            

            cmd.SetParameterValue("Value", value);
            _remoteControl.AddCommand(cmd);
        }

        ///<summary>
        /// Get the current shutter supported setting.
        ///</summary>
        ///<returns>The current shutter supported setting.</returns>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public bool IsShutterSupported()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            // The flag is cleared before the query, so an exception from ExecuteCommand also
            // leaves false cached for every later call.
            if (_initShutterSupported)
            {
                _initShutterSupported = false;
                var cmd = CmdLibrary.GetCommand("IsShutterSupported");
                

                var result = _remoteControl.ExecuteCommand(cmd, true);

                if (result.IsError)
                    return false;

                // Writes straight into the cache field, so a successful reply is kept for later
                // calls. An error result, or a reply without IsSupported, leaves the field false.
                if (result.GetReturnParameterValue("IsSupported", ref _isShutterSupported))
                    return _isShutterSupported;

                return false;
            }
            return _isShutterSupported;
        }

        ///<summary>
        /// Get the current shutter enabled setting.
        ///</summary>
        ///<returns>The current shutter enabled setting.</returns>
        ///<exception cref="CommandFailedException">If the shutter enabled setting could not be retrieved.</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public bool IsShutterEnabled()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetShutterEnabled");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            bool shutterEnabled = false;
            if (result.GetReturnParameterValue("Value", ref shutterEnabled))
                return shutterEnabled;

            throw new CommandFailedException(result);
        }

        ///<summary>
        /// Sets the shutter enabled setting.
        ///</summary>
        ///<param name="enable">The new value for the shutter enabled setting.</param>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public void SetShutterEnabled(bool enable)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetShutterEnabled");
            

            cmd.SetParameterValue("Value", enable);
            _remoteControl.AddCommand(cmd);
        }

        ///<summary>
        /// Get the current high sensitivity mode supported setting.
        ///</summary>
        ///<returns>The current high sensitivity mode supported setting.</returns>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public bool IsHighSensitivityModeSupported()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            if (_initHsmSupported)
            {
                _initHsmSupported = false;
                var cmd = CmdLibrary.GetCommand("IsHighSensitivityModeSupported");
                

                var result = _remoteControl.ExecuteCommand(cmd, true);

                if (result.IsError)
                {
                    // Sets false explicitly so an error is cached the same way as a reply without
                    // a value.
                    _isHsmSupported = false;
                    return _isHsmSupported;
                }

                if (result.GetReturnParameterValue("Value", ref _isHsmSupported))
                    return _isHsmSupported;

                return false;
            }
            return _isHsmSupported;
        }

        ///<summary>
        /// Get the current high sensitivity mode enabled setting.
        ///</summary>
        ///<returns>The current high sensitivity mode enabled setting.</returns>
        ///<exception cref="CommandFailedException">If the high sensitivity mode enabled setting could not be retrieved.</exception>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public bool IsHighSensitivityModeEnabled()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("IsHighSensitivityModeEnabled");
            

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            bool hsmEnabled = false;
            if (result.GetReturnParameterValue("Value", ref hsmEnabled))
                return hsmEnabled;

            throw new CommandFailedException(result);
        }

        ///<summary>
        /// Sets the high sensitivity mode enabled setting.
        ///</summary>
        ///<param name="enable">The new value for the high sensitivity mode enabled setting.</param>
        ///<exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public void SetHighSensitivityModeEnabled(bool enable)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetHighSensitivityModeEnabled");
            

            cmd.SetParameterValue("Value", enable);
            _remoteControl.AddCommand(cmd);
        }

        /// <summary>
        /// Gets a value indicating if Lens/Window Temperature and Lens/Window Transmission
        /// should be sent when calculating thermal data (temperatures).
        /// </summary>
        /// <returns>Is used.</returns>
        public bool GetIsExtOptTransmAltActive()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("IsExtOptTransmAltActive");

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            bool isUsed = false;
            if (result.GetReturnParameterValue("Value", ref isUsed))
                return isUsed;

            throw new CommandFailedException(result);
        }

        /// <summary>
        /// Sets a value indicating if an external alternative optics transmission value should be used,
        /// instead of the one measured by the thermal engine (In case of LWIR cameras this is 1.0)
        /// when calculating thermal data (temperatures).
        /// </summary>
        /// <param name="isEnabled">True to use the alternative value.</param>
        public void SetIsExtOptTransmAltActive(bool isEnabled)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetExtOptTransmAltActive");

            cmd.SetParameterValue("Value", isEnabled);
            _remoteControl.AddCommand(cmd);
        }

        /// <summary>
        /// Gets a value indicating if the temperature of lens/window (SetExternalOpticsTemperature) and
        /// the lens/window transmission (AtmosphericTransmission) should be sent when calculating
        /// thermal data (temperatures).
        /// </summary>
        /// <returns>Are sent</returns>
        /// <exception cref="CommandFailedException">If the flag could not be retrieved.</exception>
        /// <exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public bool GetSendLensTemp()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            // The same command as GetIsExtOptTransmAltActive. The summary's "lens temperature
            // sent" meaning and the "alternative transmission active" meaning share this one
            // camera flag.
            var cmd = CmdLibrary.GetCommand("IsExtOptTransmAltActive");


            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            bool isSent = false;
            if (result.GetReturnParameterValue("Value", ref isSent))
                return isSent;

            throw new CommandFailedException(result);
        }

        /// <summary>
        /// Sets a value indicating if the temperature of lens/window (SetExternalOpticsTemperature) and
        /// the lens/window transmission (AtmosphericTransmission) should be sent when calculating
        /// thermal data (temperatures).
        /// </summary>
        /// <param name="value">True to use them.</param>
        /// <exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public void SetSendLensTemp(bool value)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetExtOptTransmAltActive");

            cmd.SetParameterValue("Value", value);
            _remoteControl.AddCommand(cmd);
        }

        /// <summary>
        /// Gets the alternative optics transmission value, which is used instead of the one measeured
        /// by the thermal engine (In case of LWIR cameras this is 1.0) when calculating thermal data
        /// (temperatures).
        /// </summary>
        /// <returns>Alternative optics transmittance.</returns>
        /// <exception cref="CommandFailedException">If the parameter could not be retrieved.</exception>
        /// <exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public double GetExtOptTransmAltVal()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetExtOptTransmAltVal");

            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            double value = 0.0;
            if (result.GetReturnParameterValue("Value", ref value))
                return value;

            throw new CommandFailedException(result);
        }

        /// <summary>
        /// Sets the alternative optics transmission value, which should be used instead of the one
        /// measeured by the thermal engine (In case of LWIR cameras this is 1.0) when calculating 
        /// thermal data (temperatures).
        /// </summary>
        /// <param name="value">Alternative optics transmittance</param>
        /// <exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public void SetExtOptTransAltVal(double value)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetExtOptTransmAltVal");

            cmd.SetParameterValue("Value", value);
            _remoteControl.AddCommand(cmd);
        }

        /// <summary>
        /// Sets the internal temperature of a lens.
        /// </summary>
        /// <param name="value">Temperature in kelvin.</param>
        /// <exception cref="InvalidOperationException">If not connected to a camera.</exception>
        public void SetTLensExt(double value)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetTLensExt");

            cmd.SetParameterValue("Value", value);
            _remoteControl.AddCommand(cmd);
        }

        /// <summary>
        /// Gets the internal temperature of a lens.
        /// </summary>
        /// <returns>Temperature in kelvin.</returns>
        /// <exception cref="CommandFailedException">If the parameter could not be retrieved.</exception>
        /// <exception cref="System.InvalidOperationException">If not connected to a camera.</exception>
        public double GetTLensExt()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetTLensExt");
            
            var result = _remoteControl.ExecuteCommand(cmd, true);

            if (result.IsError)
                throw new CommandFailedException(result);

            double value = 0.0;
            if (result.GetReturnParameterValue("Value", ref value))
                return value;

            throw new CommandFailedException(result);
        }
    }
}
