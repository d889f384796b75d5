/*
 * Names the DLL for the discovery and wrapper groups; both constants hold the same file name.
 */
namespace Valvobex.Atlas.Gigevision
{
    internal static class CLibSettingsSpinnakerDiscovery
    {
        public const string Name = "Valvobex.Atlas.SpinnakerWrapper.dll";
    }

    internal static class CLibSettingsSpinnakerWrapper
    {
        public const string Name = "Valvobex.Atlas.SpinnakerWrapper.dll";
    }
}
