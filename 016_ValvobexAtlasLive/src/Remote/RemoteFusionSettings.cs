/*
 * Reads and sets the camera's Fusion mode through the shared remote control, and every method
 * first checks that the camera is connected. Fusion support is asked of the camera only on the
 * first call, and the answer is cached in a field. Setting the mode queues a command and does not
 * execute it. Reading the mode executes a command and maps the returned number to FusionMode,
 * raising CommandFailedException on an error reply, a missing value or an unknown value.
 */
using System;
using System.Diagnostics;
using Valvobex.Atlas.Live.Device;

namespace Valvobex.Atlas.Live.Remote
{
	/// <summary>
	/// Contains settings for camera Fusion mode.
	/// </summary>
	public class RemoteFusionSettings
	{
		private readonly RemoteControl _remoteControl;
		
		private bool _isFusionSupported; 
		/// <summary>
		/// Stays true until the first IsFusionSupported call; later calls return the cached
		/// _isFusionSupported without asking the camera, even if the first query failed.
		/// </summary>
		private bool _initFusionSupported = true;

		internal RemoteFusionSettings(RemoteControl remoteControl)
		{
			_remoteControl = remoteControl;
		}

		/// <summary>
		/// Current camera capabilities.
		/// </summary>
		/// <exception cref="InvalidOperationException" />
		public bool IsFusionSupported()
		{
			if (!_remoteControl.Camera.IsConnected)
			{
				throw new InvalidOperationException("Not connected");
			}

            try
            {
                if (_initFusionSupported == true)
                {
				    // Cleared before the query runs, so a query that errors or throws is not
				    // retried on later calls.
				    _initFusionSupported = false;

                    var command = CameraBase.CmdLibrary.GetCommand("IsFusionSupported");
                    var result = _remoteControl.ExecuteCommand(command, true);
                    if (result.IsError)
                    {
                        return false;
                    }
                    // The camera's answer is written directly into the cached field, which is what
                    // later calls return.
                    if (result.GetReturnParameterValue("Result", ref _isFusionSupported))
                    {
                        return _isFusionSupported;
                    }
                    return false;

                }
            }
            catch (Exception exp)
            { 
  			 // Any exception from the query is traced and swallowed, and the cached value is
  			 // returned in its place.
  			 Trace.TraceInformation(exp.Message);
               return _isFusionSupported;
 
            }

			return _isFusionSupported;
		}


		/// <summary>
		/// Set fusion mode
		/// </summary>
		/// <param name="mode"> <see cref="FusionMode"/> </param> 
		/// <exception cref="InvalidOperationException" />
		public void SetFusionMode(FusionMode mode)
		{
			if (!_remoteControl.Camera.IsConnected)
			{
				throw new InvalidOperationException("Not connected");
			}

			DeviceProtocols.Common.DeviceCommand command = CameraBase.CmdLibrary.GetCommand(
				"SetFusion");
			// The FusionMode value is sent as its underlying number cast to uint.
			command.SetParameterValue("Mode", (uint) mode);
			// The command is only queued, so this method sees no reply and reports no camera
			// error.
			_remoteControl.AddCommand(command);
		}

		/// <summary>
		/// Get fusion mode.
		/// </summary>
		/// <returns> <see cref="FusionMode"/> </returns> 
		/// <exception cref="InvalidOperationException" />
		public FusionMode GetFusionMode()
		{
			if (!_remoteControl.Camera.IsConnected)
			{
				throw new InvalidOperationException("Not connected");
			}
			DeviceProtocols.Common.DeviceCommand command = CameraBase.CmdLibrary.GetCommand(
				"GetFusion");
			DeviceProtocols.Common.DeviceCommand result = _remoteControl.ExecuteCommand(command, true);
			if (result.IsError)
			{
				throw new CommandFailedException(result);
			}
			uint value = 0;
			if (result.GetReturnParameterValue("Mode", ref value))
			{
				switch (value)
				{
					// Native values 0 and 1 both map to ThermalOnly; for example, 3 gives Msx.
					case 0:
					case 1:
						return FusionMode.ThermalOnly;
					case 2:
						return FusionMode.PictureInPicture;
					case 3:
						return FusionMode.Msx;
					case 4:
						return FusionMode.VisualOnly;
				}
			}
			// Reached when the Mode parameter is missing or its value is above 4.
			throw new CommandFailedException(result);
		}
    }
}
