/*
 * Connects an IR camera through a native stream-layer handle and a TCP commander, lists its image
 * formats, and forwards the device, focus and frame-rate interface calls to Grab_ and Control_
 * helpers. Each frame the stream layer delivers becomes a recorder entry and a Completed event.
 * Connect and EnumDataFormats run under mLock, and formats can only be listed after Connect has
 * succeeded. A failed connect tears down whatever was opened through disconnect, which checks each
 * part before closing it.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Linq;

using Valvobex.Cronos.Entities.XmlUtils;
using Valvobex.Cronos.Net.Communication;
using Valvobex.Cronos.Net.Devices.Recorder;

namespace Valvobex.Cronos.Net.Devices.Camera.IR
{
    public partial class RTSPCamera
    {
        /// <summary>
        /// Opens the stream layer on the camera at the identity's IP, connects the commander to
        /// it and reads the camera information.
        /// </summary>
        void IDevice.Connect(XElement xml)
        {
            lock (mLock)
            {
                // A second Connect while connected throws instead of replacing the open handles.
                if (Device_IsConnected()) throw new InvalidOperationException("Already connected");

                // The identity XML supplies the IP used by both the stream layer and the
                // commander.
                mIdentityXml = new IdentityXml(xml);
                mGTL = GTL_Interop.GTL_Open(mIdentityXml.IP);
                if (mGTL == IntPtr.Zero) throw new DeviceConnectionFailedException("Connect failed");

                GTL_Interop.GTL_AllocateDefaultBuffers(mGTL);
                mCommand = new RTreeCommander();
                // The || short-circuits, so the commander is not tried when GTL_Connect returns a
                // negative value. Either failure releases the handle and commander created so far
                // before throwing.
                if (GTL_Interop.GTL_Connect(mGTL) < 0 || !mCommand.Connect(ConnectionMode.TCP, mIdentityXml.IP, false))
                {
                    disconnect();
                    throw new DeviceConnectionFailedException("Connect failed");
                }

                // Camera information is read and the image handler allocated only after both links
                // are up.
                initialize_camera_information();
                allocateImageHandler();
            }
        }

        /// <summary>
        /// Removes the image handler, stops the stream and closes the commander and the stream
        /// layer. Safe when nothing is open.
        /// </summary>
        private void disconnect()
        {
            // The image handler is released before the stream is stopped and closed.
            releaseHandler();
            if (mCommand != null)
            {
                mCommand.Dispose();
                mCommand = null;
            }
            // Resetting the handle to IntPtr.Zero makes a repeated disconnect skip this block.
            if (mGTL != IntPtr.Zero)
            {
                GTL_Interop.StopStream(mGTL);
                GTL_Interop.GTL_Close(mGTL);
                mGTL = IntPtr.Zero;
            }
            mIsGrabbing = false;
        }

        XElement IDevice.EnumDataFormats()
        {
            lock (mLock)
            {
                if (Device_IsConnected() == false) throw new InvalidOperationException("Not connected");

                ImageFormatXml formats = new ImageFormatXml();
                int width, height;
                // Formats are requested by index from 0 until the stream layer returns a negative
                // value. For example, two formats give indices 0 and 1, and the loop stops at 2.
                for (int i = 0; GTL_Interop.GetImageFormat(mGTL, i, out width, out height) >= 0; i++)
                    formats.AddFormat(width, height);
                // The stream layer's current format index is marked as selected in the returned
                // XML.
                formats.SelectFormat((int)GTL_Interop.GetImageFormatIndex(mGTL));
                return formats.XMLData;
            }
        }

        Array IDevice.Grab()
        {
            return Grab_Grab();
        }

        void IDevice.SelectDataFormat(int index)
        {
            Grab_SelectImageFormat(index);
        }

        int IDevice.GetSelectedDataFormat()
        {
            return Grab_GetSelectedImageFormat();
        }

        void IIRCameraControl.SetFocusPosition(int position)
        {
            Control_SetFocusPosition(position);
        }

        int IIRCameraControl.GetFocusPosition()
        {
            return Control_GetFocusPosition();
        }

        int IIRCameraControl.GetFocusMax()
        {
            return Control_GetFocusMax();
        }

        int IIRCameraControl.GetFocusMin()
        {
            return Control_GetFocusMin();
        }

        XElement IIRCameraControl.GetFrameRates()
        {
            return Control_GetFrameRates();
        }

        void IIRCameraControl.SetFrameRate(int frameRate)
        {
            Control_SetFrameRate(frameRate);
        }

        int IIRCameraControl.GetFrameRate()
        {
            return Control_GetFrameRate();
        }

        /// <summary>
        /// Called by the stream layer for each new frame: counts it, hands it to the recorder and
        /// raises Completed.
        /// </summary>
        private unsafe void NewImage(byte* pImageData, int size)
        {
            // The frame is copied into a managed array of size bytes, which both the recorder and
            // the Completed handlers receive.
            byte[] frame = new byte[size];
            Marshal.Copy((IntPtr)pImageData, frame, 0, size);
            // The recorder gets the zero-based index mFrameNumber - 1, while Completed gets the
            // count itself. For example, the first frame is recorder frame 0 and event frame 1.
            mFrameNumber++;
            // The lost-image count is taken from the stream layer rather than counted here.
            mLostImages = GTL_Interop.GTL_GetLostImages(mGTL);

            // mRecorder is read once into a local, so the null check and both calls use the same
            // recorder even if the field changes meanwhile.
            FFFRecorder recorder = mRecorder;
            if (recorder != null)
            {
                recorder.SetFrameCounter(mFrameNumber - 1);
                recorder.AddImage(frame, 0, Environment.TickCount);
            }
            raise_Completed(this, new GrabContinousCompletedEventArgs(mFrameNumber, frame));
        }

        /// <summary>
        /// Passes the recorder's state changes on as RecordingStatus.
        /// </summary>
        private void RecorderStatusUpdated(object sender, RecorderStatusEventArgs e)
        {
            // The event carries only whether the recorder is now recording; every other state maps
            // to false.
            raise_RecordingStatus(this, new RecordingStatusEventArgs(e.State == RECORDING_STATE.RECORDING));
        }
    }
}
