using System;
using System.IO;

namespace PribeBex
{
    /// <summary>
    /// Finds locally attached USB video cameras (here the video4linux devices).
    /// </summary>
    public class LocalScanner
    {
        private const string VideoDevices = "/sys/class/video4linux";

        public class DeviceFoundEventArgs : EventArgs
        {
            public DeviceFoundEventArgs(CameraInfo deviceInfo)
            {
                DeviceInfo = deviceInfo;
            }

            public CameraInfo DeviceInfo { get; private set; }
        }

        public event EventHandler<DeviceFoundEventArgs> DeviceFound;

        /// <summary>
        /// Raises DeviceFound on the calling thread, once per USB video device.
        /// </summary>
        public void ScanLocalUvc()
        {
            if (!Directory.Exists(VideoDevices))
                return;
            foreach (string device in Directory.GetDirectories(VideoDevices))
            {
                // USB devices carry a "usb:..." modalias on the device they belong to.
                string modalias = Path.Combine(device, "device", "modalias");
                if (!File.Exists(modalias) || !File.ReadAllText(modalias).StartsWith("usb:"))
                    continue;
                string nameFile = Path.Combine(device, "name");
                var handler = DeviceFound;
                if (handler != null)
                    handler(this, new DeviceFoundEventArgs(new CameraInfo
                    {
                        Name = File.Exists(nameFile) ? File.ReadAllText(nameFile).Trim() : Path.GetFileName(device),
                        Description = "USB video device",
                        Hostname = "/dev/" + Path.GetFileName(device)
                    }));
            }
        }
    }
}
