/*
 * Describes a profile: its lines, one temperature unit, and a scale minimum and maximum.
 */
using System.Collections.Generic;

namespace Valvobex.Atlas.Wpf.UI.Interfaces
{
    using Valvobex.Atlas.Image;

    public interface IProfileData
    {
        List<IProfileLineData> Lines { get; }

        TemperatureUnit TemperatureUnit { get; }

        double ScaleMinimum { get; }

        double ScaleMaximum { get; }
    }
}
