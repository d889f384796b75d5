/*
 * Supplies an in-memory 16-bit frame and a one-frame format, so image-processing code can run
 * without reading files. TestFrame keeps its pixels in a row-major ushort array pinned with a
 * GCHandle, so PixelData can return a raw address that stays valid until the next SetSize.
 * TestFormat wraps one such frame and answers every frame request with it. Locking, metadata and
 * navigation members do nothing, while loading, saving, attaching and extracting throw
 * NotSupportedException.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.ImageProcessing.Tests
{
    /// <summary>A single 16-bit frame in managed memory, made by the tests.</summary>
    internal sealed class TestFrame : IFrame
    {
        /// <summary>
        /// Pin over Data, taken in SetSize; it keeps the array from moving so PixelData can return
        /// a raw address.
        /// </summary>
        private GCHandle handle;
        public ushort[] Data { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public TestFrame(int width, int height) { SetSize(width, height); }
        /// <summary>
        /// Row-major lookup: with Width 4, pixel (1, 2) is Data[2 * 4 + 1], that is Data[9]. Only
        /// the array bounds are checked, so x equal to Width reads the first pixel of the next row.
        /// </summary>
        public ushort this[int x, int y] { get => Data[y * Width + x]; set => Data[y * Width + x] = value; }
        public PixelFormat PixelFormat => PixelFormat.Format16u;
        public uint PixelMask => 0xFFFF;
        /// <summary>
        /// Bytes per row: two per 16-bit pixel with no padding, matching the packed ushort array.
        /// </summary>
        public int Stride => Width * 2;
        /// <summary>
        /// Valid only while the current pin exists; after SetSize, an address taken earlier refers
        /// to the old, unpinned array.
        /// </summary>
        public IntPtr PixelData => handle.AddrOfPinnedObject();
        public void LockPixelData() { }
        public void UnlockPixelData() { }
        public void SetSize(int width, int height)
        {
            // The default handle is unallocated on the first call; later calls free the previous
            // pin so the replaced array can be collected.
            if (handle.IsAllocated) handle.Free();
            Width = width; Height = height; Data = new ushort[width * height];
            handle = GCHandle.Alloc(Data, GCHandleType.Pinned);
        }
        public void Attach(IPixels pix) => throw new NotSupportedException();
        public void Detach() => throw new NotSupportedException();
        public int Index => 0;
        public DateTime CreationTime => DateTime.MinValue;
        public TimeSpan CreationTimeOffset => TimeSpan.Zero;
        public XElement MetaData() => null;
        public void SetMetaData(float panX, float panY, float zoomFactor) { }
        public void SetMetaData(XElement element) { }
        public void LockWrite() { }
        public void UnlockWrite() { }
        public void Lock() { }
        public void Unlock() { }
        public void Save(Stream stream, Bitmap thumbnail) => throw new NotSupportedException();
    }

    /// <summary>A format holding one TestFrame and no metadata.</summary>
    internal sealed class TestFormat : IFormat
    {
        public TestFormat(TestFrame frame) { Frame = frame; }
        public IFrame Frame { get; }
        /// <summary>
        /// Any index, even one out of range, yields the single frame, consistent with a Count of 1.
        /// </summary>
        public IFrame this[int i] => Frame;
        public int Count => 1;
        public int SelectedIndex { get; set; }
        public int SelectedChannelIndex { get; set; }
        public bool UseIRIGBTime { get; set; }
        public LoadParameters LoadParameters { get; set; }
        public string Identity => "Test";
        public string SingleFrameExtensions => "";
        public string MultiFrameExtensions => "";
        public XElement MetaData() => null;
        /// <summary>
        /// Handlers are accepted and dropped, so subscribing is harmless and the event never fires.
        /// </summary>
        public event EventHandler<EventArgs> AvailableUnitMayHaveChanged { add { } remove { } }
        public void Load(IntPtr buffer, int length) => throw new NotSupportedException();
        public void Load(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public void Open(Stream stream, long length, long offset) => throw new NotSupportedException();
        public void Open(Stream stream) => throw new NotSupportedException();
        public void Save(Stream stream) => throw new NotSupportedException();
        public void Save(Stream stream, XElement data) => throw new NotSupportedException();
        public void Save(Stream stream, Bitmap thumbNail) => throw new NotSupportedException();
        public void First() { }
        public void Next() { }
        public void Previous() { }
        public void Last() { }
        public void Extract(Marks[] markers, int skipCount, PresetSettings preset, Stream destination, Action<Progress> progress) => throw new NotSupportedException();
        public void Extract(Marks[] markers, int skipCount, PresetSettings preset, Stream destination, Action<Progress> progress, Rectangle cropRect) => throw new NotSupportedException();
        public void CancelSavingOperation() { }
        public void LockWrite() { }
        public void UnlockWrite() { }
        public void Lock() { }
        public void Unlock() { }
        public bool UpdateBackBuffer(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public void Swap() { }
        public void LoadMetaData(IFrame frame) { }
        public void LoadMetaData(IFrame frame, LoadParameters loadParameters) { }
        public void Dispose() { }
    }
}
