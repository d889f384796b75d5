/*
 * Exposes a measurement shape's thermal distance as an editable parameter. The constructor reads
 * the shape's current distance, and accepted edits to Value are written back through
 * SetMeasurementShapeValue.
 */
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class DistanceParameter : Parameter
    {
        #region Ctor

        public DistanceParameter()
            : base(new LocText("Common_Distance").GetLocalizedObject())
        {
            // Uses the full double range, so the Value setter's range check accepts any finite
            // distance, and only near-equal values are ignored.
            Min = double.MinValue;
            Max = double.MaxValue;
        }

        public DistanceParameter(MeasurementShape measurementShape)
            : this()
        {
            if (measurementShape == null)
                return;

            MeasurementShape=measurementShape;
            // Writes the field rather than Value, so loading the shape's distance neither writes
            // it back nor raises ValueChanged.
            _value = measurementShape.ThermalParameters.Distance;
        }

        #endregion //Ctor

        protected override void SetMeasurementShapeValue(double value)
        {
            if (MeasurementShape==null)
                return;
            
            MeasurementShape.ThermalParameters.Distance = value;
        }

    }
}
