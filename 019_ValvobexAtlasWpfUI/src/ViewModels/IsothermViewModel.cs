/*
 * Presents the first alarm's isotherm, or else the first isotherm, of a thermal image as bindable
 * colorization settings: scale range, low and high limits, fill mode, fill brush and opacity. The
 * constructor stores the image and calls Initialize, which reads everything once; nothing in this
 * class writes back to the isotherm. GetFillColor picks a contrast fill when the isotherm's
 * contrast colour can be read and a solid fill otherwise, setting Opacity to match. Release drops
 * the image and isotherm references and releases the palette.
 */
using System;
using System.Windows.Media;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Isotherms;
using Valvobex.Atlas.Wpf.UI.Common.Extensions;
using Valvobex.Atlas.Wpf.UI.Helpers;
using Valvobex.Atlas.Wpf.UI.Interfaces;
using Appearance = Valvobex.Atlas.Image.Isotherms.Appearance;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class IsothermViewModel : ColorizationViewModel, IRelease
    {
        #region Fields

        private Image.Isotherms.Isotherm _isotherm;
        private Image.Alarms.Alarm _alarm;
        private ThermalImage _thermalImage;
        private IsothermFill _selectedFill;
        /// <summary>
        /// The scale bounds stay 0 until Initialize copies the image's scale range.
        /// </summary>
        private double? _scaleMax = 0;
        private double? _scaleMin = 0;
        private double _isothermLow;
        private double _isothermHigh;
        private Appearance _fillMode;
        private double _opacity = 1;
        private PaletteViewModel _palette;
        private bool _isInverted = false;

        #endregion

        #region Init

        public IsothermViewModel(ThermalImage thermalImageFile)
        {
            // With a null image nothing is initialised: Group is not set and every field keeps its
            // default.
            if (thermalImageFile == null)
            {
                return;
            }

            _thermalImage = thermalImageFile;

            Group = ColorizationGroup.IsothermOrAlarm;

            Initialize();
        }

        #endregion

        #region Properties
        public IsothermMode Mode { get; set; }

        private void Initialize()
        {
            if (_thermalImage == null)
            {
                return;
            }

            ScaleMax = _thermalImage.Scale.Range.Maximum;
            ScaleMin = _thermalImage.Scale.Range.Minimum;

            //Use alarm first
            if (_thermalImage.Alarms.Count > 0)
            {
                // The alarm's isotherm takes priority; if it is null, the isotherm list below is
                // used instead.
                _alarm = _thermalImage.Alarms[0];
                _isotherm = _alarm.Isotherm;
            }

            //no Alarm - use an isotherm
            if (_isotherm == null)
            {
                if (_thermalImage.Isotherms.Count > 0)
                {
                    _isotherm = _thermalImage.Isotherms[0];
                }
            }

            if (_isotherm != null)
            {
                FillMode = _isotherm.Appearance;
                // This opacity is provisional: GetFillColor at the end of this method sets Opacity
                // again, based on whether the contrast colour can be read.
                if (FillMode == Appearance.Contrast)
                {
                    Opacity = ColorizationHelpers.ContrastIsothermOpacity;
                }
                else
                {
                    Opacity = 1.0;
                }

                // Open-ended limits use double.MaxValue or double.MinValue, e.g. an above-isotherm
                // at 30 gives Low 30 and High double.MaxValue. Isotherms of other kinds leave both
                // limits at 0.
                if (_isotherm is IsothermAbove)
                {
                    IsothermLow = _isotherm.GetAboveValue();
                    IsothermHigh = double.MaxValue;
                }

                if (_isotherm is IsothermBelow)
                {
                    IsothermLow = double.MinValue;
                    IsothermHigh = _isotherm.GetBelowValue();
                }

                if (_isotherm is IsothermInterval)
                {
                    IsothermLow = _isotherm.GetAboveValue();
                    IsothermHigh = _isotherm.GetBelowValue();
                    // IsInverted acts only on a change, so when it is already false Mode would not
                    // be touched; Mode is therefore set explicitly on the next line.
                    IsInverted = false;
                    Mode = IsothermMode.Interval;
                }

                SelectedFill = GetFillColor();
            }
        }

        public IsothermFill SelectedFill
        {
            get { return _selectedFill; }
            set
            {
                _selectedFill = value;
                OnPropertyChanged("SelectedFill");
            }
        }

        public double IsothermLow
        {
            get { return _isothermLow; }
            set
            {
                _isothermLow = value;
                OnPropertyChanged("IsothermLow");
            }
        }

        public double IsothermHigh
        {
            get { return _isothermHigh; }
            set
            {
                _isothermHigh = value;
                OnPropertyChanged("IsothermHigh");
            }
        }

        public Appearance FillMode
        {
            get { return _fillMode; }
            set
            {
                _fillMode = value;
                OnPropertyChanged("FillMode");
            }
        }

        /// <summary>
        /// Falls back to a solid fill when reading ContrastColor throws any exception. The solid
        /// brush rebuilds the colour from R, G and B only, so it is fully opaque. Opacity is set as
        /// a side effect on both paths.
        /// </summary>
        public IsothermFill GetFillColor()
        {
            try
            {
                //try to use the contrast color (this isn't working on all images...)
                var contrastColor = _isotherm.ContrastColor;

                Opacity = ColorizationHelpers.ContrastIsothermOpacity;

                //Return contrast color
                return new IsothermContrastFill(ColorizationHelpers.ConvertContrastColorToBrush(contrastColor));
            }
            catch (Exception) { /* ignore */ }

            var color = _isotherm.Color;
            Opacity = 1;

            //Return solid fill
            return new IsothermSolidFill(new SolidColorBrush(Color.FromRgb(color.R, color.G, color.B)));
        }

        /// <summary>
        /// Reassigns and notifies only when a different reference is assigned.
        /// </summary>
        public PaletteViewModel Palette
        {
            get { return _palette; }
            set
            {
                if (value != _palette)
                {
                    _palette = value;
                    OnPropertyChanged("Palette");
                }
            }
        }

        public double? ScaleMax
        {
            get { return _scaleMax; }
            set
            {
                _scaleMax = value;
                OnPropertyChanged("ScaleMax");
            }
        }

        public double? ScaleMin
        {
            get { return _scaleMin; }
            set
            {
                _scaleMin = value;
                OnPropertyChanged("ScaleMin");
            }
        }

        public double Opacity
        {
            get { return _opacity; }
            set
            {
                _opacity = value;
                OnPropertyChanged("Opacity");
            }
        }
        #endregion

        #region Contrast Color Helper

        /// <summary>
        /// Valid only while an isotherm is held, that is, after Initialize found one and before
        /// Release clears it.
        /// </summary>
        protected ContrastColor ContrastColor { get { return _isotherm.ContrastColor; } }

        private void SignalColorChanged()
        {
            OnPropertyChanged("SelectedContrastColor");
        }

        /// <summary>
        /// Only the Contrast fill mode exposes a contrast fill; otherwise null,
        /// even when SelectedFill holds one.
        /// </summary>
        public IsothermContrastFill SelectedContrastColor
        {
            get
            {
                if (FillMode != Appearance.Contrast)
                {
                    return null;
                }

                // Also returns null when SelectedFill holds a solid fill, since the cast fails.
                return SelectedFill as IsothermContrastFill;
            }

            set
            {
                // Two notifications are raised: SelectedFill from its own setter, then
                // SelectedContrastColor.
                SelectedFill = value;
                SignalColorChanged();
            }
        }

        #endregion

        #region Dialog Properties

        public string LowLimitLabel { get; set; }

        public string HighLimitLabel { get; set; }

        public bool IsInverted
        {
            get { return _isInverted; }
            set
            {
                // Setting the same value does nothing, so Mode changes only on a real toggle: true
                // gives InvertedInterval and false gives Interval.
                if (value != _isInverted)
                {
                    // if value is true, then this is inverted interval
                    if (value)
                    {
                        Mode = IsothermMode.InvertedInterval;
                    }
                    // value is false, so it is a plain interval
                    else
                    {
                        Mode = IsothermMode.Interval;
                    }

                    _isInverted = value;
                    OnPropertyChanged("IsInverted");
                }
            }
        }

        #endregion

        #region IRelease

        /// <summary>
        /// Only the palette gets its own Release call; the image and isotherm references are simply
        /// cleared.
        /// </summary>
        public override void Release()
        {
            if (_isotherm != null)
            {
                _isotherm = null;
            }

            if (_palette != null)
            {
                _palette.Release();
                _palette = null;
            }

            if (_thermalImage != null)
            {
                _thermalImage = null;
            } 
        }

        #endregion
    }
}
