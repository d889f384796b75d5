using System.Diagnostics.CodeAnalysis;
using Valvobex.Cronos.Entities.XmlUtils;
using Valvobex.Cronos.Diagnostics.Log;
using Valvobex.Cronos.Net.Devices.Recorder;

namespace Valvobex.Cronos.Net.Devices.Camera.IR
{
    /// <summary>
    /// Camera control state.
    /// </summary>
    public partial class MockupCamera : IIRCameraControl
    {
        /// <summary>
        /// Focus position.
        /// </summary>
        private int focusPosition = 0;

        /// <summary>
        /// Frame rate index.
        /// </summary>
        private int frameRate = 3;

        /// <summary>
        /// Temperature range.
        /// </summary>
        private int temperatureRange = 0;

        /// <summary>
        /// State of shutter control in software.
        /// </summary>
        private bool shutterState = false;

        /// <summary>
        /// State of calibration.
        /// </summary>
        private bool calibrating = false;

        /// <summary>
        /// Calibration start time stamp in milliseconds.
        /// </summary>
        private uint calibrationStartTime;
    }
}
