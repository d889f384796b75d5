/*
 * Runs a background thread that keeps grabbing frames from the camera's native wrapper and raises
 * FrameReceived on that thread for each successful grab. StartGrabbing starts native acquisition
 * and then the thread. StopGrabbing signals the thread, waits for it to end and only then stops
 * native acquisition; both methods take the same lock. The thread also counts frames and
 * recomputes Fps about every three seconds.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Valvobex.Atlas.Image.Helpers;

namespace Valvobex.Atlas.Gigevision.Streaming
{
    public abstract class GigeVisionStream : DisposableObject
    {
        private Thread cameraThread;
        private int countFrames;
        /// <summary>
        /// Signaled to make the grab thread leave its loop, and reset before each new thread
        /// starts.
        /// </summary>
        private readonly ManualResetEvent exitCameraThread = new ManualResetEvent(false);
        private readonly object lockThread = new object();
        private int timeoutWaitForImage = 1000;
        private readonly Stopwatch stopwatchFps = new Stopwatch();

        internal GigeVisionStream(GigeVisionCamera camera)
        {
            Camera = camera;
        }

        /// <summary>
        /// Dispose managed resources
        /// </summary>
        protected override void DisposeManagedResources()
        {
            StopGrabbing();

            base.DisposeManagedResources();
        }

        public GigeVisionCamera Camera { get; }

        /// <summary>
        ///  Check if the camera is currently streaming
        /// </summary>
        public bool IsStreaming { get; private set; }

        public int Timeout
        {
            // When a wrapper exists, reads and writes go to the wrapper's Timeout; otherwise they
            // use the local field.
            get { return Camera.GetSpinnakerWrapper() == null ? timeoutWaitForImage : Camera.GetSpinnakerWrapper().Timeout; }
            set
            {
                if (Camera.GetSpinnakerWrapper() != null)
                {
                    Camera.GetSpinnakerWrapper().Timeout = value;
                }
                else
                {
                    timeoutWaitForImage = value;
                }
            }
        }

        private void TeardownStream()
        {
            lock (lockThread)
            {
                // With no running thread there is nothing to stop, so repeated or early calls
                // return here.
                if (cameraThread == null)
                {
                    return;
                }

                exitCameraThread.Set();
                // Join waits for the current Grab to return and for the loop to see the signal, so
                // the thread has ended before native grabbing is stopped below.
                cameraThread.Join();
                cameraThread = null;

                Camera.GetSpinnakerWrapper().StopGrabbing();
                IsStreaming = false;
            }
        }

        /// <summary>
        /// Start to grab images from the camera
        /// </summary>
        public GigeVisionError StartGrabbing()
        {
            // A second call while a thread exists returns OK without restarting acquisition or
            // resetting the counters.
            if (cameraThread != null)
            {
                // Multiple start grabbing calls is ignored
                return GigeVisionError.OK;
            }

            Camera.ThrowIfNotConnected();

            FramesReceived = 0;
            countFrames = 0;
            stopwatchFps.Stop();

            lock (lockThread)
            {
                GigeVisionError err = Camera.GetSpinnakerWrapper().StartGrabbing();

                // The thread is started only if native acquisition started; otherwise the error is
                // returned and no thread is created.
                if (err == GigeVisionError.OK)
                {
                    IsStreaming = true;
                    exitCameraThread.Reset();
                    cameraThread = new Thread(RunCameraThread);
                    cameraThread.Start();
                }

                return err;
            }
        }

        /// <summary>
        /// Stop to grab and release all resources
        /// </summary>
        public void StopGrabbing()
        {
            TeardownStream();
        }

        /// <summary>
        /// Framerate
        /// </summary>
        public double Fps { get; internal set; }

        /// <summary>
        /// How many images that has been received
        /// </summary>
        public int FramesReceived { get; internal set; }

        private void RunCameraThread()
        {
            try
            {
                // The exit signal is polled with WaitOne(0) after each grab, so the loop never
                // blocks on it and stops only once the current grab has finished.
                do
                {
                    // Failed grabs are skipped without notice, and the loop tries again.
                    if (Camera.GetSpinnakerWrapper().Grab(out var frame, out var size) == GigeVisionError.OK)
                    {
                        FramesReceived++;
                        IncrementFps();

                        // Handlers run on the grab thread and must finish before the next Grab
                        // starts.
                        FireImageReceived(ref frame, ref size);
                    }
                }
                while (!exitCameraThread.WaitOne(0));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// What to do when an image has been recieved
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="size"></param>
        protected virtual void FireImageReceived(ref byte[] frame, ref int size)
        {
            FrameReceived?.Invoke(this, new FrameReceivedEventArgs(frame, size));
        }

        public event EventHandler<FrameReceivedEventArgs> FrameReceived;

        private void IncrementFps()
        {
            countFrames++;

            if (!stopwatchFps.IsRunning)
            {
                stopwatchFps.Start();
            }
            else if (stopwatchFps.ElapsedMilliseconds >= 3000)
            {
                // Example: 90 frames in 3000 ms give 90 × 1000 / 3000 = 30 fps; the count then
                // resets and timing restarts.
                Fps = countFrames * 1000.0 / stopwatchFps.ElapsedMilliseconds;
                countFrames = 0;
                stopwatchFps.Restart();
            }
        }
    }
}
