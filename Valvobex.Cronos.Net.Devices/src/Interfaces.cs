using System;
using System.Xml.Linq;

namespace Valvobex.Cronos.Net.Devices
{
    /// <summary>
    /// A device plugin: the identifiers of the devices it creates and the data formats they
    /// deliver.
    /// </summary>
    public interface IDevicePlugin : IDisposable
    {
        string[] Identifiers { get; }
        string[] Formats { get; }
        void Initialize();
        IDevice Create(string ID);
    }

    /// <summary>
    /// A device that is connected with an identity (its format) and grabs data.
    /// </summary>
    public interface IDevice
    {
        string Identifier { get; }
        XElement XMLData { get; }
        void Connect(XElement xml);
        void Disconnect();
        bool IsConnected();
        void HighPerformance(XElement settings);
        Array Grab();
        XElement EnumDataFormats();
        void SelectDataFormat(int index);
        int GetSelectedDataFormat();
    }

    /// <summary>
    /// Continuous grabbing: each frame is delivered by Completed, a failure by Failed.
    /// </summary>
    public interface IGrabContinous
    {
        void Start();
        void Stop();
        bool IsGrabbing();
        int LapTime { get; }
        int LostFrames { get; }
        event EventHandler<GrabContinousFailedEventArgs> Failed;
        event EventHandler<GrabContinousCompletedEventArgs> Completed;
    }

    /// <summary>
    /// Recording of the grabbed frames on the device side.
    /// </summary>
    public interface IRecorder
    {
        bool IsRecording { get; }
        void Start(ulong frameNumber);
        void Stop(ulong frameNumber);
        void Setup(XElement settings);
        void Pause(ulong frameNumber);
        event EventHandler<RecordingStatusEventArgs> RecordingStatus;
    }
}

namespace Valvobex.Cronos.Net.Devices.Camera.IR
{
    /// <summary>
    /// Control of an IR camera: NUC, shutter, temperature ranges, focus and frame rates.
    /// </summary>
    public interface IIRCameraControl
    {
        event EventHandler<CalibratingEventArgs> Calibrating;
        event EventHandler<CommandExecutedEventArgs> CommandExecuted;
        void Nuc();
        bool GetShutter();
        void SetShutter(bool enable);
        XElement GetTemperatureRanges();
        void SetTemperatureRange(int index);
        int GetTemperatureRange();
        void SetFocusPosition(int position);
        int GetFocusPosition();
        int GetFocusMax();
        int GetFocusMin();
        XElement GetFrameRates();
        void SetFrameRate(int frameRate);
        int GetFrameRate();
    }
}
