using System;
using System.Drawing;
using System.IO;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats.Properties;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Holder of "IR-Image" Data loaded by the format specified.
    ///
    /// </summary>
    public interface IContainerFormat : IFormat
    {
        /// <summary>
        /// Extended data is keyed by Guid, so every key must be unique among the users of one
        /// container.
        /// </summary>
        void SetExtendedData(Guid key, System.Xml.Linq.XElement data);

        void GetExtendedData(Guid key, out System.Xml.Linq.XElement data);

        /// <summary>
        /// The layout is returned through the out parameter, keyed like the extended data.
        /// </summary>
        void LoadFooter(Stream destination, Guid key, out System.Xml.Linq.XElement layout);

        /// <summary>
        ///		Saves a resource container to a stream.
        ///	</summary>
        ///<param name="destination">
        ///		Destination stream to save to.
        ///	</param>	 
        void SaveFooter(Stream destination);

        /// <summary>
        /// Sets the reference to the implementation using this instance.
        /// </summary>
        /// <param name="format"></param>
        void SetInternalFormat(IFormat format);
    }

    /// <summary>
    /// Reader and writer for one IR file format, single or multi frame. Frame follows
    /// SelectedIndex, and First, Next, Previous and Last move it.
    /// </summary>
    public interface IFormat : IDisposable
    {
        string Identity { get; }
        System.Xml.Linq.XElement MetaData();

        /// <summary>
        /// Loads from unmanaged memory of the given length.
        /// </summary>
        void Load(IntPtr buffer, int length);
        void Load(byte[] buffer, int offset, int count);

        /// <summary>
        /// Reads only the region starting at offset and spanning length bytes, so one stream can
        /// hold several embedded files.
        /// </summary>
        void Open(Stream stream, long length, long offset);

        /// <summary>
        ///		Opens a file
        ///	</summary>
        ///	<param name="stream">
        ///		Source stream to open from.
        ///	</param>    
        void Open(Stream stream);

        void Save(Stream stream);
        /// <summary>
        /// Writes the given XML as metadata along with the image.
        /// </summary>
        void Save(Stream stream, System.Xml.Linq.XElement data);

        void Save(Stream stream, Bitmap thumbNail);

        void First();
        void Next();
        void Previous();
        void Last();

        /// <summary>
        /// Frame index from 0 up to Count minus 1.
        /// </summary>
        int SelectedIndex { get; set; }
        int Count { get; }
        IFrame Frame { get; }

        IFrame this[int i] { get; }

        LoadParameters LoadParameters { get; set; }

        /// <summary>
        /// Picks the channel within a frame, separate from the frame index.
        /// </summary>
        int SelectedChannelIndex { get; set; }
        bool UseIRIGBTime { get; set; }

        /// <summary>
        /// Writes the marked frames to destination, skipping skipCount frames between samples and
        /// reporting through progress.
        /// </summary>
        void Extract(Marks[] markers, int skipCount, PresetSettings preset, Stream destination,
            Action<Progress> progress);

        void Extract(
            Marks[] markers, 
            int skipCount, 
            PresetSettings preset, 
            Stream destination, 
            Action<Progress> progress, 
            Rectangle cropRect);

        void CancelSavingOperation();
        /// <summary>
        /// LockWrite and UnlockWrite, like Lock and Unlock, come in pairs; keep each pair balanced.
        /// </summary>
        void LockWrite();
        void UnlockWrite();
        void Lock();
        void Unlock();

        /// <summary>
        /// Fills the back buffer; Swap then makes it the current frame, so call them in that order.
        /// </summary>
        bool UpdateBackBuffer(byte[] buffer, int offset, int count);
        void Swap();

        string SingleFrameExtensions { get; }
        string MultiFrameExtensions { get; }
        /// <summary>
        /// Raised when the set of available units may have changed, for example after a reload.
        /// </summary>
        event EventHandler<EventArgs> AvailableUnitMayHaveChanged;

        void LoadMetaData(IFrame frame);

        /// <summary>
        /// Specify which data to load as meta-data.
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="loadParameters"></param>
        void LoadMetaData(IFrame frame, LoadParameters loadParameters);
    }
}
