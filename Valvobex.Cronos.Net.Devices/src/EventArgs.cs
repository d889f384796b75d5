using System;
using System.Xml.Linq;

namespace Valvobex.Cronos.Net.Devices
{
    /// <summary>A grabbed frame: its number and its data.</summary>
    public class GrabContinousCompletedEventArgs : EventArgs
    {
        public GrabContinousCompletedEventArgs(ulong frameNumber, Array data)
        {
            FrameNumber = frameNumber;
            Data = data;
        }

        public ulong FrameNumber { get; private set; }
        public Array Data { get; private set; }
    }

    /// <summary>Grabbing has failed; the message tells why.</summary>
    public class GrabContinousFailedEventArgs : EventArgs
    {
        public GrabContinousFailedEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    /// <summary>A NUC calibration has started (true) or ended (false).</summary>
    public class CalibratingEventArgs : EventArgs
    {
        public CalibratingEventArgs(bool isCalibrating)
        {
            IsCalibrating = isCalibrating;
        }

        public bool IsCalibrating { get; private set; }
    }

    /// <summary>A device command was executed; its result as XML.</summary>
    public class CommandExecutedEventArgs : EventArgs
    {
        public CommandExecutedEventArgs(XElement xmlData)
        {
            XMLData = xmlData;
        }

        public XElement XMLData { get; private set; }
    }

    /// <summary>The device recorder started (true) or stopped (false) recording.</summary>
    public class RecordingStatusEventArgs : EventArgs
    {
        public RecordingStatusEventArgs(bool isRecording)
        {
            IsRecording = isRecording;
        }

        public bool IsRecording { get; private set; }
    }

    public class DeviceConnectionFailedException : Exception
    {
        public DeviceConnectionFailedException(string message) : base(message) { }
    }

    public class CommandFailedException : Exception
    {
        public CommandFailedException(string message) : base(message) { }
    }
}
