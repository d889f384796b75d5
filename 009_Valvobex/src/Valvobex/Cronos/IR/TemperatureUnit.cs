/*
 * Lists temperature and signal units; Unknown is last (value 5), and the default zero is Celsius.
 */
namespace Valvobex.Cronos.IR
{
    public enum TemperatureUnit
    {
        Celsius,
        Fahrenheit,
        Kelvin,
        Signal,
        ObjectSignal,
        Unknown
    }
}
