using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces
{
    /// <summary>
    /// A proxy that gives the unit labels and units its values are shown in.
    /// </summary>
    public interface IWithUnits
    {
        string TemperatureUnit { get; set; }

        TemperatureUnit TemperatureUnitEnum { get; set; }

        string DistanceUnit { get; set; }

        DistanceUnit DistanceUnitEnum { get; set; }
    }
}
