/*
 * Lists connection kinds, from TCP at zero to SILICON_ME at five.
 */
namespace Valvobex.Cronos.Net.Communication {
    public enum ConnectionMode {
        TCP = 0,
        CAPTURE_DEVICE = 1,
        IMPEREX_CAMLINK = 2,
        CORECO_CAMLINK = 3,
        PLEORA_EBUS = 4,
        SILICON_ME = 5
    }
}
