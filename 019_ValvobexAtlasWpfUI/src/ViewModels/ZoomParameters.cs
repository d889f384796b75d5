using System.Windows;
using Valvobex.Atlas.Wpf.UI.Controls;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// How an image is zoomed: the kind of view, the scale (for an explicit zoom), the point zoomed about
    /// (NaN for none) and whether it is the original size. Compared by value.
    /// </summary>
    public class ZoomParameters
    {
        public static readonly ZoomParameters Default = new ZoomParameters { ViewKind = ZoomViewKind.Fit };

        public ZoomParameters()
        {
            Scale = 1;
            Position = new Point(double.NaN, double.NaN);
        }

        public bool IsOriginal { get; set; }

        public Point Position { get; set; }

        public double Scale { get; set; }

        public ZoomViewKind ViewKind { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as ZoomParameters;
            return other != null && other.IsOriginal == IsOriginal && other.Position.Equals(Position)
                && other.Scale.Equals(Scale) && other.ViewKind == ViewKind;
        }

        public override int GetHashCode()
        {
            return ViewKind.GetHashCode() ^ Scale.GetHashCode() ^ Position.GetHashCode() ^ IsOriginal.GetHashCode();
        }
    }
}
