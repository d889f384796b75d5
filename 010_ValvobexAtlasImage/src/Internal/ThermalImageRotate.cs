/*
 * Rotates a thermal image through the format's IRotate2 interface. Before rotating it clears the
 * measurements, and afterwards it refreshes OriginalSize from the frame and raises a change event.
 */
namespace Valvobex.Atlas.Image.Internal
{
    using Cronos.IR.Formats;
    using Interfaces;

    internal class ThermalImageRotate : IRotateImage
    {
        private ThermalImage thermalImage;

        private IRotate2 Rotate2 { get; set; }

        public ThermalImageRotate(ThermalImage thermalImage)
        {
            this.thermalImage = thermalImage;

            // Rotate and Rotation need the format to implement IRotate2, because this cast yields
            // null otherwise.
            Rotate2 = thermalImage.IrsdkWrapper.Format as IRotate2;
        }

        #region IRotate

        public void Rotate(double deg)
        {
            thermalImage.Measurements.Clear();
            Rotate2.Rotate(deg);
            // Need to update size if a 90 deg angle
            thermalImage.OriginalSize = new System.Drawing.Size(thermalImage.IrsdkWrapper.Frame.Width, thermalImage.IrsdkWrapper.Frame.Height);

            // The event is raised after the size update, so listeners see the new dimensions.
            thermalImage.OnChanged(new ImageChangedEventArgs());
        }

        public double Rotation 
        { 
            get 
            { 
                return Rotate2.Rotation; 
            } 
        }
        
        #endregion
    }
}
