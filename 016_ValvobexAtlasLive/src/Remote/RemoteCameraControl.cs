/*
 * Sends commands to a connected camera through a RemoteControl, fetching each command by name from
 * CameraBase.CmdLibrary. Every method first checks that the camera is connected and throws
 * InvalidOperationException if not. Nuc, AutoAdjust and SaveSnapshot pass their command to
 * AddCommand and return nothing, while the others call ExecuteCommand with true and may read
 * values back from the returned command.
 */
using System;

using Valvobex.Atlas.Live.Device;


namespace Valvobex.Atlas.Live.Remote
{
	public class RemoteCameraControl
	{
		private readonly RemoteControl _remoteControl;

		internal RemoteCameraControl(RemoteControl remoteControl)
		{
			_remoteControl = remoteControl;
		}

		/// <summary>
		/// Perform a Nuc.
		/// </summary>
		public void Nuc()
		{
			// This connection check is repeated at the start of every method before any command is
			// fetched.
			if (!_remoteControl.Camera.IsConnected)
				throw new InvalidOperationException("Not connected");

			_remoteControl.AddCommand(Valvobex.Atlas.Live.Device.CameraBase.CmdLibrary.GetCommand("Nuc"));
		}

		/// <summary>
		/// Perform AutoAdjust
		/// </summary>
		public void AutoAdjust()
		{
			if (!_remoteControl.Camera.IsConnected)
				throw new InvalidOperationException("Not connected");

			_remoteControl.AddCommand(Valvobex.Atlas.Live.Device.CameraBase.CmdLibrary.GetCommand("AutoAdjustScale"));
		}

		/// <summary>
		/// Requests the camera to save a snapshot.
		/// </summary>
		public void SaveSnapshot()
		{
			if (!_remoteControl.Camera.IsConnected)
				throw new InvalidOperationException("Not connected");

			_remoteControl.AddCommand(Valvobex.Atlas.Live.Device.CameraBase.CmdLibrary.GetCommand("SaveSnapshot"));
		}

		public void SetCalibrationData(double R, double B, double F, double O)
		{
			if (!_remoteControl.Camera.IsConnected)
				throw new InvalidOperationException("Not connected");

			var cmd = Valvobex.Atlas.Live.Device.CameraBase.CmdLibrary.GetCommand("SetCalibrationData");
			// The names R, B, F and O must match the parameters of the library's
			// SetCalibrationData command.
			cmd.SetParameterValue("R", R);
			cmd.SetParameterValue("B", B);
			cmd.SetParameterValue("F", F);
			cmd.SetParameterValue("O", O);

			// The returned command is not inspected, so nothing about the outcome reaches the
			// caller.
			_remoteControl.ExecuteCommand(cmd, true);
		}

		public bool IsDualFOVSupported()
		{
			if (!_remoteControl.Camera.IsConnected)
				throw new InvalidOperationException("Not connected");

			var res = false;
            var cmdRes = _remoteControl.ExecuteCommand(Valvobex.Atlas.Live.Device.CameraBase.CmdLibrary.GetCommand("IsDualFOVSupported"), true);

            // A camera error gives false, so false means either not supported or the query failed.
            if (cmdRes.IsError)
                return false;

            // If the Result value cannot be read into res, control falls through to return false.
            if (cmdRes.GetReturnParameterValue("Result", ref res))
                return res;

			return false;
		}

		public void SetDualFOVMode(DualFOVMode mode)
		{
			if (!_remoteControl.Camera.IsConnected)
				throw new InvalidOperationException("Not connected");

			var cmd = Valvobex.Atlas.Live.Device.CameraBase.CmdLibrary.GetCommand("SetDualFOVMode");
			// Tele is sent as 1u and Wide as 0u; any other enum value throws before anything is
			// sent.
			if (mode == DualFOVMode.Tele)
				cmd.SetParameterValue("Mode", 1u);
			else if (mode == DualFOVMode.Wide)
				cmd.SetParameterValue("Mode", 0u);
			else
				throw new InvalidOperationException("Not a valid Dual FOV mode");

			_remoteControl.ExecuteCommand(cmd, true);
		}

		public DualFOVMode GetDualFOVMode()
		{
			if (!_remoteControl.Camera.IsConnected)
				throw new InvalidOperationException("Not connected");

			var cmdRes = _remoteControl.ExecuteCommand(Valvobex.Atlas.Live.Device.CameraBase.CmdLibrary.GetCommand("GetDualFOVMode"), true);

			// Unlike IsDualFOVSupported, a camera error here throws CommandFailedException rather
			// than returning a default.
			if (cmdRes.IsError)
				throw new CommandFailedException(cmdRes);

			var mode = (uint)0;
			// The reverse of SetDualFOVMode's mapping: 1 gives Tele, 0 gives Wide, and any other
			// value, such as 2, throws InvalidOperationException.
			if (cmdRes.GetReturnParameterValue("Mode", ref mode))
			{
				if (mode == 1)
					return  DualFOVMode.Tele;
				else if (mode == 0)
					return DualFOVMode.Wide;
				else
					throw new InvalidOperationException("Camera returned a non-valid Dual FOV mode");
			}
				
			// Reached only when the Mode value could not be read from the result.
			throw new CommandFailedException(cmdRes);
		}
    }
}
