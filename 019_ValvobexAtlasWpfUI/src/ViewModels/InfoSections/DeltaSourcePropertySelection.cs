/*
 * Describes one property a delta operand can offer: the reflected property, its display title, and
 * the ValueMember a MeasurementDelta uses for it. SetValueMember derives that member from the
 * property name.
 */
using System.Reflection;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Localization;

// ReSharper disable once CheckNamespace
namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    public class DeltaSourcePropertySelection : Observable
    {
        public string PropertyTitle { get; set; }
        public PropertyInfo Property { get; set; }
        public ValueMember ValueMember { get; set; }

        /// <summary>
        /// Property must be set before the call. A name matching none of the four property names
        /// leaves ValueMember unchanged.
        /// </summary>
        public void SetValueMember()
        {
            if (Property.Name == MeasurementInfoItemViewModel.MinPropertyName)
            {
                ValueMember = ValueMember.Min;
            }
            else if (Property.Name == MeasurementInfoItemViewModel.MaxPropertyName)
            {
                ValueMember = ValueMember.Max;
            }
            else if (Property.Name == MeasurementInfoItemViewModel.AveragePropertyName)
            {
                ValueMember = ValueMember.Average;
            }
            else if (Property.Name == MeasurementInfoItemViewModel.ValuePropertyName)
            {
                ValueMember = ValueMember.Value;
            }
        }
    }
}
