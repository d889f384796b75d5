/*
 * Exposes a shape's emissivity as an editable parameter limited to 0.01–1.0. It is read from the
 * shape on construction and written back on each accepted change.
 */
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class EmissivityParameter : Parameter
    {
        #region Ctor

        public EmissivityParameter()
            : base(new LocText("Common_Emissivity").GetLocalizedObject())
        {
            DisplayDigits = 1;
            Precision = 2;
            // The Value setter rejects edits outside 0.01–1.0. For example, 1.2 leaves the stored
            // emissivity unchanged.
            Min = 0.01;
            Max = 1.0;
        }

        public EmissivityParameter(MeasurementShape measurementShape)
            :this()
        {
            if (measurementShape == null)
                return;

            MeasurementShape=measurementShape;
            // Set through the field, so the initial load does not push the value back to the
            // shape.
            _value = measurementShape.ThermalParameters.Emissivity;
        }
        #endregion //Ctor
        protected override void SetMeasurementShapeValue(double value)
        {
            if (MeasurementShape==null)
                return;

            MeasurementShape.ThermalParameters.Emissivity = value;
        }
    }
}
