using Abt.Controls.SciChart.Visuals;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    /// <summary>
    /// The chart surface the profile control draws on.
    /// </summary>
    public class ValvobexChartSurface : SciChartSurface
    {
    }
}
