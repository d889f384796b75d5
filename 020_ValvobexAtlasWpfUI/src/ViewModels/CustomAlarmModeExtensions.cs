/*
 * Turns a CustomAlarmMode value into display text by looking up the localized string whose key is
 * "Common_" followed by the value's name.
 */
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public static class CustomAlarmModeExtensions
    {
        public static string ToFriendlyString(this CustomAlarmMode type)
        {
            return LocText.GetString("Common_" + type);
        }
    }
}
