/*
 * Holds the fusion settings of a thermal image and can be linked to an external IFusion. While it
 * is linked, VisualImage is read from that object. Detach copies the external settings into this
 * instance and then breaks the link. The class also keeps an optional pixel source set by
 * AttachPixels, and it owns its VisualImage, which Dispose(true) releases.
 */
using Valvobex.IRSdk;
using Valvobex.IRSdk.IO;
using System;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class Fusion : IFusion2, IDisposable
    {
        private unsafe Valvobex.IRSdk.IImage* _image;
        private unsafe Valvobex.IRSdk.IIRImageIO* _io;
        private VisualImage _visualImage;
        private IFusion _externalFusion;
        private IPixels _attachPix;
        private ushort firstFusionX;
        private ushort lastFusionX;
        private ushort firstFusionY;
        private ushort lastFusionY;
        private ushort swapPattern;
        private byte colorMode;
        private byte useBlending;
        private float blend;
        private int fusionLevel;
        private uint fusionSpan;
        private byte fusionMode;
        private byte useLevelSpan;
        private float hcfAlpha;

        /// <summary>
        /// Disposes the visual image if it implements IDisposable, then drops the reference so a
        /// second call does nothing.
        /// </summary>
        void DisposeVisualImage()
        {
            if (_visualImage != null)
            {
                IDisposable disp = _visualImage as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
                _visualImage = null;
            }
        }

        public virtual IPixels VisualImage
        {
            get
            {
                // The cast to object makes this a plain reference null check that bypasses any
                // overloaded == operator.
                if ((object)this
                    ._externalFusion != null)
                {
                    return this
                        ._externalFusion
                        .VisualImage;
                }
                else
                {
                    return _visualImage;
                }
            }
        }

        public virtual void Attach(IFusion fusion)
        {
            _externalFusion = fusion;
        }

        /// <summary>
        /// The locals below are written back only when an external object was attached. With
        /// nothing attached, their defaults are never applied and no setting of this instance
        /// changes.
        /// </summary>
        public virtual void Detach()
        {
            FusionMode mode = FusionMode.None;
            FusionLevelSpanMode levelSpanMode = FusionLevelSpanMode.None;
            double thresholdMax = 0;
            double thresholdMin = 0;
            bool useBlending = false;
            double blending = 50;
            ColorMode colorMode = ColorMode.FusionColorMonochrome;
            float alpha = 2;
            bool connected = false;

            IFusion externalFusion = _externalFusion;
            if ((object)externalFusion != null)
            {
                mode = externalFusion.Mode;
                levelSpanMode = _externalFusion.LevelSpanMode;
                thresholdMax = _externalFusion.ThresholdMax;
                thresholdMin = _externalFusion.ThresholdMin;
                useBlending = _externalFusion.UseBlending;
                blending = _externalFusion.Blending;
                colorMode = _externalFusion.ColorMode;
                alpha = _externalFusion.Alpha;
                connected = true;
            }

            // The link is cleared before the saved values are written back, so the setters below
            // run while IsAttached is false.
            _externalFusion = null;

            if (connected)
            {
                Mode = mode;
                // The level/span mode, the minimum and the maximum are applied together in one
                // call.
                SetThreshold(levelSpanMode, thresholdMin, thresholdMax);
                UseBlending = useBlending;
                Blending = blending;
                ColorMode = colorMode;
                Alpha = alpha;
            }
        }

        public virtual bool IsAttached
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _externalFusion != null;
            }
        }

        /// <summary>
        /// Stores only the reference. Neither DetachPixels nor Dispose disposes the pixel object.
        /// </summary>
        public void AttachPixels(IPixels pix)
        {
            _attachPix = pix;
        }

        public void DetachPixels()
        {
            _attachPix = null;
        }

        /// <summary>
        /// Only the managed path does any work, and a false flag releases nothing.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DisposeVisualImage();
                return;
            }
        }

        // Summary:
        //     Releases open handles
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
