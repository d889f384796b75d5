using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml.Linq;
using Valvobex.Cronos.Entities.XmlUtils;
using Valvobex.Cronos.Diagnostics.Log;
using Valvobex.Cronos.Net.Devices.Recorder;

namespace Valvobex.Cronos.Net.Devices.Camera.IR
{
    public partial class MockupCamera : IIRCameraControl
    {
        #region IDevice Members

        /// <summary>
        /// Get identification of device.
        /// </summary>
        public virtual unsafe string Identifier
        {
            // Each read builds a new string from GetIdentity(), so callers should keep the result
            // rather than read the property repeatedly.
            get { return new string(GetIdentity()); }
        }


        /// <summary>
        /// Get information about current grabbed data as xml element.
        /// </summary>
        virtual public XElement XMLData
        {
            get
            {
                // Create xml.
                XElement xml = null;

                // An element is always returned. When disconnected and not grabbing it is an empty
                // device element.
                xml = new XElement(XmlNames.DeviceXName);

                if (IsConnected()== true)
                {
                    // Update XMLDAta
                    ccxCamInfo.FrameCount = (long)frameCount;
                    // Both counters are narrowed. In an unchecked context a frame count above
                    // long.MaxValue, or lost images above int.MaxValue, wrap to negative values.
                    ccxCamInfo.LostImages = (int)lostImages;

                    // Add recorded data as xml element
                    xml.Add(ccxCamInfo.XMLData);
                }

                // Add recorder settings
                if (IsGrabbing() == true && Recorder != null)
                {
                    // Recorder settings appear only while the grab thread reference is set, even
                    // though the recorder itself exists from the first Connect.
                    xml.Add(Recorder.Settings);
                }

                return xml;
            }
        }

        /// <summary>
        /// Connect device with selected settings.
        /// </summary>
        /// <param name="xml">Optional settings</param>
        virtual public void Connect(XElement xml)
        {
            IdentityXml identity;

            // A second Connect without Disconnect is rejected, so the format and recorder of an
            // open connection are never replaced.
            if (IsConnected() == true)
            { 
                throw new InvalidOperationException("Already connected");              
            }

            // Get data format from connect xml
            identity = new IdentityXml(xml);

            // A null or empty format string is rejected before any state changes, so a failed
            // Connect leaves the camera disconnected.
            if (String.IsNullOrEmpty(identity.FormatIDs))
            {
                throw new InvalidOperationException("Missing format specifier");                
            }

            // Mockup camera supported formats.
            if (identity.FormatIDs == "C82BADA1-ADDC-45bf-951E-EA5FE64FB294;" +
                                        "Visual;PPM_RGB24")
            {
                // Both formats are matched as whole strings, case-sensitive and in fixed order.
                // The visual RGB format sets visualFormat On and the IR FFF format sets it Off.
                visualFormat = Toggle.On;
            }
            else if (identity.FormatIDs  == "2BCCDA76-3A41-48ec-99D4-C3289324D535;" +
                                            "IR;FFF")
            {
                visualFormat = Toggle.Off;
            }
            else
            {
                // Unknown format.
                throw new InvalidOperationException("Unknown format specifier");
            }

			// start local recorder
			if (Recorder == null)
			{
				// The recorder is created only once, on the first Connect, and is kept across
				// Disconnect. The status handler is therefore attached once, and Cleanup is the
				// only place that detaches and disposes it.
				Recorder = new Valvobex.Cronos.Net.Devices.Recorder.FFFRecorder();
				Recorder.RecorderStatusChanged += RecorderStatusUpdated;
			}
			Recorder.SetImageSize(FrameSize());

            // The connected flag is set only after format validation and recorder creation
            // succeed.
            connected = true;

            // Nothing else shown clears this flag. Nuc therefore raises its start event at most
            // once per connection.
            calibrating = false;
            // This delay simulates the time a real camera takes to connect.
            global::Module1.Sleep(200);
        }

        /// <summary>
        /// Close camera connection.
        /// </summary>
        virtual public void Disconnect()
        {
            if (IsConnected()== false)
            {
                throw new InvalidOperationException("Not connected");              
            }
            // Grabbing must be stopped before Disconnect, so a running thread never outlives the
            // connection.
            if (IsGrabbing() == true)
            {
                throw new InvalidOperationException("Is grabbing");                
            }

            connected = false;
			System.Threading.Thread.Sleep(200);
        }


        /// <summary>
        /// Get connection state to camera.
        /// </summary>
        /// <returns>True, if camera is connected.</returns>
        virtual public bool IsConnected()
        {
			return connected;
        }

		/// <summary>
		/// Set settings af camera to maximum raw grab speed, less communention with camera topside
		/// </summary>
		/// <param name="settings">settings to be stored topside</param>
		virtual public void HighPerformance(XElement settings)
		{
			HighPerformanceXml hp;

			
			hp = new HighPerformanceXml(settings);
			if (hp.IsEnabled)
			{
			}
		}

        /// <summary>
        /// Grab a single image.
        /// </summary>
        /// <returns>Always null for the mockup camera.</returns>
        virtual public Array Grab()
        {
            return null;
        }

        /// <summary>
        /// Get supported data formats.
        /// </summary>
        virtual public XElement EnumDataFormats()
        {
            ImageFormatXml formats;

            // One 320x240 format is always listed with index 0 selected, independent of the
            // dataFormat field.
            global::Module1.Sleep(200);
            formats = new ImageFormatXml();
            formats.AddFormat(FrameWidth, FrameHeight);
            formats.SelectFormat(0);

            return formats.XMLData;
        }

        /// <summary>
        /// Select a data format by its index, restarting grabbing if running.
        /// </summary>
        /// <param name="index">Data format index.</param>
        virtual public void SelectDataFormat(int index)
        {
            // The thread is restarted only if it was running, so the new index applies from the
            // next start. The index is not checked against EnumDataFormats.
            bool grabbing = IsGrabbing();

            if (grabbing)
            {
                GrabThreadStop();
            }
            dataFormat = index;
            if (grabbing)
            {
                GrabThreadStart();
            }
        }

        /// <summary>
        /// Get selected data format index.
        /// </summary>
        virtual public int GetSelectedDataFormat()
        {
            return dataFormat;
        }
        #endregion

        #region IGrabContinous Members

        /// <summary>
        /// Start grabbing images continously with existing grabbing properties
        /// and return the result at a later time.
        /// </summary>
        /// <remarks>
        /// Raises fatal exception on communication problems.
        /// </remarks>
        virtual protected void GrabContinous_Start ()
        {
            // check if possible to perform operation
            if (IsConnected() == false)
            {
                throw new InvalidOperationException("Not connected");
            }
            if (IsGrabbing() == true)
            {
                throw new InvalidOperationException("Grabbing busy");
            }

            // Start thread.
            GrabThreadStart();

            // This short delay lets the new thread begin before the caller continues.
            global::Module1.Sleep(20);
        }

        /// <summary>
        /// Start grabbing images continously with existing grabbing properties
        /// and return the result at a later time.
        /// </summary>
        /// <remarks>
        /// Raises fatal exception on communication problems.
        /// </remarks>        
        void IGrabContinous.Start()
        {
            GrabContinous_Start();
        }

        /// <summary>
        /// Stop continous image grabbing.
        /// </summary>
        /// <remarks>
        /// Raises fatal exception on communication problems.
        /// </remarks>
        virtual protected void GrabContinous_Stop ()
        {
            if (IsGrabbing() == false)
            {
                throw new InvalidOperationException("Grabbing not started");
            }

            // Stop thread.
            GrabThreadStop();
            global::Module1.Sleep(20);
        }

        /// <summary>
        /// Stop continous image grabbing.
        /// </summary>
        /// <remarks>
        /// Raises fatal exception on communication problems.
        /// </remarks>
		void IGrabContinous.Stop()
        {
            GrabContinous_Stop(); 
        }

		/// <summary>
		/// Lap time always reads 0.
		/// </summary>
		int IGrabContinous.LapTime
		{
			get { return 0; }
		}

		/// <summary>
		/// The lostImages counter also reported in XMLData.
		/// </summary>
		int IGrabContinous.LostFrames
		{
			get { return (int)lostImages; }
		}
        /// <summary>
        /// Indicates if grabber is running.
        /// </summary>
        virtual public bool IsGrabbing()
        {
			bool res;
            // This tests only whether a thread reference is held, not whether the thread is alive.
            // A thread that ends on its own still counts as grabbing until GrabThreadStop clears
            // the reference.
            if (thread != null)
			{
				res = true;
			}
			else
			{
				res = false;
			}

			return res;
        }

        /// <summary>
        /// Raised when a grab transfer has failed as normally.
        /// </summary>
        virtual public event EventHandler<GrabContinousFailedEventArgs> Failed;

		/// <summary>
		/// Raises the failed event.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "Must be protected, but not adhere to .NET recommendations because MDA has not been updated in this matter.")]
		protected virtual void raise_Failed(object sender, GrabContinousFailedEventArgs e)
		{
			// Copying the delegate to a local keeps a concurrent unsubscribe from nulling it
			// between the check and the call. The same pattern is used in every raise_ method
			// below.
			EventHandler<GrabContinousFailedEventArgs> ev = Failed;
			if (ev != null)
			{
				ev(sender, e);
			}
		}

        /// <summary>
        /// Raised when a grab transfer has ended normally.
        /// </summary>
        virtual public event EventHandler<GrabContinousCompletedEventArgs> Completed;

		/// <summary>
		/// Raises the completed event.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "Must be protected, but not adhere to .NET recommendations because MDA has not been updated in this matter.")]
		protected virtual void raise_Completed(object sender, GrabContinousCompletedEventArgs e)
		{
			EventHandler<GrabContinousCompletedEventArgs> ev = Completed;
			if (ev != null)
			{
				ev(sender, e);
			}
		}

        #endregion

        #region IIRCameraControl Members

        /// <summary>
        /// Raised when progress in a calibrating state (NUC) has occured.
        /// </summary>
        virtual public event EventHandler<CalibratingEventArgs> Calibrating;

		/// <summary>
		/// Raises the calibrating event.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "Must be protected, but not adhere to .NET recommendations because MDA has not been updated in this matter.")]
		protected virtual void raise_Calibrating(object sender, CalibratingEventArgs e)
		{
			EventHandler<CalibratingEventArgs> ev = Calibrating;
			if (ev != null)
			{
				ev(sender, e);
			}
		}

        /// <summary>
        /// Raised when a device command is executed.
        /// </summary>
        /// <remarks>When command is call back.</remarks>
        virtual public event EventHandler<CommandExecutedEventArgs> CommandExecuted;

		/// <summary>
		/// Raises the command executed event.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "Must be protected, but not adhere to .NET recommendations because MDA has not been updated in this matter.")]
		protected virtual void raise_CommandExecuted(object sender, CommandExecutedEventArgs e)
		{
			EventHandler<CommandExecutedEventArgs> ev = CommandExecuted;
			if (ev != null)
			{
				ev(sender, e);
			}
		}

        /// <summary>
        /// Raised when camera sequence recording status has changed.
        /// </summary>
        virtual public event EventHandler<RecordingStatusEventArgs> RecordingStatus;

		/// <summary>
		/// Raises the recording status event.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "Must be protected, but not adhere to .NET recommendations because MDA has not been updated in this matter.")]
		protected virtual void raise_RecordingStatus(object sender, RecordingStatusEventArgs e)
		{
			EventHandler<RecordingStatusEventArgs> ev = RecordingStatus;
			if (ev != null)
			{
				ev(sender, e);
			}
		}

        /// <summary>
        /// Start a NUC calibration/reference (non-uniformity calibration).
        /// </summary>
        virtual public void Nuc()
        {            
            CalibratingEventArgs status;

            // Repeated calls during a calibration only sleep. The start time is the tick count in
            // milliseconds taken at the first call.
            if (calibrating == false)
            {
                calibrationStartTime = global::Module1.GetTickCount();
                calibrating = true;

                // Send start message
                status = new CalibratingEventArgs(true);
                raise_Calibrating(this, status);
            }
            System.Threading.Thread.Sleep(50);          
        }

        /// <summary>
        /// Get state of camera internal shutter.
        /// </summary>
        virtual public bool GetShutter()
        {
            return shutterState;
        }

        /// <summary>
        /// Set state of camera internal shutter.
        /// </summary>
		virtual public void SetShutter(bool enable)
        {
            shutterState = enable;
        }

        /// <summary>
        /// Get temparature range in Kelvin.
        /// </summary>
        virtual public XElement GetTemperatureRanges()
        {
            TemperatureRangeXml ranges;

            ranges = new TemperatureRangeXml();
            // The ranges are in kelvin: 0 to 100 °C, 0 to 226.85 °C and 100 to 600 °C. Their order
            // defines indices 0 to 2, which SetTemperatureRange checks against.
            ranges.AddRange(273.15, 373.15);
            ranges.AddRange(273.15, 500.0);
            ranges.AddRange(373.15, 873.15);

            ranges.SelectRange(GetTemperatureRange());
            global::Module1.Sleep(200);

            return ranges.XMLData;
        }


        /// <summary>
        /// Select a temperature range by its index.
        /// </summary>
        virtual public void SetTemperatureRange(Int32 index)
        {
            // The bound 2 matches the three ranges listed in GetTemperatureRanges, so adding a
            // range there requires raising it here.
            if ((index < 0) || (index > 2))
            {
                throw new System.ArgumentOutOfRangeException();
            }
            else
            {
                temperatureRange = index;
                global::Module1.Sleep(200);
            }
        }

        /// <summary>
        /// Get selected temperature range.
        /// </summary>
        /// <remarks>Index in the camera supported list of ranges.</remarks>
        virtual public Int32 GetTemperatureRange()
        {
            return temperatureRange;
        }

        /// <summary>
        /// Set focus position.
        /// </summary>
        virtual public void SetFocusPosition(Int32 position)
        {
            // The position is stored without clamping to GetFocusMin and GetFocusMax (0 to 100),
            // so values outside that range are kept as given.
            focusPosition = position;
            System.Threading.Thread.Sleep(100);
        }

        /// <summary>
        /// Get focus position.
        /// </summary>
        virtual public Int32 GetFocusPosition()
        {
            System.Threading.Thread.Sleep(100);
            return focusPosition;
        }

        /// <summary>
        /// Get focus range max value.
        /// </summary>
        virtual public Int32 GetFocusMax()
        {
            System.Threading.Thread.Sleep(50);
            return 100;
        }

        /// <summary>
        /// Get focus range min value.
        /// </summary>
        virtual public Int32 GetFocusMin()
        {
            System.Threading.Thread.Sleep(50);
            return 0;
        }

        /// <summary>
        /// Get graber frame rates in Hz.
        /// </summary>
        virtual public XElement GetFrameRates()
        {
            FrameRateXml FrameRates;

            System.Threading.Thread.Sleep(250);
            FrameRates = new FrameRateXml();
            // The indices are 0 = 4 Hz, 1 = 15 Hz, 2 = 30 Hz and 3 = 60 Hz.
            FrameRates.AddRange(4);
            FrameRates.AddRange(15);
            FrameRates.AddRange(30);
            FrameRates.AddRange(60);
            // default
            FrameRates.SelectRange(GetFrameRate());

            return FrameRates.XMLData;
        }

        /// <summary>
        /// Set grabber frame rate.
        /// </summary>
        /// <param name="frameRate">Selected frame rate index to use in GetFrameRates.</param>
        virtual public void SetFrameRate(Int32 frameRate)
        {

            System.Threading.Thread.Sleep(55);
            // The field stores the index reversed, as 4 - index, clamped to 1..4 (indices 3..0).
            // For example, index 1 is stored as 3 and reads back as 1. Index -2 gives 6, is
            // clamped to 4 and reads back as 0. Index 7 gives -3, is clamped to 1 and reads back
            // as 3.
            this.frameRate = 5 - frameRate - 1; 
            if (this.frameRate < 1)
            {
                this.frameRate = 1;
            }
            else if (this.frameRate >= 5)
            {
                this.frameRate = 4;
            }
        }

        /// <summary>
        /// Get selected grabber frame rate.
        /// </summary>
        /// <returns>Selected frame rate index.</returns>
        virtual public Int32 GetFrameRate()
        {
            System.Threading.Thread.Sleep(5);
            // This inverts the mapping in SetFrameRate. The initial field value 3 reads back as
            // index 1, which is 15 Hz.
            return 5 - this.frameRate - 1;
        }
        #endregion

        #region IRecorder Members

        /// <summary>
        /// Indicate recorder status.
        /// </summary>
        bool IRecorder.IsRecording
        {
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get 
            {
                // This reports false before the first Connect, when no recorder exists.
                return Recorder == null ? false : Recorder.IsRecording(); 
            }
        }

            /// <summary>
            /// Start actions to be performed by device recorder for given frame.
            /// </summary>
            /// <param name="frameNumber">Frame count number.</param>
            /// <remarks>
            /// The FrameRecorder implements support for up to 60 fps recording.
            /// </remarks>
            virtual protected void Recorder_Start (ulong frameNumber)
            {
	            // The recorder exists from the first Connect on, so this throws only before that,
	            // whatever the grab state.
	            if (Recorder == null)
                {
		            throw new InvalidOperationException("Grabbing not started");
                }

	            Recorder.Start(frameNumber);
            }


            /// <summary>
            /// Start actions to be performed by device recorder for given frame.
            /// </summary>
            /// <param name="frameNumber">Frame count number.</param>
            /// <remarks>
            /// The FrameRecorder implements support for up to 60 fps recording.
            /// </remarks>
            void IRecorder.Start  (ulong frameNumber) 
            {
        	    Recorder_Start(frameNumber);
            }

    

            /// <summary>
            /// End actions to be performed by device recorder for given frame.
            /// </summary>
            /// <param name="frameNumber">Frame count number.</param>
            /// <remarks>
            /// The FrameRecorder implements support for up to 60 fps recording.
            /// </remarks>
            virtual protected void Recorder_Stop (ulong frameNumber)
            {
	            if (Recorder == null)
                {
		            throw new InvalidOperationException("Grabbing not started");
                }
	            Recorder.Stop(frameNumber);
            }


            /// <summary>
            /// End actions to be performed by device recorder for given frame.
            /// </summary>
            /// <param name="frameNumber">Frame count number.</param>
            /// <remarks>
            /// The FrameRecorder implements support for up to 60 fps recording.
            /// </remarks>
            void IRecorder.Stop(ulong frameNumber)
            {
        	    Recorder_Stop(frameNumber);
            }

            /// <summary>
            /// Set recorder settings.
            /// </summary>
            /// <param name="settings">Settings to use when recording.</param>
            virtual protected void Recorder_Setup (XElement settings) 
            {
	            if (Recorder == null)
                {
                    // Unlike Start, Stop and Pause, a missing recorder here is only logged and the
                    // settings are dropped without an exception.
                    Logger.TraceError("Recorder settings can only be set if grabbing is started");
                    return; 
                }

	            Recorder.Setup(settings);
            
            }

            /// <summary>
            /// Set recorder settings.
            /// </summary>
            /// <param name="settings">Settings to use when recording.</param>
            void IRecorder.Setup (XElement settings) 
            {
        	    Recorder_Setup(settings);
            }

            /// <summary>
            /// Pause recorder for given frame.
            /// </summary>
            /// <param name="frameNumber">Frame count number.</param>
            virtual protected void Recorder_Pause (ulong frameNumber)
            {
	            if (Recorder == null)
                {
		            throw new InvalidOperationException("Grabbing not started");
                }

	            Recorder.Pause(frameNumber);
            }


            /// <summary>
            /// Paue recorder for given frame.
            /// </summary>
            /// <param name="frameNumber">Frame count number.</param>
            void IRecorder.Pause(ulong frameNumber)
            {
        	    Recorder_Pause(frameNumber);
            }
        #endregion

        /// <summary>
        /// Set sensor file path.
        /// </summary>
        public void Path(string path)
        {
            // The path is stored as given, without checking that the file exists.
            this.path = path;
        }

        #region IDX8000 Members

        /// <summary>
        /// Get image size to grab.
        /// </summary>
        public unsafe bool GetSize(ref Int32 width, ref Int32 height)
        {
            bool RetVal = false;

            // Without a grabber the result is false and width and height keep the caller's values.
            if (grabber != null)
            {
                width = global::Module1.GetWidth(grabber);
                height = global::Module1.GetHeight(grabber);
                RetVal = true;
            }

            return RetVal;
        }

        /// <summary>
        /// Get an image result to supplied resolution.
        /// </summary>
        /// <param name="graphics">Graphics</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        public unsafe bool GetImage(System.Drawing.Graphics graphics, Int32 width, Int32 height)
        {
            // return value
            bool RetVal = false;
            ImageHeader* framedata;

            if (grabber == null)
            {
                return RetVal;
            }

            framedata = global::Module1.GetFrameData(grabber);
            // do not update image if none should be updated
            if (framedata->Count == 0)
            {
                return false;
            }

            // check if backbuffer need resize
            if ((global::Module1.IsReady(backBuffer) == false) ||
                (width != global::Module1.GetWidth(backBuffer)) ||
                (height != global::Module1.GetHeight(backBuffer)))
            {
                // A change in requested width or height rebuilds the back buffer as 32 bits per
                // pixel at that size before grabbing into it.
                global::Module1.Destroy(backBuffer);
                global::Module1.Create(backBuffer, width, height, 32, 0);
            }


            // grab image to backbuffer directly
            global::Module1.Grab(grabber, (int*)global::Module1.GetBits(backBuffer));

            // paint backbuffer onto client surface
            IntPtr hdc = graphics.GetHdc();
            global::Module1.DrawToHdc(backBuffer, (DeviceContext*)hdc.ToPointer(), 0, 0, global::Module1.GetWidth(backBuffer), global::Module1.GetHeight(backBuffer), 0, 0, 0x00CC0020);
            // The Graphics object cannot draw between GetHdc and ReleaseHdc, so the handle is
            // released directly after the copy.
            graphics.ReleaseHdc();
            RetVal = true;


            // done
            return RetVal;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Clean up
        /// </summary>
        /// <param name="disposing">Indicates whether to dispose managed resources.</param>
        [SuppressMessage("Microsoft.Design","CA1063:ImplementIDisposableCorrectly", Justification = "The finalizer cannot clean up resources, only close the communication port")]
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed", Justification = "Calls can be optimized as we have no managed resources, but it's safer to follow standard practice.")]
        virtual protected void Dispose(bool disposing)
        {                     
            // Only the disposing path stops the thread and releases the recorder. Finalization
            // uses a separate routine.
            if (disposing)
            {
                DisposeResources();
            }
            else
            {
                FinalizeResources();
            }
        }

        /// <summary>
        /// Clean up managed and unmanaged resources.
        /// </summary>
        private void DisposeResources()
        {
            Cleanup(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clean up.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
