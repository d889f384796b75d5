/*
 * Describes the overlay pixels of an IR image. PixelFormat and PixelMask come from an attached
 * external IPixels when one is set. Otherwise the overlay reports 32-bit ARGB with every mask bit
 * set.
 */
using Valvobex.IRSdk;
using Valvobex.IRSdk.IO;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class IRImageOverlay : IPixels
    {
        private unsafe IIRImageIO* _iio;
        private IPixels _externalPix;

        public unsafe IRImageOverlay(IIRImageIO* irIo)
        {
            // The native IO pointer is only stored, and the overlay starts with no external
            // source.
            _iio = irIo;
            _externalPix = null;
        }

        public virtual PixelFormat PixelFormat
        {
            get
            {
                if ((object)this
                    ._externalPix != null)
                {
                    return this
                        ._externalPix
                        .PixelFormat;
                }
                return PixelFormat.Format32bppArgb;
            }
        }

        public virtual uint PixelMask
        {
            get
            {
                if ((object)this
                    ._externalPix != null)
                {
                    return this
                        ._externalPix
                        .PixelMask;
                }
                // uint.MaxValue has all 32 bits set.
                return uint.MaxValue;
            }
        }

        /// <summary>
        /// Does nothing, and is not forwarded to an attached external source either.
        /// </summary>
        public virtual void LockPixelData()
        {

        }

        public virtual void UnlockPixelData()
        {

        }

        /// <summary>
        /// Replaces any earlier source. Detach brings back the built-in format and mask.
        /// </summary>
        public virtual void Attach(IPixels pix)
        {
            _externalPix = pix;
        }

        public virtual void Detach()
        {
            _externalPix = null;
        }
    }
}
