/*
 * Wraps an image-library Isotherm and exposes its appearance as one Color value: either a contrast
 * colour from a fixed shared list or a solid RGB colour. The colour is read from the isotherm at
 * construction. When Color is set, it is written back only if an isotherm is held, so derived
 * classes call ApplyColor after attaching one. Colour changes raise both PropertyChanged and
 * Changed. DetachFrom removes the isotherm from the image and drops the reference, while Release
 * only drops the reference.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Isotherms;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Interfaces;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{

    [DebuggerDisplay("Isotherm")]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly",
        Justification = "Since Isotherms will be detached and reattached during the program flow. The finalizer needs to be suppressed " +
        "to not release Isotherm objects that are still in use..")]
    public abstract class IsothermViewModel2 : Observable, IRelease
    {
        protected Isotherm _isotherm;
        IsothermColor _color;
        private static IEnumerable<IsothermContrastColor> _supportedContrastColors;

        public event EventHandler Changed;

        /// <summary>
        /// Reads the colour from the given isotherm at once; when the isotherm is null, the colour
        /// starts as null.
        /// </summary>
        protected IsothermViewModel2(Isotherm isotherm)
        {
            _isotherm = isotherm;
            _color = GetColor();
        }

        public IsothermColor Color
        {
            get
            {
                return _color;
            }
            // Without an isotherm the colour is only stored; derived AttachTo code calls
            // ApplyColor to push it onto the isotherm later.
            set
            {
                if (_color == value)
                    return;

                _color = value;
                if (_isotherm != null)
                    ApplyColor();

                OnPropertyChanged(() => Color);

                RaiseChangedEvent();
            }
        }

        protected void RaiseChangedEvent()
        {
            EventHandler eh = Changed;
            if (eh != null)
            {
                eh(this, EventArgs.Empty);
            }
        }

        private IsothermColor GetColor()
        {
            if (_isotherm == null)
                return null;

            // The contrast appearance maps onto the shared contrast colour list; SingleOrDefault
            // gives null for a colour outside that list.
            if (_isotherm.Appearance == Appearance.Contrast)
            {
                return SupportedContrastColors.SingleOrDefault(c => c.ContrastColor == _isotherm.ContrastColor);
            }
            // The alpha channel is dropped here: an isotherm colour with alpha 128 and RGB
            // 10,20,30 becomes opaque 10,20,30, and ApplyColor writes it back with alpha 255.
            if (_isotherm.Appearance == Appearance.Solid)
            {
                System.Drawing.Color c = this._isotherm.Color;
                return new IsothermSolidColor(System.Windows.Media.Color.FromRgb(c.R, _isotherm.Color.G, _isotherm.Color.B));
            }

            // Any other appearance gives no colour.
            return null;
        }

        /// <summary>
        /// The seven-entry list is built on first read, and the same objects are handed out on
        /// every later read to all instances.
        /// </summary>
        public static IEnumerable<IsothermContrastColor> SupportedContrastColors
        {
            get
            {
                if (_supportedContrastColors == null)
                {
                    _supportedContrastColors = new List<IsothermContrastColor>()
                    { 
                        new IsothermContrastColor(ContrastColor.Red),
                        new IsothermContrastColor(ContrastColor.Blue),
                        new IsothermContrastColor(ContrastColor.Green),
                        new IsothermContrastColor(ContrastColor.Yellow),
                        new IsothermContrastColor(ContrastColor.Cyan),
                        new IsothermContrastColor(ContrastColor.Magenta),
                        new IsothermContrastColor(ContrastColor.Grey) 
                    };
                }

                return _supportedContrastColors;
            }
        }

        /// <summary>
        /// A Color of neither kind, including null, leaves the isotherm's appearance unchanged.
        /// </summary>
        protected void ApplyColor()
        {
            if (_isotherm != null)
            {
                IsothermContrastColor ic = Color as IsothermContrastColor;
                if (ic != null)
                {
                    _isotherm.Appearance = Appearance.Contrast;
                    _isotherm.ContrastColor = ic.ContrastColor;
                }
                else
                {
                    IsothermSolidColor isc = Color as IsothermSolidColor;
                    if (isc != null)
                    {
                        _isotherm.Appearance = Appearance.Solid;
                        _isotherm.Color = System.Drawing.Color.FromArgb(255,
                                                                        (int)isc.Color.R, (int)isc.Color.G, (int)isc.Color.B);
                    }
                }
            }
        }

        internal Isotherm GetIsotherm()
        {
            return _isotherm;
        }

        internal virtual void AttachTo(ThermalImage image)
        {
        }

        /// <summary>
        /// Any exception from Remove is swallowed. Because the reference is cleared only after
        /// Remove succeeds, it is kept when Remove throws.
        /// </summary>
        internal virtual void DetachFrom(ThermalImage image)
        {
            try
            {
                image.Isotherms.Remove(_isotherm);
                _isotherm = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears the reference without removing the isotherm from any image; DetachFrom does that.
        /// </summary>
        public virtual void Release()
        {
            if (_isotherm != null)
            {
                _isotherm = null;
            }
        }
    }
}
