/*
 * Recorder for a camera whose only change to the base is the ".mp4" file extension.
 */
using Valvobex.Atlas.Live.Device;

namespace Valvobex.Atlas.Live.Recorder
{
    public class VideoRecorder : Recorder
    {
        internal VideoRecorder(CameraBase camera)
            : base(camera)
        {
            Extension = ".mp4";
        }
    }
}
