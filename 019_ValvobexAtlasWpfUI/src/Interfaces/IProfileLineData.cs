/*
 * Describes one profile line: its list of values, a name, and its minimum, maximum and average.
 */
using System.Collections.Generic;

namespace Valvobex.Atlas.Wpf.UI.Interfaces
{
    using Valvobex.Atlas.Image;

    public interface IProfileLineData
    {
        List<double> Values { get; }

        string Name { get; }

        double Min { get; }

        double Max { get; }

        double Average { get; }
    }
}
