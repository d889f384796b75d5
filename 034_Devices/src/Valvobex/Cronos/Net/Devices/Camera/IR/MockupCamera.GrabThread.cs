using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Valvobex.Cronos.Net.Devices.Recorder;

namespace Valvobex.Cronos.Net.Devices.Camera.IR
{
    public partial class MockupCamera
    {
        /// <summary>
        /// The camera identity, the plugin's identifier.
        /// </summary>
        private static readonly IntPtr identity = Marshal.StringToHGlobalUni("MOCKUPCAMERA,1.0.0");

        /// <summary>
        /// Frame size of the one listed image format (320x240): 16-bit IR pixels, or 24-bit RGB
        /// pixels for the visual format.
        /// </summary>
        private const int FrameWidth = 320;
        private const int FrameHeight = 240;

        private unsafe char* GetIdentity()
        {
            return (char*)identity.ToPointer();
        }

        private int FrameSize()
        {
            return FrameWidth * FrameHeight * (visualFormat == Toggle.On ? 3 : 2);
        }

        /// <summary>
        /// Grabber thread: at the selected frame rate, plays the sequence file frame by frame
        /// (from its start again at its end) or, without one, makes frames from a moving ramp.
        /// Each frame goes to the recorder and to the Completed handlers. Frames whose time passed
        /// while the thread was late are counted as lost.
        /// </summary>
        private void GrabThreadMain()
        {
            double[] rates = { 4, 15, 30, 60 };
            byte[] frame = new byte[FrameSize()];
            Stopwatch clock = Stopwatch.StartNew();
            long next = 0;
            FileStream sequence = null;
            UpdateXMLData();
            try
            {
                if (SequenceFound())
                {
                    sequence = File.OpenRead(path);
                }
                while (!command_stop)
                {
                    long period = (long)(1000 / rates[4 - frameRate]);
                    long now = clock.ElapsedMilliseconds;
                    if (now < next)
                    {
                        System.Threading.Thread.Sleep((int)(next - now));
                        continue;
                    }
                    long missed = (now - next) / period;
                    lostImages += (uint)missed;
                    frameCount += (ulong)missed;
                    next += (missed + 1) * period;

                    if (sequence != null)
                    {
                        if (sequence.Read(frame, 0, frame.Length) < frame.Length)
                        {
                            sequence.Position = 0;
                            if (sequence.Read(frame, 0, frame.Length) < frame.Length)
                            {
                                throw new InvalidDataException("The sequence holds no whole frame");
                            }
                        }
                    }
                    else
                    {
                        MakeFrame(frame, frameCount);
                    }
                    frameCount++;

                    if (Recorder != null)
                    {
                        Recorder.SetFrameCounter(frameCount - 1);
                        Recorder.AddImage(frame, 0, global::Module1.GetTickCount());
                    }
                    raise_Completed(this, new GrabContinousCompletedEventArgs(frameCount, (byte[])frame.Clone()));
                }
            }
            catch (Exception e)
            {
                if (!(e is System.Threading.ThreadAbortException))
                {
                    raise_Failed(this, new GrabContinousFailedEventArgs(e.Message));
                }
            }
            finally
            {
                if (sequence != null)
                {
                    sequence.Dispose();
                }
            }
        }

        /// <summary>
        /// A ramp across the image that moves one pixel per frame.
        /// </summary>
        private void MakeFrame(byte[] frame, ulong number)
        {
            int bytesPerPixel = frame.Length / (FrameWidth * FrameHeight);
            for (int y = 0; y < FrameHeight; y++)
            {
                for (int x = 0; x < FrameWidth; x++)
                {
                    int value = (int)((ulong)(x + y) + number) % 256;
                    int offset = (y * FrameWidth + x) * bytesPerPixel;
                    if (bytesPerPixel == 2)
                    {
                        // Raw IR counts.
                        ushort counts = (ushort)(8000 + value * 16);
                        frame[offset] = (byte)counts;
                        frame[offset + 1] = (byte)(counts >> 8);
                    }
                    else
                    {
                        frame[offset] = frame[offset + 1] = frame[offset + 2] = (byte)value;
                    }
                }
            }
        }

        /// <summary>
        /// Passes the recorder's state changes on as RecordingStatus.
        /// </summary>
        private void RecorderStatusUpdated(object sender, RecorderStatusEventArgs e)
        {
            raise_RecordingStatus(this, new RecordingStatusEventArgs(e.State == RECORDING_STATE.RECORDING));
        }

        /// <summary>
        /// Finalizer path: nothing managed is touched.
        /// </summary>
        private void FinalizeResources()
        {
            Cleanup(false);
        }
    }
}
