/*
 * Exposes a shape's reflected temperature as an editable parameter with an unbounded range. It is
 * loaded from the shape on construction and written back on each accepted change.
 */
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class ReflectedTemperatureParameter : Parameter
    {
        #region Ctor

        public ReflectedTemperatureParameter()
            : base(new LocText("Fields_ReflectedTemperature").GetLocalizedObject())
        {
            // Uses the full double range, so the range check accepts any finite temperature.
            Min = double.MinValue;
            Max = double.MaxValue;
        }

        public ReflectedTemperatureParameter(MeasurementShape measurementShape)
            : this()
        {
            if (measurementShape == null)
                return;

            MeasurementShape = measurementShape;

            // Set through the field, so loading neither writes back nor raises ValueChanged.
            _value = measurementShape.ThermalParameters.ReflectedTemperature;
        }

        #endregion //Ctor
        protected override void SetMeasurementShapeValue(double value)
        {
            if (MeasurementShape==null)
                return;

            MeasurementShape.ThermalParameters.ReflectedTemperature = value;
        }
    }
}
