/*
 * Wraps a native IIRImageIO pointer as an IPixels2 image, with an optional external pixel source
 * that Attach sets and Detach clears. LockPixelData and UnlockPixelData do nothing in this class.
 */
using Valvobex.IRSdk;
using Valvobex.IRSdk.IO;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class VisualImage : IPixels2
    {
        private unsafe IIRImageIO* _iio;
        private IPixels _externalPix;

        public unsafe VisualImage(IIRImageIO* irIo)
        {
            // The pointer is only stored, and no external source is attached at first.
            _iio = irIo;
            _externalPix = null;
        }

        public virtual void LockPixelData()
        {

        }

        public virtual void UnlockPixelData()
        {

        }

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
