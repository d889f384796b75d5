/*
 * Behaves as the base measurement view model, except that it declares custom object parameters
 * unsupported.
 */
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Measurements;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class MeasurementImageViewModel : MeasurementViewModel
    {
        public MeasurementImageViewModel(MeasurementShape measurementShape, ThermalImage thermalImage) : base(measurementShape, thermalImage)
        {
            SupportsCustomObjectParameters = false;
        }
    }
}
