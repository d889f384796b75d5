using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;

// ReSharper disable once CheckNamespace
namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    /// <summary>
    /// View model for an information item of a measurement/region that is turned off. 
    /// This is a special info item and doesn't mirror a measurement that exists in AtlasSDK-portion. 
    /// It's injected whenever an info item representing an existing measurement does not exist.
    /// </summary>
    public class DisabledMeasurementInfoItemViewModel : MeasurementInfoItemViewModel
    {
        /// <summary>
        /// Visibility and the name are set directly, because there is no property to take them
        /// from.
        /// </summary>
        public DisabledMeasurementInfoItemViewModel(
            MeasurementsSectionViewModel section,
            Image.Measurements.MeasurementShape measurement)
            : base(section, measurement, null, null)
        {
            isVisible = true;
            showMeasurementName = true;
        }

        public override string PropertyTitle
        {
            get { return LocText.GetString("Common_Off"); }
        }

        public override bool ShowMeasurementValue
        {
            get { return false; }
        }

        /// <summary>
        /// Left empty because there is no live measurement to read from.
        /// </summary>
        internal override void Update()
        {
        }
    }
}
