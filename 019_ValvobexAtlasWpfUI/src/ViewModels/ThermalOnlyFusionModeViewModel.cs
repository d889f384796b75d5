#region Using Directives
using Valvobex.Atlas.Image.Fusion;
#endregion

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// This is a ViewModel for a VALVOBEX.Atlas.Image.Fusion.ThermalOnly object
    /// </summary>
    public class ThermalOnlyFusionModeViewModel : FusionModeViewModelBase
    {
        /// <summary>
        /// This constructor initializes the ThermalOnly fusion mode
        /// </summary>
        internal ThermalOnlyFusionModeViewModel(ThermalOnly thermalOnly, FusionImageViewModel fusionImageViewModel)
            : base(thermalOnly, fusionImageViewModel)
        {
        }
    }

}
