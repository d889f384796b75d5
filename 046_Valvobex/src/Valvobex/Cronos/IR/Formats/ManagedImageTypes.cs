/*
 * Wraps a native FFF image object in a disposable managed class. Derived classes set the native
 * pointer fff_. Crop, rotation, sketch and YCbCr members pass that pointer to ManagedFFF
 * functions, and the rotation and crop members throw InvalidOperationException while it is null. A
 * separate IFormat object, supplied through SetIFormat, provides the formatted output bytes and
 * the palette lookup. Dispose goes through Clear, which marks the object disposed and drops the
 * format reference.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Valvobex.Cronos.IR;
using Valvobex.IRSdk;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Parameters used to create an image
    /// </summary>
    public class ImageParams
    {
        public int NormOffset;
    }

    public partial class ManagedFffBase : IDisposable
    {
        protected Boolean _disposed;
        /// <summary>
        /// Set only through SetIFormat. GetFormattedFff and GetValueFromPaletteIndex read it, and
        /// Clear resets it to null.
        /// </summary>
        protected IFormat format_;
        /// <summary>
        /// Native object used by every forwarding call below; ManagedSeq.Open points it at its own
        /// native sequence.
        /// </summary>
        protected unsafe FffBase* fff_;
        protected Boolean isYCbCrEnabled_;

        public unsafe ManagedFffBase()
        {
            format_ = null;
            fff_ = null;
            // YCbCr starts enabled; DisableYCbCr and EnableYCbCr update this flag even when no
            // native object exists.
            isYCbCrEnabled_ = true;
        }

        /// <summary>
        /// Gets the processed file data.
        /// </summary>
        public byte[] GetFormattedFff()
        {
            IFormat formatObject = format_;
            // With no format object set there is no output, so null is returned; a format that
            // does not implement IFormat3 makes the cast throw InvalidCastException.
            if (formatObject != null)
            {
                return ((IFormat3)formatObject).GetFormattedImageData();
            }
            return null;
        }

        /// <summary>
        /// The name 016 calls for the formatted file data.
        /// </summary>
        public byte[] GetValvobexFileFormat()
        {
            return GetFormattedFff();
        }

        /// <summary>
        /// Marks the object disposed and drops the format reference; ManagedSeq declares its own
        /// Clear, which closes its stream before calling this one.
        /// </summary>
        protected void Clear(bool disposing)
        {
            _disposed = true;
            format_ = null;
        }

        public unsafe float GetRotation()
        {
            if (fff_ == null)
                throw new System.InvalidOperationException("No FFF loaded");
            float result = ManagedFFF.fff_GetRotation(fff_);
            // Keeps this wrapper reachable until the native call has returned, so the object
            // cannot be collected while fff_ is still in use; the forwarding members below end the
            // same way.
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Gets whether the FFF is non-cropped.
        /// </summary>
        public unsafe Boolean IsCropped
        {
            get
            {
                if (fff_ == null)
                    throw new System.InvalidOperationException("No FFF loaded");
                Boolean result = ManagedFFF.fff_IsCropped(fff_);
                System.GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe void SetCrop(Rectangle roi)
        {
            if (fff_ == null)
                throw new System.InvalidOperationException("No FFF loaded");
            ManagedFFF.fff_SetCrop(fff_, roi.X, roi.Y, roi.Width, roi.Height, false);
            System.GC.KeepAlive(this);
        }

        public unsafe void ResetCrop()
        {
            if (fff_ == null)
                throw new System.InvalidOperationException("No FFF loaded");
            ManagedFFF.fff_ResetCrop(fff_);
            System.GC.KeepAlive(this);
        }

        public void SetIFormat(IFormat format)
        {
            format_ = format;
        }

        /// <summary>
        /// Remove all specified tags from the file.
        /// </summary>
        /// <param name="tags"></param>
        public unsafe void RemoveTags(System.Collections.Generic.List<Int16> tags)
        {
            // Each listed tag is written with the value 0 through fff_SetTag; an empty list makes
            // no native call.
            for (int i = 0; i < tags.Count; i++)
            {
                ManagedFFF.fff_SetTag(fff_, tags[i], 0);
            }
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Gets or sets whether the sketch is enabled.
        /// </summary>
        public unsafe Boolean IsSketchEnabled
        {
            get
            {
                Boolean result = ManagedFFF.fff_IsSketchEnabled(fff_);
                System.GC.KeepAlive(this);
                return result;
            }

            set
            {
                ManagedFFF.fff_SetSketchEnabled(fff_, value);
                System.GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Remove the transparent picture-in-picture image.
        /// </summary>
        public unsafe void RemoveSketchImage()
        {
            ManagedFFF.fff_RemoveSketchImage(fff_);
            System.GC.KeepAlive(this);
        }

        public double GetValueFromPaletteIndex(int index)
        {
            // format_ must already be set through SetIFormat, otherwise reading Frame throws
            // NullReferenceException; a frame without IPalette2 yields 0.0 instead of an error.
            IPalette2 pal2f = format_.Frame as IPalette2;
            if (pal2f != null)
            {
                return pal2f.GetValueFromPaletteIndex(index);
            }
            return 0.0;
        }

        /// <summary>
        /// Disables YCbCr color representation for the fff, turning the image grayscale
        /// </summary>
        public unsafe void DisableYCbCr()
        {
            // The flag is set before the null check, so the choice is recorded even when no native
            // object exists yet.
            isYCbCrEnabled_ = false;
            if (fff_ != null)
            {
                ManagedFFF.fff_DisableYCbCr(fff_);
            }
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Enables YCbCr color representation for the file (this is the default state)
        /// </summary>
        public unsafe void EnableYCbCr()
        {
            isYCbCrEnabled_ = true;
            if (fff_ != null)
            {
                ManagedFFF.fff_EnableYCbCr(fff_);
            }
            System.GC.KeepAlive(this);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            if (disposing)
            {
                this.Clear(disposing);
                GC.SuppressFinalize(this);
            }
            else
            {
                this.Clear(disposing);
            }
        }
    }
}
