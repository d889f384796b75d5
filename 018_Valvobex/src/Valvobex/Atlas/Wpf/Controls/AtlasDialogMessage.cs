using System.Windows.Controls;
using System.Windows.Media;

namespace Valvobex.Atlas.Wpf.Controls
{
    /// <summary>
    /// Dialog content showing an icon beside a message; AtlasDialog holds its template.
    /// </summary>
    public class AtlasDialogMessage
    {
        public ControlTemplate IconTemplate { get; set; }

        public string ProblemText { get; set; }

        public Brush IconForegroundBrush { get; set; }

        public Brush IconBackgroundBrush { get; set; }
    }
}
