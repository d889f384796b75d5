using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Valvobex.Atlas.Live.Device;
using Valvobex.Atlas.Live.DeviceProtocols.Common;
using Valvobex.Atlas.Live.Interfaces;
using Valvobex.Atlas.Live.IO;
using Valvobex.Atlas.Live.Log;
using Valvobex.Atlas.Live.Remote.Script;

namespace Valvobex.Atlas.Live.Remote
{
	/// <summary>
	/// An administrative interface to a camera. Do not connect to a camera
	/// that is in use by another application.
	/// </summary>
	public class RemoteControl
	{
		/// <summary>
		/// Used by the scripting engine.
		/// </summary>
		private RunScript scriptEngine;
		/// <summary>
		/// Commands queued by the SetValue overloads wait here until DispatchCommands sends them.
		/// Access is guarded by locking this queue itself.
		/// </summary>
		private readonly Queue<DeviceCommand> _commands = new Queue<DeviceCommand>();
		/// <summary>
		/// Serializes calls into the camera adapter, so only one command is in flight at a time.
		/// </summary>
		private readonly object _sync = new object();

		/// <summary>Do not use!</summary>
		/// <param name="camera">A camera connected using <see cref="RemoteCameraDiscovery"/></param>
		internal RemoteControl(CameraBase camera)
		{
			// Camera is assigned before the helper objects are built, so each one receives a
			// RemoteControl whose Camera is already set.
			Camera = camera;
			CameraSettings = new RemoteCameraSettings(this);
			Focus = new RemoteCameraFocus(this);
			CameraAction = new RemoteCameraControl(this);
			GeographicLocation = new RemoteCameraGeoLocation(this);
			Fusion = new RemoteFusionSettings(this);
		}

		/// <summary>
		/// Gets the camera that this remote control is connected to.
		/// </summary>
		internal CameraBase Camera { get; private set; }


		internal ICameraAdapter CameraAdapter
		{
			// Read through Camera on every access rather than stored, so it always returns the
			// adapter Camera currently holds.
			get => Camera.CameraAdapter;
		}

		/// <summary>
		/// Clear all queued commands.
		/// </summary>
		internal void Clear()
		{
		    Monitor.Enter(_commands);
			_commands.Clear();
            Monitor.Exit(_commands);
		}

		/// <summary>
		/// Probes for digital I/O support only while DigitalIo is null, so a later call after a
		/// successful probe sends nothing. The probe passes sendEvent false, so it raises no
		/// CommandExecuted and writes no log entry.
		/// </summary>
		internal void Initialize()
		{
			if ( (DigitalIo == null))
			{
				var cmd = CameraBase.CmdLibrary.GetCommand("IsDigitalIoSupported");
				var digc = ExecuteCommand(cmd, false);
				// DigitalIo is created only when the camera answers without error. Otherwise it
				// stays null, which callers of DigitalIo must expect.
				if (digc != null && (!digc.IsError))
				{
					DigitalIo = new DigitalIo(this);
				}
			}
		}


		/// <summary>
		/// Gets or sets a value that determines what camera actions, such as autofocus and power off, that are available.
		/// The exact set of actions that are available depends on the version of the remote protocol in the camera.
		/// </summary>
		public RemoteCameraControl CameraAction { get; private set; }

		/// <summary>
		/// Gets or sets a value that determines the camera auto focus behavior.
		/// Auto focus mode, limits and one-shot auto focus ROI are some of the available settings.
		/// </summary>
		public RemoteCameraFocus Focus { get; private set; }

		/// <summary>
		/// Gets or sets a value that determines the camera's position in a geographic coordinate system.
		/// </summary>
		public RemoteCameraGeoLocation GeographicLocation { get; private set; }


		/// <summary>
		/// Gets or sets a value that determines the camera attribute settings.
		/// </summary>
		public RemoteCameraSettings CameraSettings { get; private set; }

		/// <summary>
		/// Gets or sets a value that determines the fusion settings.
		/// </summary>
		public RemoteFusionSettings Fusion { get; private set; }

		/// <summary>
		/// Convenient method to enqueue a command.
		/// </summary>
		/// <param name="command">The command to queue on the camera.</param>
		internal void AddCommand(DeviceCommand command)
		{
            Monitor.Enter(_commands);
            _commands.Enqueue(command);
            Monitor.Exit(_commands);
			// The connection thread is woken only after the lock is released, so it can take the
			// queue lock and find the new command.
			Camera.WakeUpConnectionThread();
		}

		/// <summary>
		/// Gets a boolean from the camera.
		/// </summary>
		/// <param name="path">Which item to get. For example monochrome/enable.</param>
		public void GetValue(string path, out bool value)
		{
			value = false;

			// The connection is checked before a command is built, so a disconnected camera gets
			// InvalidOperationException and sends nothing.
			if (!Camera.IsConnected)
			{
				throw new InvalidOperationException("Not connected");
			}

			var cmd = CameraBase.CmdLibrary.GetCommand("GetBooleanValue");
			cmd.SetParameterValue("Cmd", path);

			// status is the command with response data from the camera.
			// Will return null if timeout occurrs. Error is handeled in the returned DeviceCommand.
			var status = ExecuteCommand(cmd);
			// ExecuteCommand hands back a DeviceCommand even when the adapter throws. Failures
			// therefore surface here as IsError and become CommandFailedException.
			if (status.IsError)
			{
				throw new CommandFailedException(status);
			}

			// If the reply has no Value parameter, the out value keeps the default set at the
			// start of the method.
			status.GetReturnParameterValue("Value", ref value);
		}

		/// <remarks>Return value true if camera returns a matching value.</remarks>
		public bool GetBoolValue(string path)
		{
			bool trueOrFalse = false;

			if (!Camera.IsConnected)
			{
				throw new InvalidOperationException("Not connected");
			}

			var cmd = CameraBase.CmdLibrary.GetCommand("GetBooleanValue");
			cmd.SetParameterValue("Cmd", path);

			// status is the command with response data from the camera.
			// Will return null if timeout occurrs. Error is handeled in the returned DeviceCommand.
			var status = ExecuteCommand(cmd);
			if (status.IsError)
			{
				throw new CommandFailedException(status);
			}

			status.GetReturnParameterValue("Value", ref trueOrFalse);
			return trueOrFalse;
		}

		public double GetDoubleValue(string path)
		{
			double value = 0;

			if (!Camera.IsConnected)
			{
				throw new InvalidOperationException("Not connected");
			}

			var cmd = CameraBase.CmdLibrary.GetCommand("GetDoubleValue");
			cmd.SetParameterValue("Cmd", path);

			// status is the command with response data from the camera.
			// Will return null if timeout occurrs. Error is handeled in the returned DeviceCommand.
			var status = ExecuteCommand(cmd, false);
			if (status.IsError)
			{
				throw new CommandFailedException(status);
			}

			status.GetReturnParameterValue("Value", ref value);
			return value;
		}

		public int GetIntValue(string path)
		{
			int value = 0;

			if (!Camera.IsConnected)
			{
				throw new InvalidOperationException("Not connected");
			}

			var cmd = CameraBase.CmdLibrary.GetCommand("GetIntValue");
			cmd.SetParameterValue("Cmd", path);

			// status is the command with response data from the camera.
			// Will return null if timeout occurrs. Error is handeled in the returned DeviceCommand.
			var status = ExecuteCommand(cmd);
			if (status.IsError)
			{
				throw new CommandFailedException(status);
			}

			status.GetReturnParameterValue("Value", ref value);
			return value;
		}

		public string GetStringValue(string path, bool ascii = true)
		{
			string value = string.Empty;

			if (!Camera.IsConnected)
			{
				throw new InvalidOperationException("Not connected");
			}

			var cmd = CameraBase.CmdLibrary.GetCommand(ascii ? "GetStringValue" : "GetUnicodeValue");
			cmd.SetParameterValue("Cmd", path);

			// status is the command with response data from the camera.
			// Will return null if timeout occurrs. Error is handeled in the returned DeviceCommand.
			var status = ExecuteCommand(cmd);
			if (status.IsError)
			{
				throw new CommandFailedException(status);
			}

			status.GetReturnParameterValue("Value", ref value);
			return value;
		}


		/// <summary>
		/// Gets a double from the camera.
		/// </summary>
		/// <param name="path">Which item to get. For example monochrome/enable.</param>
		public void GetValue(string path, out double value)
		{
			value = 0;

			if (!Camera.IsConnected)
			{
				throw new InvalidOperationException("Not connected");
			}

			var cmd = CameraBase.CmdLibrary.GetCommand("GetDoubleValue");
			cmd.SetParameterValue("Cmd", path);

			// status is the command with response data from the camera.
			// Will return null if timeout occurrs. Error is handeled in the returned DeviceCommand.
			var status = ExecuteCommand(cmd);
			if (status.IsError)
			{
				throw new CommandFailedException(status);
			}

			status.GetReturnParameterValue("Value", ref value);
		}

		/// <summary>
		/// Gets an int from the camera.
		/// </summary>
		/// <param name="path">Which item to get. For example palette/enable.</param>
		public void GetValue(string path, out int value)
		{
			value = 0;

			if (!Camera.IsConnected)
			{
				throw new InvalidOperationException("Not connected");
			}

			var cmd = CameraBase.CmdLibrary.GetCommand("GetIntValue");
			cmd.SetParameterValue("Cmd", path);

			// status is the command with response data from the camera.
			// Will return null if timeout occurrs. Error is handeled in the returned DeviceCommand.
			var status = ExecuteCommand(cmd);
			if (status.IsError)
			{
				throw new CommandFailedException(status);
			}

			status.GetReturnParameterValue("Value", ref value);
		}

		/// <summary>
		/// Gets a string from the camera.
		/// </summary>
		/// <param name="path">Which item to get. For example Application/Version.</param>
		public void GetValue(string path, out string value, bool ascii = true)
		{
			value = string.Empty;

			if (!Camera.IsConnected)
			{
				throw new InvalidOperationException("Not connected");
			}

			var cmd = CameraBase.CmdLibrary.GetCommand(ascii ? "GetStringValue" : "GetUnicodeValue");
			cmd.SetParameterValue("Cmd", path);

			// status is the command with response data from the camera.
			// Will return null if timeout occurrs. Error is handeled in the returned DeviceCommand.
			var status = ExecuteCommand(cmd);
			if (status.IsError)
			{
				throw new CommandFailedException(status);
			}

			status.GetReturnParameterValue("Value", ref value);
		}

		/// <summary>
		/// Sets a double in the camera. Returns immediately, check <see cref="CameraBase.LastAdapterError"/>
		/// for errors.
		/// </summary>
		/// <param name="path">Which item to set. For example float1/name or radiometry/enable.</param>
		/// <param name="value">Which value to set the item to.</param>
		public void SetValue(string path, double value)
		{
			if (!Camera.IsConnected)
			{
				throw new InvalidOperationException("Not connected");
			}

			var cmd = CameraBase.CmdLibrary.GetCommand("SetDoubleValue");
			cmd.SetParameterValue("Cmd", path);
			cmd.SetParameterValue("Value", value);

			// We do not care if something goes wrong, we are asynch and will take the hit asynchronous
			AddCommand(cmd);
		}

		/// <summary>
		/// Sets an int in the camera. Returns immediately, check <see cref="CameraBase.LastAdapterError"/>
		/// for errors.
		/// </summary>
		/// <param name="path">Which item to set. For example System/register.</param>
		/// <param name="value">Which value to set the item to.</param>
		public void SetValue(string path, int value)
		{
			if (!Camera.IsConnected)
			{
				throw new InvalidOperationException("Not connected");
			}

			var cmd = CameraBase.CmdLibrary.GetCommand("SetIntValue");
			cmd.SetParameterValue("Cmd", path);
			cmd.SetParameterValue("Value", value);
			AddCommand(cmd);
		}

		/// <summary>
		/// Sets a Boolean in the camera. Returns immediately, check <see cref="CameraBase.LastAdapterError"/>
		/// for errors.
		/// </summary>
		/// <param name="path">Which item to set. For example measure/enable.</param>
		/// <param name="value">Which value to set the item to.</param>
		public void SetValue(string path, bool value)
		{
			if (!Camera.IsConnected)
			{
				throw new InvalidOperationException("Not connected");
			}

			var cmd = CameraBase.CmdLibrary.GetCommand("SetBooleanValue");
			cmd.SetParameterValue("Cmd", path);
			cmd.SetParameterValue("Value", value);
			AddCommand(cmd);
		}

		/// <summary>
		/// Sets a string in the camera. Returns immediately, check <see cref="CameraBase.LastAdapterError"/>
		/// for errors.
		/// </summary>
		/// <param name="path">Which item to set.</param>
		/// <param name="value">Which value to set the item to.</param>
		/// <param name="ascii">True to use ASCII encoding, false to use Unicode encoding.</param>
		public void SetValue(string path, string value, bool ascii = true)
		{
			if (!Camera.IsConnected)
			{
				throw new InvalidOperationException("Not connected");
			}

			var cmd = CameraBase.CmdLibrary.GetCommand(ascii ? "SetAsciiValue" : "SetUnicodeValue");
			cmd.SetParameterValue("Cmd", path);
			cmd.SetParameterValue("Value", value);
			AddCommand(cmd);
		}

		/// <summary>
		/// Send any queued commands to the camera.
		/// </summary>
		internal void DispatchCommands()
		{
            try
            {
                // The queue lock is held while the whole queue is drained, so AddCommand on
                // another thread blocks until dispatch finishes. Locks are taken in the order
                // _commands then _sync. Taking them in the opposite order on another path could
                // deadlock.
                Monitor.Enter(_commands);
                while (_commands.Count > 0)
                {
                    DeviceCommand deviceCommand = _commands.Dequeue();
                    // Null entries are dropped without being sent.
                    if (deviceCommand != null)
                    {
                        try
                        {
                            ExecuteCommand(deviceCommand);
                        }
                        catch (Exception ex)
                        {
                            // A failing command is logged and the loop continues, so one bad
                            // command does not stop the rest of the queue.
                            Trace.TraceError(ex.Message);
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(_commands);
            }
		}

		/// <summary>
		/// Execute a remote protocol command. This method is called by many of the remote controls.
		/// <para>If the command has an CommandId, there is a good chance that it is a custom command which will not be parsed.</para>Custom commands can be executed by using the command id.
		/// <para>You can get information on the command using <see cref="DeviceCommand"/>.</para>
		/// </summary>
		/// <param name="cmd">XmlData containing the command.</param>
		/// <param name="sendEvent">Set true to also send a <see cref="E:RemoteControl.CommandExecuted"/>.</param>
		/// <exception cref="InvalidOperationException"></exception>
		/// <returns>The command that was executed or null</returns>
		internal DeviceCommand ExecuteCommand(DeviceCommand cmd, bool sendEvent = true)
		{
			if (cmd == null)
			{
				throw new InvalidOperationException("command is null");
			}
			
            Monitor.Enter(_sync);
            try
            {
                var data = Camera.CameraAdapter.ExecuteCommand(cmd.XmlData);
                // The event is raised only when the adapter returned data. It runs while _sync is
                // held, so commands from other threads wait until the handlers return.
                if (sendEvent && (data != null))
                {
                    OnCommandExecuted(data);
                }

                // A null reply still yields a DeviceCommand, so callers never receive null from
                // this method.
                return new DeviceCommand(data);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
                // Exceptions are traced and turned into a DeviceCommand built from null data,
                // marked as failed, rather than rethrown.
                var failed = new DeviceCommand(null);
                failed.SetError(ex.Message, -1);
                return failed;
            }
            finally
            {
                Monitor.Exit(_sync);
            }
		}

		/// <summary>
		/// Occurs when a command has been executed.
		/// Note that this is invoked from the receive thread, a change in a Windows Forms user interface should be dispatched using the control's Dispatch and Invoke methods.
		/// </summary>
		/// <remarks>You should use the Dispatcher for to update user interfaces, this is a
		/// system wide synchronous call and the user interface thread might not be available.
		/// You want the shortest possible work here to not clog the industrial network.</remarks>
		public event EventHandler<CommandExecutedEventArgs> CommandExecuted;

        /// <summary>
        /// Invokes the command executed event.
        /// </summary>
        /// <param name="xml">The XML.</param>
        private void OnCommandExecuted(XElement xml)
        {
            CommandExecutedEventArgs e = new CommandExecutedEventArgs(xml);
            // Every executed command is logged before subscribers run, with the error code and
            // message when the camera reported an error.
            if (e.Command.IsError)
            {
                LogWriter.Instance.WriteToLog($"ERROR Remote ({e.Command.ErrorCode}): {e.Command.ErrorMessage} - {e.Command.Name}");
            }
            else
            {
                LogWriter.Instance.WriteToLog($"Remote: {e.Command.Name}");
            }

            // The null-conditional call reads the delegate once, so a handler removed at the same
            // moment does not cause a call on null.
            CommandExecuted?.Invoke(this, e);
        }

		/// <summary>
		/// Gets the camera's scripting engine.
		/// </summary>
		/// <value>
		/// The script.
		/// </value>
		public RunScript Script
		{
			get
			{
				// Created on first access, then the same instance is returned on every later
				// access.
				if (scriptEngine == null)
				{
					scriptEngine = new RunScript(this);
				}

				return scriptEngine;
			}
		}

		/// <summary>
		/// Gets an object used to set the camera's digital input and output configuration.
		/// </summary>
		/// <remarks>
		/// The object is only available if the camera supports digital input and output; otherwise it is null.
		/// </remarks>
		public DigitalIo DigitalIo { get; private set; }
	}
}
