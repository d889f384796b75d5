/*
 * Controls recording on the camera and mirrors its recorder settings locally. Start, Pause,
 * Continue, Stop and the time-span methods each send one command through the camera's
 * RemoteControl, throw CommandFailedException on an error result, and then re-read the settings.
 * Start also begins a timer that re-reads the settings every 100 ms until Stop disposes it.
 * RefreshProperties takes its lock with TryEnter, so timer ticks and explicit calls never refresh
 * at the same time; a call that finds a refresh running returns at once.
 */
using System;
using System.IO;
using System.Threading;
using Valvobex.Atlas.Live.Device;
using Valvobex.Atlas.Live.DeviceProtocols.Common;
using Valvobex.Atlas.Live.Remote;
using Valvobex.Atlas.Live.Interfaces;

namespace Valvobex.Atlas.Live.Recorder
{
	/// <summary>
	/// Provides raw output recording to camera storage.
	/// </summary>
	public abstract class Recorder
	{
		/// <summary>
		/// Created by Start and disposed by Stop; null while no polling is running.
		/// </summary>
		private Timer _timer;
		private RecorderState _recorderState;

		/// <summary>
		/// Occurs when recording is not functioning properly.
		/// </summary>
		public event EventHandler<RecorderStatusChangedEventArgs> RecorderStatusChanged;

		internal Recorder(CameraBase camera)
		{
			// Default of 30 seconds, kept until the camera reports its own TimeSpan.
			TimeSpan = new TimeSpan(0, 0, 30);
			Camera = camera;
		}

		internal CameraBase Camera { get; private set; }
		internal ICameraAdapter CameraAdapter => Camera.CameraAdapter;

		public RecorderState Status
		{
			get { return _recorderState; }
			protected set
			{
				// Repeated values are dropped here, so RecorderStatusChanged fires only on an
				// actual change and not on every 100 ms poll.
				if (_recorderState == value) return;
				_recorderState = value;
				OnRecorderStateChanged();
			}
		}

		private void OnRecorderStateChanged()
		{
			RecorderStatusChanged?.Invoke(this, new RecorderStatusChangedEventArgs(Status));
		}

		private readonly object _sync = new object();

		private void TimerCallbackRefreshSettings(object state)
		{
			try
			{
				// Exceptions are dropped so a failed poll does not escape onto the timer thread;
				// the next tick tries again.
				RefreshProperties();
			}
			catch (Exception)
			{
				// ignored
			}
		}

		public virtual void Start(string path)
		{
			var command = CameraBase.CmdLibrary.GetCommand("StartRecording");
			// A path with no extension gets Extension appended before it is split, so for
			// "clips/run1" the camera receives FileName "run1" followed by Extension.
			if (string.IsNullOrEmpty(Path.GetExtension(path)))
			{
				path = path + Extension;
			}
			Directory = Path.GetDirectoryName(path);
			FileName = Path.GetFileName(path);
			FullPath = path;
			command.SetParameterValue("DirectoryName", Directory);
			command.SetParameterValue("FileName", FileName);
			command.SetParameterValue("FullPath", FullPath);

			// On failure the exception is thrown before the timer exists, so no polling starts.
			var result = ExecuteCommand(command);
			if (result.IsError)
			{
				throw new CommandFailedException(result);
			}

			RefreshProperties();

			TimerCallback tc = TimerCallbackRefreshSettings;
			// The timer is created without a schedule; the Change call below starts it after 100
			// ms and repeats it every 100 ms.
			_timer = new Timer(tc);
			// ms delay before, <update frequency in ms>
			_timer.Change(100, 100);
		}

		/// <summary>
		/// The full path, including the filename and extension. This is the fully qualified path on the camera.
		/// </summary>
		public string FullPath { get; private set; }

		/// <summary>
		/// The directory portion of FullPath. This is the fully qualified directory on the camera.
		/// </summary>
		public string Directory { get; private set; }

		/// <summary>
		/// The filename portion and extension of the full path.
		/// </summary>
		public string FileName { get; private set; }

		/// <summary>
		/// Pauses recording.
		/// </summary>
		public virtual void Pause()
		{
			var result = ExecuteCommand(CameraBase.CmdLibrary.GetCommand("PauseRecording"));
			if (result.IsError)
			{
				throw new CommandFailedException(result);
			}

			RefreshProperties();
		}

		/// <summary>
		/// Continues recording.
		/// </summary>
		public virtual void Continue()
		{
			var result = ExecuteCommand(CameraBase.CmdLibrary.GetCommand("ContinueRecording"));
			if (result.IsError)
			{
				throw new CommandFailedException(result);
			}

			RefreshProperties();
		}

		/// <summary>
		/// Stops recording.
		/// </summary>
		public virtual void Stop()
		{
			var result = ExecuteCommand(CameraBase.CmdLibrary.GetCommand("StopRecording"));
			// The timer is disposed before the result is checked, so polling stops even when
			// StopRecording fails.
			if (_timer != null)
			{
				_timer.Dispose();
				_timer = null;
			}
			RefreshProperties();
			if (result.IsError)
			{
				throw new CommandFailedException(result);
			}
		}

		/// <summary>
		/// Receives recording settings from the camera.
		/// </summary>
		internal void RefreshProperties()
		{
			// TryEnter does not wait: if another refresh holds the lock, this call is skipped
			// rather than queued.
			if (!Monitor.TryEnter(_sync)) return;
			try
			{
				// A return inside the try still runs the finally block, so the lock is released on
				// every path.
				if (Camera.ConnectionStatus != ConnectionStatus.Connected) return;
				var result = ExecuteCommand(CameraBase.CmdLibrary.GetCommand("RecorderSettings"));
				if (result == null) return;

				if (result.IsError)
				{
					// Caught by the catch below, so an error result leaves the previous property
					// values in place and reaches no caller.
					throw new CommandFailedException(result);
				}

				RecorderSettingsUpdated(result);
			}
			catch (Exception)
			{
			}
			finally
			{
				Monitor.Exit(_sync);
			}
		}

		/// <summary>
		/// refresh should make everything internally updated and ready to use registers
		/// </summary>
		internal virtual void Refresh()
		{
			RefreshProperties();
		}

		/// <summary>
		/// Refreshes RecordingSettings
		/// </summary>
		/// <param name="settings">Command</param>
		internal virtual void RecorderSettingsUpdated(DeviceCommand settings)
		{
			bool boolValue = false;
			// Each value is applied only when the reply contains it; a missing parameter leaves
			// its property unchanged.
			if (settings.GetReturnParameterValue("IsTimeSpanEnabled", ref boolValue))
				IsTimeSpanEnabled = boolValue;

			int intValue = 0;
			if (settings.GetReturnParameterValue("TimeSpan", ref intValue))
				TimeSpan = TimeSpan.FromMilliseconds(intValue);

			if (settings.GetReturnParameterValue("Status", ref intValue))
				Status = (RecorderState)intValue;

			if (settings.GetReturnParameterValue("FrameCount", ref intValue))
				FrameCount = intValue;

			if (settings.GetReturnParameterValue("LostImages", ref intValue))
				LostImages = intValue;
		}

		internal DeviceCommand ExecuteCommand(DeviceCommand command)
		{
			return Camera.RemoteControl.ExecuteCommand(command, false);
		}

		public void EnableTimeSpan(TimeSpan timeSpan)
		{
			var command = CameraBase.CmdLibrary.GetCommand("TimeSpan");
			command.SetParameterValue("Enable", true);
			// Sent in whole seconds and truncated by the cast, so 90.7 seconds is sent as 90.
			command.SetParameterValue("Span", (int)timeSpan.TotalSeconds);

			var result = ExecuteCommand(command);
			if (result.IsError)
			{
				throw new CommandFailedException(result);
			}

			IsTimeSpanEnabled = true;
			// Set locally before the refresh, which then overwrites them with whatever the camera
			// reports.
			TimeSpan = timeSpan;
			RefreshProperties();
		}

		public void DisableTimeSpan()
		{
			var command = CameraBase.CmdLibrary.GetCommand("TimeSpan");
			command.SetParameterValue("Enable", false);

			var result = ExecuteCommand(command);
			if (result.IsError)
			{
				throw new CommandFailedException(result);
			}

			IsTimeSpanEnabled = false;
			RefreshProperties();
		}

		public bool IsTimeSpanEnabled { get; protected set; }
		public TimeSpan TimeSpan { get; protected set; }
		public int FrameCount { get; protected set; }
		public int LostImages { get; protected set; }
		public string Extension { get; protected set; }
	}     
}
