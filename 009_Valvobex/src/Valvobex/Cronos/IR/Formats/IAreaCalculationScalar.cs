/*
 * Groups settable scalars for an area calculation: distance, X and Y, a validity flag,
 * ValiedRadius, AreaM2, Fov and object distance.
 */
namespace Valvobex.Cronos.IR.Formats
{
    public interface IAreaCalculationScalar
    {
        float AreaDistance { get; set; }
        short AreaX { get; set; }
        short AreaY { get; set; }
        bool Valid { get; set; }
        short ValiedRadius { get; set; }
        float AreaM2 { get; set; }
        float Fov { get; set; }
        float ObjectDistance { get; set; }
    }
}
