/*
 * Looks up strings by key in the resources named after LTExtension, using the current UI culture.
 */
using System.Globalization;
using System.Resources;

namespace Valvobex.Login.Helpers
{
    public static class LTExtension
    {
        private static readonly ResourceManager resourceManager = new ResourceManager(typeof(LTExtension));

        public static string GetValue(string key)
        {
            return resourceManager.GetString(key, CultureInfo.CurrentUICulture);
        }
    }
}
