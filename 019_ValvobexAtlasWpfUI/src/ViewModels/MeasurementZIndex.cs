/*
 * Fixed z-order values for measurement view models, rising from areas to lines to spots.
 */
namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public static class MeasurementZIndex
    {
        public static int Area
        {
            get { return 20000; }
        }

        public static int Line
        {
            get { return 32000; }
        }

        public static int Spot
        {
            get { return 43000; }
        }

    }
}
