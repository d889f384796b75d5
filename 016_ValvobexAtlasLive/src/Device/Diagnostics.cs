/*
 * Exposes diagnostic counters for one camera, reading live values through the CameraBase it was
 * created with.
 */
using Valvobex.Atlas.Live.Log;

namespace Valvobex.Atlas.Live.Device
{
    public class Diagnostics
    {
        private readonly CameraBase _camera;

        internal Diagnostics(CameraBase camera)
        {
            _camera = camera;
        }

        /// <summary>
        /// Get Diagnostics about streaming errors.
        /// </summary>
        public int StreamingErrors
        {
            get
            {
                // The adapter is queried only while the camera is connected; any other connection
                // status reports 0 without touching the adapter.
                return _camera.ConnectionStatus == ConnectionStatus.Connected
                    ? _camera.CameraAdapter.GetNumStreamingErrors()
                    : 0;
            }
        }

        /// <summary>
        /// Has a public getter but an internal setter, so only code inside the assembly updates
        /// this count.
        /// </summary>
        public int OverwrittenImages
        {
            get; internal set;
        }

        public static LogWriter Log => LogWriter.Instance;
    }
}
