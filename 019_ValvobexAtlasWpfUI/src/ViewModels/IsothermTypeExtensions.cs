/*
 * Maps each IsothermType to a fixed key string: the four isotherm kinds get EDIT_ISOTHERM_ keys,
 * Humidity and Insulation get EDIT_ALARM_ keys, and None or any unlisted value yields an empty
 * string.
 */
namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public static class IsothermTypeExtensions
    {
        public static string ToFriendlyString(this IsothermType type)
        {
            string str = "";

            switch (type)
            {
                case IsothermType.Above:
                    str = "EDIT_ISOTHERM_ABOVE";
                    break;
                case IsothermType.Below:
                    str = "EDIT_ISOTHERM_BELOW";
                    break;
                case IsothermType.Interval:
                    str = "EDIT_ISOTHERM_INTERVAL";
                    break;
                case IsothermType.Custom:
                    str = "EDIT_ISOTHERM_CUSTOM";
                    break;
                case IsothermType.Humidity:
                    str = "EDIT_ALARM_HUMIDITY";
                    break;
                case IsothermType.Insulation:
                    str = "EDIT_ALARM_INSULATION";
                    break;
                case IsothermType.None:
                    str = "";
                    break;
                // Values outside the listed cases, such as an integer cast to the enum, fall back
                // to the empty string in the same way as None.
                default:
                    str = "";
                    break;
            }

            return str;
        }
    }
}
