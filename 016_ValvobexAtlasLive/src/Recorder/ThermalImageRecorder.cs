/*
 * Records thermal image sequences with the ".csq" extension and keeps local copies of the camera's
 * pre-recording, skip-frame and memory-buffer settings. These values are filled in two ways:
 * RecorderSettingsUpdated copies whichever parameters the camera's reply contains, and the public
 * setter methods send a command and update the property only when the reply has no error. After
 * each change, RefreshProperties runs whether or not the command succeeded. Stopping a recording
 * also saves the camera's current thermal image to FullPath.
 */
using System;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Live.Device;
using Valvobex.Atlas.Live.DeviceProtocols.Common;

namespace Valvobex.Atlas.Live.Recorder
{
	public class ThermalImageRecorder : Recorder
	{
		internal ThermalImageRecorder(CameraBase camera)
			: base(camera)
		{
			Extension = ".csq";
		}

		internal override void RecorderSettingsUpdated(DeviceCommand settings)
		{
			base.RecorderSettingsUpdated(settings);

			bool preRecEnabled = false;
			if (settings.GetReturnParameterValue("IsPreRecordingEnabled", ref preRecEnabled))
			{
				IsPreRecordingEnabled = preRecEnabled;
			}

			// One int is reused for all three lookups. Each property is assigned only when its own
			// lookup returns true.
			int value = 0;
			if (settings.GetReturnParameterValue("NumberOfFramesToPreRecord", ref value))
			{
				NumberOfFramesToPreRecord = value;
			}

			if (settings.GetReturnParameterValue("NumberOfFramesInMemoryBuffer", ref value))
			{
				NumberOfFramesInMemory = value;
			}

			if (settings.GetReturnParameterValue("SkipFrames", ref value))
			{
				SkipFrames = value;
			}
		}

		public override void Stop()
		{
			base.Stop();
			// The image snapshot is written only after the base recorder has stopped.
			ApplySettings();
		}

		void ApplySettings()
		{
			var cam = Camera as Camera;
			// Returns without writing anything if the camera is not a Camera or its image is not a
			// ThermalImage.
			if (cam == null) return;
			var img = cam.GetImage() as ThermalImage;
			if (img == null) return;
			// The image lock is released in finally, so it is freed even when copying or saving
			// throws. Such exceptions are swallowed.
			cam.GetImage().EnterLock();
			try
			{
				ThermalImageFile thermal = new ThermalImageFile(FullPath);
				thermal.Copy(img);
				thermal.Save();
				thermal.Dispose();
			}
			catch (Exception)
			{
				return;
			}
			finally
			{
				cam.GetImage().ExitLock();
			}
		}

		public void EnablePreRecording(int numberOfFrames)
		{
			var cmd = CameraBase.CmdLibrary.GetCommand("PreRecording");
			cmd.SetParameterValue("Enable", true);
			cmd.SetParameterValue("Frames", numberOfFrames);

			// Local state changes only on success, but properties are refreshed either way.
			var status = ExecuteCommand(cmd);
			if (!status.IsError)
			{
				IsPreRecordingEnabled = true;
				NumberOfFramesToPreRecord = numberOfFrames;
			}

			RefreshProperties();
		}

		/// <summary>
		/// Setup the number of images in memory for the recorder.
		/// </summary>
		/// <param name="frames"></param>
		public void SetupNumberOfFramesInMemory(int frames)
		{
			// Assigned before the command is sent, so the local value keeps the requested count
			// whatever the command returns.
			NumberOfFramesInMemory = frames;
			var cmd = CameraBase.CmdLibrary.GetCommand("SetupMemoryBuffer");
			cmd.SetParameterValue("Frames", frames);

			var status = ExecuteCommand(cmd);
			if (!status.IsError)
			{
				NumberOfFramesInMemory = frames;
			}

			RefreshProperties();
		}

		public void DisablePreRecording()
		{
			var cmd = CameraBase.CmdLibrary.GetCommand("PreRecording");
			cmd.SetParameterValue("Enable", false);

			var status = ExecuteCommand(cmd);
			if (!status.IsError)
			{
				IsPreRecordingEnabled = false;
			}

			RefreshProperties();
		}

		public void SetSkipFrames(int imagesToSkip)
		{
			var cmd = CameraBase.CmdLibrary.GetCommand("SkipFrames");
			cmd.SetParameterValue("Frames", imagesToSkip);

			var status = ExecuteCommand(cmd);
			if (!status.IsError)
			{
				SkipFrames = imagesToSkip;
			}

			RefreshProperties();
		}

		public bool IsPreRecordingEnabled { get; protected set; }

		public int SkipFrames { get; protected set; }

		public int NumberOfFramesToPreRecord { get; protected set; }

		public int NumberOfFramesInMemory { get; protected set; }

		internal GPSInfo Gps
		{
			get { return _gpsInfo; }
			set { _gpsInfo = value; }
		}

		internal CompassInfo Compass
		{
			get { return _compassInfo; }
			set { _compassInfo = value; }
		}

		private GPSInfo _gpsInfo;
		private CompassInfo _compassInfo;
	}
}
