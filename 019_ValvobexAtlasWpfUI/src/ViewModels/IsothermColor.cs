/*
 * Wraps a fixed WPF colour for isotherm fills in two kinds: a contrast colour, whose displayed
 * Color comes from converting its ContrastColor value, and a solid colour compared with a small
 * tolerance.
 */
using System;
using System.Windows.Media;
using Valvobex.Atlas.Image.Isotherms;
using Valvobex.Atlas.Wpf.UI.Common.Extensions;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public abstract class IsothermColor
    {
        private readonly Color _color;

        protected IsothermColor(Color color)
        {
            _color = color;
        }

        public Color Color
        {
            get { return this._color; }
        }
    }

    public class IsothermContrastColor : IsothermColor
    {
        private readonly ContrastColor _contrastColor; 

        public IsothermContrastColor(ContrastColor contastColor) : base(contastColor.ToColor())
        {
            _contrastColor = contastColor;
        }

        internal ContrastColor ContrastColor
        {
            get { return this._contrastColor; }
        } 
    }

    public class IsothermSolidColor : IsothermColor
    {
        public IsothermSolidColor(Color color) : base(color)
        {

        }

        /// <summary>
        /// Every instance hashes to its type's hash because Equals allows small per-channel
        /// differences, so a hash built from the channel values could differ between instances that
        /// compare equal.
        /// </summary>
        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType()) return false;

            IsothermSolidColor solidColor = obj as IsothermSolidColor;
            if (solidColor == null) return false;
            
            // we will test for equality by using a "1/256 rule"
            if (Math.Abs(Color.R - solidColor.Color.R) > 1) return false;
            if (Math.Abs(Color.G - solidColor.Color.G) > 1) return false;
            if (Math.Abs(Color.B - solidColor.Color.B) > 1) return false;

            // Reached only when R, G and B each differ by at most one, e.g. R 100 against 101
            // passes and 100 against 102 fails; alpha is not compared.
            return true;
        }
    }
}
