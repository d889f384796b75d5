using System;
using System.IO;
using System.Threading;
using System.Diagnostics.CodeAnalysis;

namespace Valvobex.Cronos.Net.Devices.Camera.IR
{
    public partial class MockupCamera : IIRCameraControl
    {
        #region private methods
        /// <summary>
        /// Start worker thread.
        /// </summary>
        private void GrabThreadStart()
        {
            // The stop flag is reset before the new thread starts, so a stop request left over
            // from an earlier run cannot end it immediately.
            command_stop = false;

            // Instantiate thread
            thread = new Thread(GrabThreadMain);
            thread.Priority = ThreadPriority.Normal;
            thread.Name = "VALVOBEX Mockup Camera Grabber Thread";

            // Start thread
            thread.Start();
        }

        /// <summary>
        /// Stop worker thread.
        /// </summary>
        private void GrabThreadStop()
        {
            if (thread != null)
            {
                command_stop = true; 
                // The thread gets up to 3 seconds to see the volatile stop flag before it is
                // aborted. The 100 ms sleep after the abort gives it time to unwind.
                if (thread.Join(3000) == false)
                {
                    thread.Abort();
                    // let other threads to perform last cleanup
                    System.Threading.Thread.Sleep(100);
                }
                // Clearing the reference is what makes IsGrabbing return false, so it must come
                // after the thread has ended or been aborted.
                thread = null;
            }
        }


        /// <summary>
        /// Indicate if a file has been selected for grabbing.
        /// </summary>
        /// <returns>True if a file has been selected.</returns>
        private bool SequenceFound()
        {
            return File.Exists(this.path);    
        }

        /// <summary>
        /// Update XMLData.
        /// </summary>
        private void UpdateXMLData()
        {
            try
            {
                ccxCamInfo.Name = "MockupCamera";
                ccxCamInfo.SerialNumber = "N/A";
                ccxCamInfo.Article = "Cam";
                DateTime t = DateTime.Now;
                // The version field receives the current local time, formatted in the current
                // culture.
                ccxCamInfo.SWVersion = t.ToString();
                ccxCamInfo.HWArticle = "N/A";
            }
            catch
            {
                // Fail silently, only exist a couple of informations
            }
        }

        /// <summary>
        /// Clean up
        /// </summary>
        /// <param name="disposing">Indicates whether to dispose managed resources.</param>
        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "The finalizer cannot close the IMAQ library nicely, only close the communication port.")]
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed", Justification = "Calls can be optimized as we have no managed resources, but it's safer to follow standard practice.")]
        private void Cleanup(bool disposing)
        {            
            // The work runs once. Later calls only set the flag again. The thread is stopped
            // before the recorder is stopped at frame 0, and its handler is detached before it is
            // disposed.
            if (!disposed && disposing)
            {
                // Managed resources...                
                GrabThreadStop();

                if (Recorder != null)
                {
                    Recorder.Stop(0);

                    // unassign event subscription
                    Recorder.RecorderStatusChanged -= RecorderStatusUpdated;

                    IDisposable rec = Recorder;
                    if (rec != null)
                    {
                        rec.Dispose();
                    }
                }
            }

            // Set close down
            disposed = true;
        }
       
    
        #endregion
    }
}
