using System;
using System.Xml.Linq;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using Valvobex.Cronos.IR;
using Valvobex.IRSdk.IO;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class PPM_Format : IDisposable, IFormat
    {
        /// <summary>
        /// Generates when the units has changed
        /// </summary>
        virtual public event EventHandler<EventArgs> AvailableUnitsMayHaveChanged;

        private bool _disposed = false;

        private Stream _stream = null;
        private string _ID;

        /// <summary>
        /// True while the stream has not yet been turned into a frame.
        /// </summary>
        private bool _needToLoadData;

        // Getters
        private IFrame _frame;

        // Sync read/write
        private ImageSync _sync;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ID"></param>
        public PPM_Format(string ID)
        {
            // A new instance starts with no stream and a pending load, so Frame builds the image
            // only once data is supplied.
            this._disposed = false;
            this._stream = null;
            this._ID = ID;
            this._needToLoadData = true;
            this._frame = null;

            this._sync = new ImageSync();
        }


        #region Clear and Destructors

        /// <summary>
        /// Actual Clearing occurs here...
        /// </summary>
        /// <param name="disposing"></param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only a true argument disposes the frame; false only marks the object as disposed.
            if (disposing)
            {
                Clear(true);

                // Take yourself off the Finalization queue
                GC.SuppressFinalize(this);
            }
            else
            { //! Allow for only the unmanaged resources to be released
                Clear(false);
            }
        }

        #endregion

        /// <summary>
        /// Meta data
        /// </summary>
        virtual public XElement MetaData()
        {
            // PPM carries no metadata, so the element is always empty.
            return new XElement("Metadata");
        }

        /// <summary>
        /// Gets the Identity property.
        /// </summary>
        virtual public string Identity { get { return _ID; } }

        // Short Cuts
        /// <summary>
        /// Given a array of byte, load the data into a PPM_Format object
        /// </summary>
        virtual public void Load(byte[] data, int offset, int length)
        {
            try
            {
                // The MemoryStream wraps the caller's array without copying it, so changing that
                // array later changes what gets loaded. A bad offset or length throws here and is
                // swallowed, keeping the old stream.
                _stream = new MemoryStream(data, offset, length);
                _needToLoadData = true;
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Loading from a raw pointer is not supported; the call does nothing.
        /// </summary>
        virtual public void Load(IntPtr data, int length)
        {
        }

        /// <summary>
        /// Open an a IR image. Does not load data until it is needed
        /// </summary>
        virtual public void Open(Stream stream)
        {
            // Checking the format may read from the stream; non-PPM input is rejected at once
            // instead of when the frame is first read.
            if (CheckFormat.IsPPM(stream))
            {
                _stream = stream;
                _needToLoadData = true;
            }
            else
            {
                throw new NotSupportedException("Trying to open a non PPM image.");
            }
        }
        /// <summary>
        /// Open a stream with a know length and offset
        /// </summary>
        virtual public void Open(Stream stream, long length, long offset)
        {
            // A zero or negative offset leaves the position unchanged; the length argument is not
            // used.
            if (offset > 0)
            {
                stream.Position = stream.Position + offset;
            }

            Open(stream);
        }


        /// <summary>
        /// Save the PPM image to a stream; the thumbnail is not used
        /// </summary>
        /// <param name="thumbnail"></param>
        virtual public void Save(Stream stream, Bitmap thumbnail)
        {
            // The thumbnail is ignored.
            Save(stream);
        }


        /// <summary>
        /// Save the PPM image to a stream
        /// </summary>
        virtual public void Format_Save(Stream stream, XElement data)
        {
            Save(stream);
        }

        // Explicit Interface Case for IFormat.Save
        void IFormat.Save(Stream stream, XElement data)
        {
            Format_Save(stream, data);
        }


        virtual public void First()
        {
        }
        virtual public void Next()
        {
        }
        virtual public void Previous()
        {
        }
        virtual public void Last()
        {
        }
        virtual public void LockWrite()
        {
            _sync.LockWrite();
        }
        virtual public void UnlockWrite()
        {
            _sync.UnlockWrite();
        }
        virtual public void Lock()
        {
            _sync.Lock();
        }
        virtual public void Unlock()
        {
            _sync.Unlock();
        }
        [return: MarshalAs(UnmanagedType.U1)]
        virtual public bool UpdateBackBuffer(byte[] buffer, int offset, int count)
        {
            return _sync.UpdateBackBuffer(buffer, offset, count);
        }

        /// <summary>
        /// Wait for the back buffer to be unlocked and lock it for reading.  If the back 
        /// buffer is dirty, swap the buffers and reload to bring back buffer in sync 
        /// with the front buffer.
        /// 
        /// The caller must invoke Unlock when he/she is done needing access to the internal 
        /// back buffer.
        /// </summary>
        virtual public void Swap()
        {
            try
            {
                // The swap happens before the write lock is taken; a null buffer skips the reload
                // but still unlocks.
                byte[] buffer = _sync.Swap();
                _sync.LockWrite();

                if (buffer != null)
                {
                    // This only replaces the stream and marks the data stale; decoding waits until
                    // the frame is next read.
                    Load(buffer, 0, buffer.Length);
                }
            }
            finally
            {
                _sync.UnlockWrite();
            }
        }

        #region IFormat

        event EventHandler<EventArgs> IFormat.AvailableUnitMayHaveChanged
        {
            add
            {
                AvailableUnitsMayHaveChanged += value;
            }
            remove
            {
                AvailableUnitsMayHaveChanged -= value;
            }
        }

        //
        // PPM Format does not support timelines
        //
        virtual public int SelectedIndex { get { return 0; } set { } }

        virtual public int Count { get { return 1; } }

        virtual public int SelectedChannelIndex { get { return 0; } set { } }

        /// <summary>
        /// Gets the nth frame of the file
        /// </summary>
        virtual public IFrame this[int i]
        {
            get
            {
                SelectedIndex = i;
                return Frame;
            }
        }

        virtual public string SingleFrameExtensions
        {
            get
            {
                // One extension only, with no leading dot.
                return "ppm";
            }
        }

        virtual public string MultiFrameExtensions
        {
            get
            {
                return string.Empty;
            }
        }

        virtual public bool UseIRIGBTime { [return: MarshalAs(UnmanagedType.U1)] get { return false; } [param: MarshalAs(UnmanagedType.U1)] set { } }

        virtual public void LoadMetaData(IFrame frame, LoadParameters loadParameters)
        {
        }

        virtual public void LoadMetaData(IFrame frame)
        {
        }

        #endregion

        protected void Clear([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The disposed flag makes Clear run its cleanup once; later calls do nothing.
            if (!_disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // The frame is released only on an explicit dispose, never from the
                        // finalizer path, since it is a managed object.
                        System.IDisposable disposable = _frame as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                        _frame = null;
                    }
                }
                finally
                {
                    // Set in finally, so a frame whose Dispose throws is not disposed a second
                    // time.
                    _disposed = true;
                }
            }
        }

        #region IDispose implementation

        public void Dispose()
        {
            // Dispose of the managed and unmanaged resources
            Dispose(true);

            // Take yourself off the Finalization queue
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
