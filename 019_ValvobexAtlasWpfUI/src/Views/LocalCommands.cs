/*
 * Holds three routed UI commands, each created once and exposed through a read-only static
 * property, so every binding or handler that names one refers to the same command instance.
 */
using System.Windows.Input;

namespace Valvobex.Atlas.Wpf.UI.Views
{
    internal static class LocalCommands
    {
        /// <summary>
        /// The command text and the name are the same string, and LocalCommands is given as the
        /// owner type.
        /// </summary>
        private static readonly RoutedUICommand _setLocalMarkers = new RoutedUICommand("SetLocalMarkers",
                "SetLocalMarkers", typeof (LocalCommands));

        public static RoutedUICommand SetLocalMarkers
        {
            get { return _setLocalMarkers; }
        }

        private static readonly RoutedUICommand _togglePlot = new RoutedUICommand("TogglePlot",
                "TogglePlot", typeof (LocalCommands));

        public static RoutedUICommand TogglePlot
        {
            get { return _togglePlot; }
        }

        private static readonly RoutedUICommand _setParameterValues = new RoutedUICommand("SetParameterValues",
                "SetParameterValues", typeof (LocalCommands));

        public static RoutedUICommand SetParameterValues
        {
            get { return _setParameterValues; }
        }
    }
}
