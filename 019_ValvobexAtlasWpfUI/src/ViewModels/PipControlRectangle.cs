/*
 * Edit rectangle for the fusion picture-in-picture area of a thermal image. UpdateModels writes
 * the rectangle's X, Y, Width and Height into PictureInPicture.Area. UpdateViewModels copies that
 * area back through the rectangle's properties, and a fusion parameter change also triggers that
 * copy back.
 */
using System.Drawing;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class PipControlRectangle : MeasurementRectangleBaseViewModel
    {
        /// <summary>
        /// Cleared by Dispose.
        /// </summary>
        private ThermalImage _thermalImage;

        public PipControlRectangle(ThermalImage thermalImage)
        {
            _thermalImage = thermalImage;

            SupportsCustomObjectParameters = false;

            Init();

            // Any fusion parameter change pulls the model into this rectangle; Unregister
            // removes the handler.
            _thermalImage.Fusion.ImageFusionParameterChanged += Fusion_ImageFusionParameterChanged;

            // Initial pull, so the rectangle starts at the current picture-in-picture area.
            UpdateMarkerViewModels();
            UpdateGeometryViewModels();
        }

        public override void Unregister()
        {
            base.Unregister();

            _thermalImage.Fusion.ImageFusionParameterChanged -= Fusion_ImageFusionParameterChanged;
        }

        /// <summary>
        /// Pulls the model into the view, not this rectangle into the model.
        /// </summary>
        private void Fusion_ImageFusionParameterChanged(object sender, Valvobex.Atlas.Image.Fusion.ImageFusionParametersChangedEventArgs e)
        {
            UpdateViewModels();
        }

        private void Init()
        {
            // Drawn with the area measurements, below lines and spots.
            ZIndex = MeasurementZIndex.Area;
        }

        public override void Dispose()
        {
            if (_thermalImage != null)
                _thermalImage = null;

            base.Dispose();
        }

        public override void UpdateModels()
        {
            base.UpdateModels();
            UpdateMarkerModels();
            UpdateGeometryModels();
        }

        private void UpdateMarkerModels()
        {

        }

        private void UpdateGeometryModels()
        {
            var pip = _thermalImage.Fusion.PictureInPicture;
            var area = pip.Area;

            // A new Rectangle is assigned only when some edge differs. For example, moving X from
            // 40 to 42 writes (42, Y, Width, Height).
            if (X != area.X || Y != area.Y || Width != area.Width || Height != area.Height)
                _thermalImage.Fusion.PictureInPicture.Area = new Rectangle(X, Y, Width, Height);
        }


        protected override void UpdateViewModels()
        {
            base.UpdateViewModels();
            UpdateMarkerViewModels();
            UpdateGeometryViewModels();
        }

        private void UpdateMarkerViewModels()
        {

        }

        private void UpdateGeometryViewModels()
        {
            // Returns early when Dispose has cleared the image or the image has no fusion.
            if (_thermalImage == null || _thermalImage.Fusion == null)
                return;

            var pip = _thermalImage.Fusion.PictureInPicture;
            var area = pip.Area;

            // Goes through the properties, each assigned only when it differs.
            if (X != area.X)
                X = area.X;

            if (Y != area.Y)
                Y = area.Y;

            if (Width != area.Width)
                Width = area.Width;

            if (Height != area.Height)
                Height = area.Height;
        }
    }
}
