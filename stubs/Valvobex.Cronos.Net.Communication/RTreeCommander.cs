// Stand-in for 028's camera command client (RTreeCommander and what it uses: TemperatureRange,
// ResourceEventArgs) together with the camera it commands. The resource-tree wire
// protocol is written nowhere in the repo, so the commander talks to one emulated camera kept in
// this process (EmulatedCamera): it is found at its address, keeps the settings written to it and
// answers them back, and streams frames made from a moving ramp. Compiled into 028
// (Valvobex.Cronos.Net.Communication) for the device plugins 033 and 035; no network traffic.
using System;
using System.Diagnostics;
using System.Threading;

namespace Valvobex.Cronos.Net.Communication
{
    public class TemperatureRange
    {
        public double min = 0;
        public double max = 0;
        public int index = 0;
    }

    public class ResourceEventArgs : EventArgs
    {
        public ResourceEventArgs(int cookie)
        {
            Cookie = cookie;
        }

        public int Cookie { get; private set; }
    }

    public class RTreeCommander : IDisposable
    {
        private EmulatedCamera m_Camera;
        private string m_SerialNumberOfLens;

        /// <summary>
        /// Finds the camera at the address; false when none answers there.
        /// </summary>
        public virtual bool Connect(ConnectionMode mode, string address, bool authenticate)
        {
            m_Camera = EmulatedCamera.Find(address);
            if (m_Camera == null) return false;
            m_SerialNumberOfLens = m_Camera.LensSerialNumber;
            return true;
        }

        public virtual void Disconnect()
        {
            m_Camera = null;
        }

        public virtual bool IsConnected()
        {
            return m_Camera != null;
        }

        private EmulatedCamera Camera
        {
            get
            {
                if (m_Camera == null) throw new InvalidOperationException("Not connected");
                return m_Camera;
            }
        }

        public virtual string GetName() { return Camera.Name; }
        public virtual string GetSerialNumber() { return Camera.SerialNumber; }
        public virtual string GetArticle() { return Camera.Article; }
        public virtual string GetSWVersion() { return Camera.SWVersion; }
        public virtual string GetHWArticle() { return Camera.HWArticle; }

        /// <summary>
        /// Runs a calibration; the camera counts them.
        /// </summary>
        public virtual void Nuc()
        {
            Camera.NucCount++;
        }

        public virtual bool GetShutter() { return Camera.Shutter; }
        public virtual void SetShutter(bool enable) { Camera.Shutter = enable; }

        public virtual TemperatureRange[] GetTemperatureRanges()
        {
            double[,] ranges = Camera.TemperatureRanges;
            TemperatureRange[] result = new TemperatureRange[ranges.GetLength(0)];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = new TemperatureRange { min = ranges[i, 0], max = ranges[i, 1], index = i };
            }
            return result;
        }

        public virtual int GetTemperatureRange() { return Camera.TemperatureRange; }

        public virtual void SetTemperatureRange(int index)
        {
            if (index < 0 || index >= Camera.TemperatureRanges.GetLength(0)) throw new ArgumentOutOfRangeException("index");
            Camera.TemperatureRange = index;
        }

        /// <summary>
        /// True while the lens is the one seen at connect.
        /// </summary>
        public virtual bool IsTheSameLens()
        {
            return string.Compare(Camera.LensSerialNumber, m_SerialNumberOfLens) == 0;
        }

        public virtual bool IsGCAM() { return Camera.IsGCAM; }

        public virtual int GetFocusPosition() { return Camera.FocusPosition; }

        public virtual void SetFocusPosition(int position)
        {
            if (position < Camera.FocusMin || position > Camera.FocusMax) throw new ArgumentOutOfRangeException("position");
            Camera.FocusPosition = position;
        }

        public virtual int GetFocusMax() { return Camera.FocusMax; }
        public virtual int GetFocusMin() { return Camera.FocusMin; }

        public virtual bool IsRestoreSupported() { return Camera.RestoreSupported; }
        public virtual bool IsRestoreActive() { return Camera.RestoreSupported && Camera.ContinuesAdjust; }
        public virtual void SetContinuesAdjust(bool enable) { Camera.ContinuesAdjust = enable; }

        public void Dispose()
        {
            Disconnect();
        }
    }

    /// <summary>
    /// The emulated camera: its control settings and its image stream. One camera answers, at
    /// Address (loopback by default; VALVOBEX_EMULATED_CAMERA names another).
    /// </summary>
    public class EmulatedCamera
    {
        public static readonly string Address = Environment.GetEnvironmentVariable("VALVOBEX_EMULATED_CAMERA") ?? "127.0.0.1";
        private static readonly EmulatedCamera camera = new EmulatedCamera();

        public static EmulatedCamera Find(string address)
        {
            return address == Address ? camera : null;
        }

        public string Name = "Emulated camera";
        public string SerialNumber = "0";
        public string Article = "EMU";
        public string SWVersion = "1.0";
        public string HWArticle = "EMU-HW";
        public string LensSerialNumber = "0";
        public bool IsGCAM;
        public bool Shutter;
        public int NucCount;
        /// <summary>Temperature ranges in kelvin, low range first.</summary>
        public double[,] TemperatureRanges = { { 253.15, 393.15 }, { 273.15, 923.15 } };
        public int TemperatureRange;
        public int FocusMin = 0;
        public int FocusMax = 1000;
        public int FocusPosition;
        public bool RestoreSupported;
        public bool ContinuesAdjust = true;

        /// <summary>Frame rates in Hz, highest first (native order).</summary>
        public double[] FrameRates = { 30, 15, 7.5 };
        public double FrameRate = 30;
        /// <summary>Image formats (width, height).</summary>
        public int[,] Formats = { { 320, 240 }, { 160, 120 } };
        public int Format;

        /// <summary>Frames sent since the stream started; frames whose time passed unsent count as lost.</summary>
        public uint FrameNumber;
        public uint LostFrames;
        public byte[] Frame = new byte[0];

        private Thread streamThread;
        private volatile bool stopStream;
        private Action onFrame;

        public int Width { get { return Formats[Format, 0]; } }
        public int Height { get { return Formats[Format, 1]; } }
        public int FrameSize { get { return Width * Height * 2; } }
        public bool IsStreaming { get { return streamThread != null; } }

        /// <summary>The handler called on the stream thread after each new frame.</summary>
        public void SetNewImageHandler(Action handler)
        {
            onFrame = handler;
        }

        /// <summary>False when already streaming.</summary>
        public bool StartStream()
        {
            if (streamThread != null) return false;
            FrameNumber = 0;
            LostFrames = 0;
            stopStream = false;
            streamThread = new Thread(Stream);
            streamThread.IsBackground = true;
            streamThread.Name = "Emulated camera stream";
            streamThread.Start();
            return true;
        }

        public void StopStream()
        {
            Thread thread = streamThread;
            if (thread == null) return;
            stopStream = true;
            if (thread != Thread.CurrentThread) thread.Join();
            streamThread = null;
        }

        private void Stream()
        {
            Stopwatch clock = Stopwatch.StartNew();
            long next = 0;
            while (!stopStream)
            {
                long period = (long)(1000 / FrameRate);
                long now = clock.ElapsedMilliseconds;
                if (now < next)
                {
                    Thread.Sleep((int)(next - now));
                    continue;
                }
                long missed = (now - next) / period;
                LostFrames += (uint)missed;
                FrameNumber += (uint)missed;
                next += (missed + 1) * period;

                byte[] frame = new byte[FrameSize];
                for (int y = 0; y < Height; y++)
                {
                    for (int x = 0; x < Width; x++)
                    {
                        // A ramp of raw counts that moves one pixel per frame.
                        ushort counts = (ushort)(8000 + ((x + y + FrameNumber) % 256) * 16);
                        frame[(y * Width + x) * 2] = (byte)counts;
                        frame[(y * Width + x) * 2 + 1] = (byte)(counts >> 8);
                    }
                }
                Frame = frame;
                FrameNumber++;
                Action handler = onFrame;
                if (handler != null) handler();
            }
        }
    }
}
