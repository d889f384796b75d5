using System.Linq;

namespace Valvobex.Atlas.Wpf.UI.Helpers
{
    /// <summary>
    /// This class serves as a service class for anything that the
    /// user uses resource strings from.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Gets units.
        /// </summary>
        public static Units Units
        {
            // This returns the single shared Units instance, so every caller binds to the same
            // notifications.
            get { return Units.DataContext; }
        }
    }
}
