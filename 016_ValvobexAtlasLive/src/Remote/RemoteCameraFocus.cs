/*
 * Wraps focus control of a connected camera as device commands sent through the shared
 * RemoteControl. Reads (the support check, distance, speed, continuous focus and region of
 * interest) call ExecuteCommand and wait for the reply. An error reply or a missing return
 * parameter on a read becomes a CommandFailedException. Writes fill in parameters and hand the
 * command to AddCommand without reading any reply. Every public method first requires the camera
 * to be connected and throws InvalidOperationException otherwise, and the cached speed and support
 * flag on the instance feed later calls.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using static Valvobex.Atlas.Live.Device.CameraBase;
using Valvobex.Atlas.Live.DeviceProtocols.Common;

namespace Valvobex.Atlas.Live.Remote
{
    public class RemoteCameraFocus
    {
        private readonly RemoteControl _remoteControl;
        /// <summary>
        /// Cached focus speed, starting at 10 in the constructor, which Mode uses as the size of
        /// the drive. Only GetSpeed refreshes it, so calling SetSpeed alone leaves this value
        /// unchanged.
        /// </summary>
        private int Speed { get; set; }
        private double Distance { get; set; }

        /// <summary>
        /// _initFocusSupported is true until IsSupported first runs, and _isFocusSupported holds
        /// the answer from that single query, starting at false.
        /// </summary>
        private bool _initFocusSupported;
        private bool _isFocusSupported;

        internal RemoteCameraFocus(RemoteControl remoteControl)
        {
            _remoteControl = remoteControl;
            Speed = 10;
            _initFocusSupported = true;
        }

        public bool IsSupported()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            try
            {
                if (_initFocusSupported)
                {
                    // The flag is cleared before the query, so even if the command errors or
                    // throws, the device is never asked again and later calls return the cached
                    // _isFocusSupported.
                    _initFocusSupported = false;

                    var devCmd = CmdLibrary.GetCommand("IsFocusSupported");            
                    var retDevCmd = _remoteControl.ExecuteCommand(devCmd, true);

                     // An error reply leaves the cache at false, so every later call reports false
                     // as well.
                     if (retDevCmd.IsError)
                        return false;

                    if (retDevCmd.GetReturnParameterValue("Result", ref _isFocusSupported))
                        return _isFocusSupported;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
            // Reached on every call after the first, and after an exception on the first call,
            // which is only traced.
            return _isFocusSupported;
        }

        public void Mode(FocusMode mode)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            DeviceCommand cmd = CmdLibrary.GetCommand("SetFocusMode");
            double speed = 0;
            // Far drives at +Speed and Near at -Speed, so with the default 10 the command carries
            // 10 or -10, and any other mode sends a speed of 0.
            switch (mode)
            {
                case FocusMode.Far:
                    speed = Speed;
                    break;
                case FocusMode.Near:
                    speed = Speed * -1;
                    break;
            }
            // The mode goes out as its enum value cast to uint.
            cmd.SetParameterValue("FocusMode", (uint)mode);
            cmd.SetParameterValue("Speed", speed);
            _remoteControl.AddCommand(cmd);
        }

        public double GetDistance()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var devCmd = CmdLibrary.GetCommand("GetFocusDistance");
            var retDevCmd = _remoteControl.ExecuteCommand(devCmd, true);
            if (retDevCmd.IsError)
                throw new CommandFailedException(retDevCmd);
            double dist = 0;
            if (retDevCmd.GetReturnParameterValue("Value", ref dist))
            {
                // The last distance read is kept in Distance, and SetDistance does not update it.
                Distance = dist;
                return Distance;
            }

            throw new CommandFailedException(retDevCmd); 
        }

        public void SetDistance(double distance)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var devCmd = CmdLibrary.GetCommand("SetFocusDistance");
            // There is no range check here, so the distance goes to the device exactly as given.
            devCmd.SetParameterValue("Value", distance);
            _remoteControl.AddCommand(devCmd);
        }

        public int GetSpeed()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var devCmd = CmdLibrary.GetCommand("GetFocusSpeed");
            var retDevCmd = _remoteControl.ExecuteCommand(devCmd, true);
            if (retDevCmd.IsError)
                throw new CommandFailedException(retDevCmd);
            int speed = 0;
            if (retDevCmd.GetReturnParameterValue("Value", ref speed))
            {
                // Refreshing the cache here changes the speed Mode uses for later Far and Near
                // commands.
                Speed = speed;
                return Speed;
            }

            throw new CommandFailedException(retDevCmd); 

        }

        public void SetSpeed(int speed)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var devCmd = CmdLibrary.GetCommand("SetFocusSpeed");
            devCmd.SetParameterValue("Value", speed);
            _remoteControl.AddCommand(devCmd);
        }

        public bool IsContinuousFocusEnabled()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var devCmd = CmdLibrary.GetCommand("GetContinuousFocus");
            var retDevCmd = _remoteControl.ExecuteCommand(devCmd, true);
            if (retDevCmd.IsError)
                throw new CommandFailedException(retDevCmd);
            bool continuousFocus = false;
            if (retDevCmd.GetReturnParameterValue("Value", ref continuousFocus))
                return continuousFocus;

            throw new CommandFailedException(retDevCmd); 
        }

        public void EnableContinuousFocus()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var devCmd = CmdLibrary.GetCommand("SetContinuousFocus");
            devCmd.SetParameterValue("Value", true);
            _remoteControl.AddCommand(devCmd);
        }

        public void DisableContinuousFocus()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var devCmd = CmdLibrary.GetCommand("SetContinuousFocus");
            devCmd.SetParameterValue("Value", false);
            _remoteControl.AddCommand(devCmd);
        }

        public Rectangle GetRoi()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("GetFocusROI");
            var cmdRet = _remoteControl.ExecuteCommand(cmd, true);
            if (cmdRet.IsError)
                throw new CommandFailedException(cmdRet);

            int x = 0;
            int y = 0;
            int width = 0;
            int height = 0;

            // All four values must be present, and the first missing one aborts with
            // CommandFailedException instead of returning a partial rectangle.
            if (!cmdRet.GetReturnParameterValue("X", ref x))
                throw new CommandFailedException(cmdRet);

            if (!cmdRet.GetReturnParameterValue("Y", ref y))
                throw new CommandFailedException(cmdRet);

            if (!cmdRet.GetReturnParameterValue("Width", ref width))
                throw new CommandFailedException(cmdRet);
            if (!cmdRet.GetReturnParameterValue("Height", ref height))
                throw new CommandFailedException(cmdRet);


            return new Rectangle(x, y, width, height);
        }


        public void SetRoi(Rectangle roi)
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var cmd = CmdLibrary.GetCommand("SetFocusROI");
            // Left and Top of a Rectangle equal its X and Y, so the values go out under the same
            // parameter names GetRoi reads back.
            cmd.SetParameterValue("X", roi.Left);
            cmd.SetParameterValue("Y", roi.Top);
            cmd.SetParameterValue("Width", roi.Width);
            cmd.SetParameterValue("Height", roi.Height);
            _remoteControl.AddCommand(cmd);
        }
    }
}
