/*
 * Chooses a view model for an image, isotherm or alarm from its runtime type. Each method returns
 * null when no listed type matches, which includes a null argument, because "is" is false for
 * null.
 */
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Alarms;
using Valvobex.Atlas.Image.Isotherms;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    static class ViewModelFactory
    {
        public static ImageViewModel GetImageViewModel(ImageBase image)
        {
            if (image is ThermalImage)
            {
                ThermalImage thermalImage = image as ThermalImage;
                // A thermal image with fusion data gets the fusion view model; the plain thermal
                // view model is only used when Fusion is null.
                if (thermalImage.Fusion != null)
                {
                    return new FusionImageViewModel(thermalImage);
                }
                return new ThermalImageViewModel(thermalImage);
            }
            if (image is VisualImage)
            {
                return new VisualImageViewModel(image as VisualImage);
            }
            return null;
        }

        /// <summary>
        /// Maps above, below and interval isotherms to their view models.
        /// </summary>
        public static IsothermViewModel2 GetIsothermViewModel(Isotherm isotherm)
        {
            if (isotherm is IsothermAbove)
            {
                return new AboveIsothermViewModel(isotherm as IsothermAbove);
            }
            if (isotherm is IsothermBelow)
            {
                return new BelowIsothermViewModel(isotherm as IsothermBelow);
            }
            if (isotherm is IsothermInterval)
            {
                return new IntervalIsothermViewModel(isotherm as IsothermInterval);
            }
            return null;
        }

        /// <summary>
        /// Only humidity and insulation alarms get a view model; any other alarm yields null.
        /// </summary>
        public static AlarmViewModel GetAlarmViewModel(Alarm alarm)
        {
            if (alarm is HumidityAlarm)
            {
                return new HumidityAlarmViewModel(alarm as HumidityAlarm);
            }
            if (alarm is InsulationAlarm)
            {
                return new InsulationAlarmViewModel(alarm as InsulationAlarm);
            }
            return null;
        }
    }
}
