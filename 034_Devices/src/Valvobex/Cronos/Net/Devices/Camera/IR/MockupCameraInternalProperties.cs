using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Valvobex.Cronos.Entities.XmlUtils;
using Valvobex.Cronos.Net.Devices.Recorder;

namespace Valvobex.Cronos.Net.Devices.Camera.IR
{
    /// <summary>
    /// Implements communication, parameters and operations for VALVOBEX mockup 
    /// cameras.
    /// </summary>
	public partial class MockupCamera : IDisposable, IDevice, IGrabContinous, IIRCameraControl, IRecorder
    {
        #region private variables

        /// <summary>
        /// Path to files.
        /// </summary>
        private string path = null;


        /// <summary>
        /// True if component has been disposed.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Indicates the camera connection state.
        /// </summary>
        private bool connected = false;


        /// <summary>
        /// THread variable
        /// </summary>
        private Thread thread = null;


        /// <summary>
        /// Manual stop command.
        /// </summary>
        /// <remarks>Thread safe (volatile).</remarks>
        private volatile bool command_stop = false;

        /// <summary>
        /// Number of lost images (incomplete).
        /// </summary>
        private uint lostImages = 0;

        /// <summary>
        /// Image frame count.
        /// </summary>
        private ulong frameCount = 0;


        /// <summary>
        /// Image Data XManager camera information xml element.
        /// </summary>
        private CameraInformationXml ccxCamInfo = new CameraInformationXml();


        /// <summary>
        /// On when the visual RGB format is selected, Off for the IR format.
        /// </summary>
        /// <remarks>
        /// Modified externaly, but only when grabber thread is not running.
        /// </remarks>
        private Toggle visualFormat;

        /// <summary>
        /// Local sequence recorder.
        /// </summary>
        private FFFRecorder Recorder = null;

        /// <summary>
        /// Selected data format index.
        /// </summary>
        private int dataFormat;

        /// <summary>
        /// Back buffer to draw grabbed images into.
        /// </summary>
        private unsafe ImageBuffer* backBuffer = null;

        /// <summary>
        /// Image grabber.
        /// </summary>
        private unsafe CameraHandle* grabber = null;

        #endregion

        /// <summary>
        /// Create a mockup camera using the sequence file beside the assembly.
        /// </summary>
        public MockupCamera()
        {
            string directory = null;

            // The default sequence path is Sequence.seq in the directory of this assembly, not the
            // working directory. Path() can replace it later.
            directory = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            path = System.IO.Path.Combine(directory, "Sequence.seq");
            // The default format index is the one format EnumDataFormats lists selected.
            dataFormat = 0;
        }
    }
}
