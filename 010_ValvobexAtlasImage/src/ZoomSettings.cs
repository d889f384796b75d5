/*
 * Exposes the zoom factor and pan offsets of the wrapped image's current frame, reading and
 * writing them through the frame's IZoomSettings when it supports them and raising ZoomChanged
 * after each accepted write.
 */
using System;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image
{
    public class ZoomSettings
    {
        private readonly IrsdkWrapper _irsdk;

        internal ZoomSettings(IrsdkWrapper image)
        {
            _irsdk = image;
        }

        public double Factor
        {
            get
            {
                // The frame is looked up on every access, so a frame swapped in the wrapper is
                // used at once; without zoom support the factor reads as 1.
                var zoomable = _irsdk.Frame as IZoomSettings;
                if (zoomable != null)
                    return zoomable.Factor;
                return 1;
            }
            set
            {
                var zoomable = _irsdk.Frame as IZoomSettings;
                // A write to a frame without zoom support is dropped and raises no event.
                if (zoomable != null)
                {
                    zoomable.Factor = value;
                    OnZoomChanged();
                }
            }
        }

        public double PanX
        {
            get
            {
                var zoomable = _irsdk.Frame as IZoomSettings;
                // Pan also falls back to 1 when the frame has no zoom support.
                return zoomable != null ? zoomable.PanX : 1;
            }
            set
            {
                var zoomable = _irsdk.Frame as IZoomSettings;
                if (zoomable != null)
                {
                    zoomable.PanX = value;
                    OnZoomChanged();
                }
            }
        }

        public double PanY
        {
            get
            {
                var zoomable = _irsdk.Frame as IZoomSettings;
                return zoomable != null ? zoomable.PanY : 1;
            }
            set
            {
                var zoomable = _irsdk.Frame as IZoomSettings;
                if (zoomable != null)
                {
                    zoomable.PanY = value;
                    OnZoomChanged();
                }
            }
        }

        internal event EventHandler<EventArgs> ZoomChanged;

        internal virtual void OnZoomChanged()
        {
            // Copying the delegate first means a handler removed after the null check cannot cause
            // a null invocation.
            var handler = ZoomChanged;
            if (handler != null) handler(this, new EventArgs());
        }
    }
}
