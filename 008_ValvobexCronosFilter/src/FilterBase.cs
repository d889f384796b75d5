using System;
using System.Drawing;
using System.Xml.Linq;
using Valvobex.Cronos.IR.Formats;
using PixelFormat = Valvobex.Cronos.IR.Formats.PixelFormat;

namespace Valvobex.Cronos.Filter
{
    /// <summary>
    /// What every filter of this assembly shares: flags, events, the output buffer (internal or
    /// attached) and the Update sequence. Process does the filter's own work.
    /// </summary>
    public abstract class FilterBase : IFilter
    {
        private bool _isDisposed;
        /// <summary>
        /// Starts true, so a new filter reports dirty until its first Update.
        /// </summary>
        private bool _isDirty = true;
        private bool _active = true;
        private Image _outputImage;
        private IPixels _externalOutputBuffer;
        private readonly Guid _uniqueId;

        protected FilterBase(string friendlyName, Guid identifier, FilterType type, PixelFormat pixelFormatIn, PixelFormat pixelFormatOut)
        {
            FriendlyName = friendlyName;
            _uniqueId = identifier;
            Type = type;
            PixelFormatIn = pixelFormatIn;
            PixelFormatOut = pixelFormatOut;
        }

        /// <summary>
        /// The finalizer path passes false, so managed members are left alone.
        /// </summary>
        ~FilterBase()
        {
            Dispose(false);
        }

        public FilterClassification Classification
        {
            get { return FilterClassification.Undefined; }
        }

        public FilterType Type { get; private set; }

        public string FriendlyName { get; private set; }

        public Guid Identifier
        {
            get { return _uniqueId; }
        }

        /// <summary>
        /// The parameter element holds no child elements.
        /// </summary>
        public XElement Parameters
        {
            // Each get returns a new empty element, and the setter discards what it is given.
            get { return new XElement(XNames.FiltersParametersXName); }
            set { }
        }

        public bool IsLinear
        {
            get { return false; }
        }

        public PixelFormat PixelFormatIn { get; private set; }

        public PixelFormat PixelFormatOut { get; private set; }

        public bool IsDirty
        {
            get { return Active && _isDirty; }
            set
            {
                // Dirty is raised only on the change from false to true. Setting true while
                // already dirty raises nothing.
                if (_isDirty != value)
                {
                    _isDirty = value;
                    if (_isDirty)
                        OnEvent(Dirty);
                }
            }
        }

        public IPixels Image
        {
            // An attached buffer takes precedence over the internal image.
            get { return _externalOutputBuffer ?? _outputImage; }
        }

        public bool Active
        {
            get { return _active; }
            set
            {
                if (_active != value)
                {
                    _active = value;
                    // Activating marks the filter dirty and raises Dirty. Deactivating clears the
                    // flag without an event.
                    IsDirty = value;
                }
            }
        }

        public bool IsBuffering
        {
            get { return false; }
        }

        public void AttachOutputImage(IPixels outputImage)
        {
            if (_externalOutputBuffer != outputImage)
            {
                _externalOutputBuffer = outputImage;
                IsDirty = true;
            }
        }

        public void DetachOutputImage()
        {
            if (_externalOutputBuffer != null)
            {
                _externalOutputBuffer = null;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Output size for the given input; the input's size unless the filter changes it.
        /// </summary>
        protected virtual Size OutputSize(IPixels inputImage)
        {
            return new Size(inputImage.Width, inputImage.Height);
        }

        /// <summary>
        /// Output format for the given input; geometric filters keep the input's format.
        /// </summary>
        protected virtual PixelFormat OutputFormat(IPixels inputImage)
        {
            return PixelFormatOut;
        }

        /// <summary>
        /// Writes the output. Input and output are locked and never the same buffer.
        /// </summary>
        protected abstract void Process(IFrame frame, IPixels inputImage, IPixels outputImage);

        /// <summary>
        /// True where the filter writes over its input buffer instead of a separate output.
        /// </summary>
        protected virtual bool InPlace
        {
            get { return false; }
        }

        public virtual IPixels Update(ref IFrame frame, IPixels inputImage)
        {
            // An inactive filter hands back its input unchanged, raises no event and leaves the
            // dirty flag as it is.
            if (!Active)
                return inputImage;

            if (inputImage == null)
                throw new ArgumentException("inputImage");

            var size = OutputSize(inputImage);
            IPixels output;
            if (InPlace)
                output = inputImage;
            else if (_externalOutputBuffer != null)
                output = _externalOutputBuffer;
            else
            {
                // The internal image is recreated only when the format changes; size changes go
                // through SetSize below.
                if (_outputImage == null || _outputImage.PixelFormat != OutputFormat(inputImage))
                {
                    if (_outputImage != null)
                        _outputImage.Dispose();
                    _outputImage = new Image(size, OutputFormat(inputImage));
                }
                output = _outputImage;
            }

            // Where input and output are one buffer (in place, or a buffer attached to several
            // filters in turn), the filter reads from a copy.
            Image copy = null;
            IPixels source = inputImage;
            if (ReferenceEquals(output, inputImage))
            {
                copy = new Image(new Size(1, 1), inputImage.PixelFormat);
                copy.Attach(inputImage);
                source = copy;
            }

            try
            {
                // Resizing comes after the copy is made, so the copy still holds the input's
                // pixels when output and input are one buffer.
                if (output.Width != size.Width || output.Height != size.Height)
                    output.SetSize(size.Width, size.Height);

                // Only a source that is the caller's own buffer is locked here; the copy is not.
                if (copy == null)
                    source.LockPixelData();
                output.LockPixelData();
                try
                {
                    Process(frame, source, output);
                }
                finally
                {
                    // Unlocking runs even when Process throws.
                    output.UnlockPixelData();
                    if (copy == null)
                        source.UnlockPixelData();
                }
            }
            finally
            {
                if (copy != null)
                    copy.Dispose();
            }

            // The dirty flag is cleared and Updated raised only after Process returns. If Process
            // throws, the filter stays dirty.
            IsDirty = false;
            OnEvent(Updated);
            return output;
        }

        /// <summary>
        /// Fills each output pixel from the input pixel that map gives (nearest neighbour); pixels
        /// mapped outside the input become 0. 24- and 32-bit pixels convert into each other.
        /// </summary>
        protected static unsafe void Resample(IPixels src, IPixels dst, Func<int, int, Point> map)
        {
            int sb = Filter.Image.BytesPerPixel(src.PixelFormat);
            int db = Filter.Image.BytesPerPixel(dst.PixelFormat);
            byte* s0 = (byte*)src.PixelData;
            byte* d0 = (byte*)dst.PixelData;
            // Every output pixel is visited, so the output size decides the work. map receives
            // output coordinates and returns input coordinates.
            for (int y = 0; y < dst.Height; y++)
            {
                for (int x = 0; x < dst.Width; x++)
                {
                    Point p = map(x, y);
                    byte* d = d0 + y * dst.Stride + x * db;
                    if (p.X < 0 || p.Y < 0 || p.X >= src.Width || p.Y >= src.Height)
                    {
                        for (int i = 0; i < db; i++)
                            d[i] = 0;
                        continue;
                    }
                    byte* s = s0 + p.Y * src.Stride + p.X * sb;
                    if (sb == db)
                    {
                        for (int i = 0; i < db; i++)
                            d[i] = s[i];
                    }
                    else
                    {
                        // Between 3- and 4-byte pixels only the first three bytes are copied, and
                        // a 4-byte destination gets 255 in its fourth byte.
                        d[0] = s[0];
                        d[1] = s[1];
                        d[2] = s[2];
                        if (db == 4)
                            d[3] = 255;
                    }
                }
            }
        }

        public event EventHandler<FilterEventArgs> Updated;

        public event EventHandler<FilterEventArgs> Dirty;

        private void OnEvent(EventHandler<FilterEventArgs> handler)
        {
            if (handler != null)
                handler(this, new FilterEventArgs(this));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                // An attached external buffer is never disposed here; only the internal image is.
                if (disposing && _outputImage != null)
                {
                    _outputImage.Dispose();
                    _outputImage = null;
                }
                _isDisposed = true;
            }
        }
    }
}
