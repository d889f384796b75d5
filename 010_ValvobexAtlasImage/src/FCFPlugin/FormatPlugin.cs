/*
 * Registers two format identifiers, one for FCF container files and one for plain BMP or PNG
 * images, and creates the matching wrapper for a stream or an identifier. IdentifyFormat checks
 * for BMP or PNG first, then accepts a FileStream only with an .fcf extension, and finally reports
 * the container identifier when any other registered plugin recognises the stream. Create(string)
 * returns a FormatWrapper for the container identifier and a FormatImageWrapper for every other
 * identifier.
 */
using System;
using System.IO;
using System.Linq;

using Valvobex.Cronos.IR.Formats;
using Valvobex.Atlas.Image.FCFPlugin.IO.FCF;


namespace Valvobex.Atlas.Image.FCFPlugin
{
    class FormatPlugin : IContainerFormatPlugin
    {
        private bool _isDisposed;
        private string _pluginID;
        /// <summary>
        /// Holds two entries after the split on '|': IdentifyFormat returns entry 0 for content
        /// another plugin recognises and entry 1 for BMP or PNG.
        /// </summary>
        private string[] _ID;
        /// <summary>
        /// Each split yields a one-element array, so the Length checks in the Create methods pick
        /// element 0.
        /// </summary>
        private string[] _singleFrameExtensions;
        private string[] _multiFrameExtensions;
        /// <summary>
        /// Only the most recent wrapper of each kind is kept, each new Create call replaces it, and
        /// Dispose doesn't release either.
        /// </summary>
        FormatWrapper _formatWrapper;
        FormatImageWrapper _formatImageWrapper;

        public FormatPlugin()
        {
            InitIDs();
        }

        ~FormatPlugin()
        {
            Dispose(false);
        }

        #region IFormatPlugin Members
        private void InitIDs()
        {
            _ID = "08406104-0E64-44cb-AA9C-A5D8C9E5136A;IR;FCF|2D9CA006-FA3A-4507-ACFB-0B052DBC3AC2;Visual;BMP_PLAIN".Split('|');
            _singleFrameExtensions = ".bmp".Split('|');
            _multiFrameExtensions = ".fcf".Split('|');
            // Compared with PluginIdentifier in both IdentifyFormat methods to keep this plugin
            // out of its own probe loops.
            _pluginID = "6C31E0E0-1798-42fb-840C-9B4FEF6491CC";
        }

        public bool Initialize()
        {
            return true;
        }

        public string[] Identifiers
        {
            get
            {
                return _ID;
            }
        }

        public string PluginIdentifier
        {
            get { return _pluginID; }
        }

        public string[] SingleFrameExtensions
        {
            get { return _singleFrameExtensions; }
        }

        public string[] MultiFrameExtensions
        {
            get { return _multiFrameExtensions; }
        }

        public string FriendlyName
        {
            get
            {
                return "FCF file format plugin";
            }
        }

        public string IdentifyFormat(Stream stream)
        {

            string format = string.Empty;
            if (stream == null)
            {
                return format;
            }

            //this will do that the Atlas Format Wrapper will be in back comparison to the single image plugin that is not supporting the FCF-format
            if (format == string.Empty)
            {
                // A stream that CheckFormat reports as BMP or PNG gets entry 1 even when its file
                // name ends in .fcf, since this runs before the extension check.
                if (CheckFormat.IsBMP(stream) || CheckFormat.IsPNG(stream))
                {
                    format = _ID[1];
                    return format;
                }
            }

            //this is for the protection - in case that 'IdentifyFormat' is called with the file name instead of the created file stream
            if (stream is FileStream && string.Equals(Path.GetExtension((stream as FileStream).Name), ".fcf", StringComparison.InvariantCultureIgnoreCase) == false)
            {
                return string.Empty;
            }

            // Streams other than FileStream skip the extension check and come straight here.
            // Excluding this plugin stops IdentifyFormat from calling itself, and a non-empty
            // answer from any other plugin returns this plugin's container entry, not that
            // plugin's identifier.
            foreach (IFormatPlugin plugin in FormatFactory.Instance.FormatPlugins.Where(p => p.PluginIdentifier != PluginIdentifier))
            {
                string id = plugin.IdentifyFormat(stream);
                // A probe may read from the stream, so it is rewound before the next plugin or the
                // caller uses it.
                stream.Position = 0;
                if (!string.IsNullOrEmpty(id))
                {
                    format = _ID[0];
                    return format;
                }
            }

            // Still empty when no other plugin recognised the stream.
            return format;
        }

        public IFormat Create(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }

            // Leave the ownership of the Stream to the caller.
            if (FcfBase.IsFcF(stream))
            {
                // Reached only when FcfBase.IsFcF accepts the stream; the wrapper gets an empty
                // identity and the first configured extensions, is not opened here, and null is
                // returned otherwise.
                string single = _singleFrameExtensions.Length > 0 ? _singleFrameExtensions[0] : "";
                string multi = _multiFrameExtensions.Length > 0 ? _multiFrameExtensions[0] : "";

                _formatWrapper = new FormatWrapper("", single, multi);
                return _formatWrapper;
            }
            else
            {
                return null;
            }
        }

        public IFormat CreateFormatWrapper(string id)
        {
            string single = _singleFrameExtensions.Length > 0 ? _singleFrameExtensions[0] : "";
            string multi = _multiFrameExtensions.Length > 0 ? _multiFrameExtensions[0] : "";

            _formatWrapper = new FormatWrapper(id, single, multi);
            return _formatWrapper;
        }

        public IFormat Create(string id)
        {
            string single = _singleFrameExtensions.Length > 0 ? _singleFrameExtensions[0] : "";
            string multi = _multiFrameExtensions.Length > 0 ? _multiFrameExtensions[0] : "";

            // The image identifier clears the multi-frame extension, so that FormatImageWrapper
            // gets only ".bmp".
            if (_ID[1] == id)
            {
                single = _singleFrameExtensions.Length > 0 ? _singleFrameExtensions[0] : "";
                multi = "";
            }
            // Any identifier other than entry 0, including an unknown one, falls through to a
            // FormatImageWrapper.
            if (_ID[0] == id)
            {
                _formatWrapper = new FormatWrapper(id, single, multi);
                return _formatWrapper;
            }
            else
            {
                _formatImageWrapper = new FormatImageWrapper(id, single, multi);
                return _formatImageWrapper;
            }
            
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets the flag; nothing is released, and the finalizer takes the same path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                _isDisposed = true;
            }
        }
        #endregion
    }

}
