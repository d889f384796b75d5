/*
 * Keeps a rectangle view model and the thermal image's automatic gain control region in step in
 * both directions. The constructor sets the region, turns the control on and listens to its
 * Changed event. UpdateModels pushes X, Y, Width and Height into the region, and each Changed
 * pulls the region back through UpdateViewModels. Unregister stops listening and turns the control
 * off. Dispose clears the image reference, and every override checks it first.
 */
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// The region the scale's automatic gain control is computed over, edited as a rectangle. Creating it
    /// turns the image's AGC on with this region; removing it (Unregister) turns it off.
    /// </summary>
    internal class AutoGainControlRectangle : MeasurementRectangleBaseViewModel
    {
        /// <summary>
        /// Null after Dispose; later updates and Unregister then do only the base work.
        /// </summary>
        private ThermalImage _thermalImage;

        public AutoGainControlRectangle(ThermalImage thermalImage, System.Drawing.Point topLeft, System.Drawing.Size size)
        {
            _thermalImage = thermalImage;
            SupportsCustomObjectParameters = false;
            _x = topLeft.X;
            _y = topLeft.Y;
            _width = size.Width;
            _height = size.Height;

            var agc = _thermalImage.Scale.AutoGainControl;
            agc.Rectangle = new System.Drawing.Rectangle(topLeft, size);
            agc.IsEnabled = true;
            agc.Changed += OnAutoGainControlChanged;
        }

        private void OnAutoGainControlChanged(object sender, ScaleChangedEventArgs e)
        {
            UpdateViewModels();
        }

        public override void UpdateModels()
        {
            base.UpdateModels();
            if (_thermalImage == null)
                return;

            var agc = _thermalImage.Scale.AutoGainControl;
            var rect = new System.Drawing.Rectangle(X, Y, Width, Height);
            // The region is assigned only when it differs from the view model's rectangle.
            if (agc.Rectangle != rect)
                agc.Rectangle = rect;
        }

        protected override void UpdateViewModels()
        {
            base.UpdateViewModels();
            if (_thermalImage == null)
                return;

            var rect = _thermalImage.Scale.AutoGainControl.Rectangle;
            // An empty region leaves the view model's rectangle as it is instead of collapsing it
            // to zero size.
            if (rect.IsEmpty)
                return;
            // Each property is set only when its value differs, so unchanged values are not set
            // again.
            if (X != rect.X)
                X = rect.X;
            if (Y != rect.Y)
                Y = rect.Y;
            if (Width != rect.Width)
                Width = rect.Width;
            if (Height != rect.Height)
                Height = rect.Height;
        }

        public override void Unregister()
        {
            base.Unregister();
            if (_thermalImage == null)
                return;

            var agc = _thermalImage.Scale.AutoGainControl;
            // Unsubscribing before turning the control off means any Changed raised by that no
            // longer reaches this view model.
            agc.Changed -= OnAutoGainControlChanged;
            agc.IsEnabled = false;
        }

        public override void Dispose()
        {
            base.Dispose();
            _thermalImage = null;
        }
    }
}
