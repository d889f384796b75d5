/*
 * Enumerates Camlink modes Base through Full, with zero reserved for Unknown.
 */
namespace Valvobex.Cronos.Net.Communication {
    public enum CamlinkMode {
        Base = 1,
        Dual = 2,
        Medium = 3,
        Full = 4,
        Unknown = 0
    }
}
