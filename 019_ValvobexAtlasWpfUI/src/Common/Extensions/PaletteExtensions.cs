using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Valvobex.Atlas.Image.Palettes;

namespace Valvobex.Atlas.Wpf.UI.Common.Extensions
{
    /// <summary>
    /// Extension methods for valvobex.atlas.image.palettes.palette
    /// </summary>
    public static class PaletteExtensions
    {
        /// <summary>
        /// Returns a list of WPF colors for a palette
        /// </summary>
        /// <param name="palette"></param>
        /// <returns></returns>
        public static IList<Color> GetPaletteColors(this Palette palette)
        {
            // Each colour is copied into a WPF Color, keeping the alpha channel.
            return palette.PaletteColors.
                Select(color => Color.FromArgb(color.A, color.R, color.G, color.B)).ToList();
        }

        /// <summary>
        /// Gets the color representing the cold side of the palette, currently the first color but this may change for other
        /// palettes.
        /// </summary>
        /// <param name="palette"></param>
        /// <returns></returns>
        public static Color GetColdestColor(this Palette palette)
        {
            // This throws if the palette has no colours.
            var color = palette.PaletteColors.First();
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Gets the color representing the warm side of the palette, currently the last but this may change for other palettes.
        /// </summary>
        /// <param name="palette"></param>
        /// <returns></returns>
        public static Color GetWarmestColor(this Palette palette)
        {
            // This throws if the palette has no colours.
            var color = palette.PaletteColors.Last();
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }


        /// <summary>
        /// Gets a WPF brush of vetical gradient from cold to warm
        /// </summary>
        /// <param name="palette"></param>
        /// <returns></returns>
        public static Brush GetBrush(this Palette palette)
        {
            var brush = new LinearGradientBrush()
                            {
                                StartPoint = new Point(0.5, 1),
                                EndPoint = new Point(0.5, 0)
                            };
            var offset = 0.0d;

            // Offsets are spaced at 1/n and start at 0, so the last stop sits at (n-1)/n instead
            // of 1. With 4 colours they are 0, 0.25, 0.5 and 0.75.
            var stepSize = 1.0/palette.PaletteColors.Count;
            foreach (var color in palette.GetPaletteColors())
            {
                // This can be done using an enumerator, assuming that the GradientStopCollection maintains the order given to it
                var stop = new GradientStop
                               {
                                   Color = color,
                                   Offset = offset
                               };
                offset += stepSize;
                brush.GradientStops.Add(stop);
            }

            // Freezing makes the brush immutable and usable across threads.
            if (brush.CanFreeze)
            {
                brush.Freeze();
            }

            return brush;
        }
    }
}
