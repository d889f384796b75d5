/*
 * Lists seven temperature and signal units, with Unknown as the last.
 */
using System.Linq.Expressions;
using Atlas = Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public enum Temperature
    {
        Kelvin, Celsius, Fahrenheit, Signal, ObjectSignal, Radiance, Unknown
    }
}
