using System;
using System.Collections.Generic;
using System.Windows.Media;
using Valvobex.Atlas.Image.Isotherms;

namespace Valvobex.Atlas.Wpf.UI.Helpers
{
    /// <summary>
    /// Base class for isotherm fill.
    /// </summary>
    public class IsothermFill
    {
        /// <summary>
        /// Gets the fill brush.
        /// </summary>
        /// <value>The fill brush.</value>
        public Brush FillBrush { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IsothermFill" /> class.
        /// </summary>
        /// <param name="brush">The fill brush.</param>
        public IsothermFill(Brush brush)
        {
            this.FillBrush = brush;
        }
    }

    /// <summary>
    /// Fill an isotherm with a solid color
    /// </summary>
    public class IsothermSolidFill : IsothermFill
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IsothermSolidFill" /> class.
        /// </summary>
        /// <param name="brush">The fill brush.</param>
        public IsothermSolidFill(Brush brush)
            : base(brush)
        {
        }
    }

    /// <summary>
    /// Fill an isotherm with contrast
    /// </summary>
    public class IsothermContrastFill : IsothermFill
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IsothermContrastFill" /> class.
        /// </summary>
        /// <param name="brush">The fill brush.</param>
        public IsothermContrastFill(Brush brush)
            : base(brush)
        {
        }
    }

    /// <summary>
    /// Handles isotherm markings and fills
    /// </summary>
    public static class ColorizationHelpers
    {
        /// <summary>
        /// isotherm opacity 
        /// </summary>
        public static readonly double ContrastIsothermOpacity = .75;

        /// <summary>
        /// Built lazily on first access without locking, so it is meant for single-thread use, such
        /// as the UI thread.
        /// </summary>
        private static List<IsothermSolidFill> _predefinedSolidColors = null;

        /// <summary>
        /// checks that color1 has the same RGB values as color2 
        /// within tolerance.
        /// 
        /// Doesn't check the Alpha value on the color, only red, 
        /// green, and blue.
        /// 
        /// Eg brown and reddishbrown would typcially fuzzy equals.
        /// </summary>
        /// <param name="color1"></param>
        /// <param name="color2"></param>
        /// <param name="tolerance">how much each R,G,B can vary on a scale of 0 thru 255</param>
        /// <returns></returns>
        public static bool FuzzyEquals(this System.Windows.Media.Color color1,
            System.Windows.Media.Color color2, uint tolerance)
        {
            // Byte fields are promoted to int before subtracting, so the difference can be
            // negative and Abs is needed. For example, R 120 against 130 with tolerance 10 still
            // counts as equal.
            if (Math.Abs(color1.R - color2.R) > tolerance)
            {
                return false;
            }
            if (Math.Abs(color1.G - color2.G) > tolerance)
            {
                return false;
            }
            if (Math.Abs(color1.B - color2.B) > tolerance)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A list of predefined IsoThermFills, to be used by the UI
        /// </summary>
        public static List<IsothermSolidFill> PredefinedSolidColors
        {
            get
            {
                // Every caller shares the same list and brush instances, so changes made by one
                // caller are seen by all the others.
                if (_predefinedSolidColors == null)
                {
                    // This is the order the UI offers the colours in; entries are referred to by
                    // their position in the list.
                    _predefinedSolidColors = new List<IsothermSolidFill>()
                   {
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(255, 0, 0))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(255, 0, 255))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(0, 0, 255))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(0, 255, 255))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(0, 128, 0))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(255, 255, 0))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(128, 128, 128))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(196, 2, 2))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(232, 114, 178))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(35, 165, 213))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(143, 223, 255))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(153, 204, 0))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(255, 136, 0))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(255, 255, 255))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(121, 0, 0))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(223, 0, 111))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(0, 74, 128))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(0, 255, 100))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(0, 255, 0))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(242, 108, 0))),
                        new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(34, 34, 34))),
                    };
                }
                return _predefinedSolidColors;
            }
        }

        /// <summary>
        /// Convert contrast color of isotherm to brush.
        /// </summary>
        /// <param name="color">The <see cref="ContrastColor"/> to convert to a <see cref="Brush"/></param>
        /// <returns></returns>
        public static Brush ConvertContrastColorToBrush(ContrastColor color)
        {
            // Covers seven ContrastColor values. Any other value throws, so adding an enum member
            // means adding a branch here and in the reverse conversion below.
            if (color == ContrastColor.Blue)
            {
                return Brushes.Blue;
            }

            if (color == ContrastColor.Cyan)
            {
                return Brushes.Cyan;
            }

            if (color == ContrastColor.Gray)
            {
                return Brushes.Gray;
            }

            if (color == ContrastColor.Green)
            {
                return Brushes.Green;
            }

            if (color == ContrastColor.Magenta)
            {
                return Brushes.Magenta;
            }

            if (color == ContrastColor.Red)
            {
                return Brushes.Red;
            }

            if (color == ContrastColor.Yellow)
            {
                return Brushes.Yellow;
            }

            throw new ArgumentOutOfRangeException("Unsupported Contrast color");
        }

        /// <summary>
        /// Converts the color of the brush to a ContrastColor  
        /// Only the Brush.Colors are valid for evaluation.
        /// </summary>
        /// <param name="brush">The brush.</param>
        public static ContrastColor ConvertBrushToContrastColor(Brush brush)
        {
            // The cast throws InvalidCastException for a brush that is not a SolidColorBrush.
            // Matching is exact on all four channels, alpha included, so a brush with changed
            // opacity is rejected.
            SolidColorBrush solidBrush = ((SolidColorBrush)brush);
            if (Colors.Green.Equals(solidBrush.Color))
            {
                return ContrastColor.Green;
            }

            if (Colors.Red.Equals(solidBrush.Color))
            {
                return ContrastColor.Red;
            }

            if (Colors.Blue.Equals(solidBrush.Color))
            {
                return ContrastColor.Blue;
            }

            if (Colors.Yellow.Equals(solidBrush.Color))
            {
                return ContrastColor.Yellow;
            }

            if (Colors.Gray.Equals(solidBrush.Color))
            {
                return ContrastColor.Gray;
            }

            if (Colors.Magenta.Equals(solidBrush.Color))
            {
                return ContrastColor.Magenta;
            }

            if (Colors.Cyan.Equals(solidBrush.Color))
            {
                return ContrastColor.Cyan;
            }

            // This is the inverse of ConvertContrastColorToBrush; the two methods must keep the
            // same set of colours.
            throw new ArgumentOutOfRangeException("Unsupported Contrast color");
        }
    }
}
