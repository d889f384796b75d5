/*
 * Edits an isotherm that colors temperatures in relation to a lower and an upper limit. It has two
 * forms. The normal form is one IntervalIsothermViewModel. The inverted form is an
 * AboveIsothermViewModel at the upper limit plus a BelowIsothermViewModel at the lower limit, both
 * with the same color. Until the entry is linked to isotherms, the limits, color and inversion
 * live in plain fields. InitializeFromImage links it to the isotherms already on a
 * ThermalImageViewModel, and ApplyTo builds new ones. InternalApply switches between the forms: it
 * detaches and releases the old isotherms, resets the image's colorization and adds the new ones.
 * It writes to _image, so the image has to be set first.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valvobex.Atlas.Image.Isotherms;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Atlas.Wpf.UI.Controls;
using Valvobex.Atlas.Wpf.UI.Interfaces;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// ViewModel for an interval isotherm (an isotherm bounded by a upper and lower limit)
    /// </summary>
    public class EditorIntervalIsothermViewModel : EditorIsothermViewModel
    {
        /// <summary>
        /// Set by ApplyTo and InitializeFromImage, and cleared by Release. InternalApply adds
        /// isotherms to it.
        /// </summary>
        private ThermalImageViewModel _image;
        /// <summary>
        /// When both _aboveIsotherm and _belowIsotherm are set, the entry is in its inverted form.
        /// </summary>
        private AboveIsothermViewModel _aboveIsotherm;
        private BelowIsothermViewModel _belowIsotherm;

        private Brush _iconBrush;
        /// <summary>
        /// These pending values apply only while IsConnected is false.
        /// </summary>
        private IsothermColor _selectedColor;
        private bool _isInverted;

        private double _upperLimit;
        private double _lowerLimit;

        /// <summary>
        /// Null when no interval isotherm is held, and also in the inverted form, where _isotherm
        /// is cleared.
        /// </summary>
        private IntervalIsothermViewModel IntervalIsotherm
        {
            get { return _isotherm as IntervalIsothermViewModel; }
        }

        /// <summary>
        /// ctor
        /// </summary>
        public EditorIntervalIsothermViewModel(ColorPickMode colorPickMode = ColorPickMode.Simple): base(colorPickMode)
        {
        }

        /// <summary>
        /// Reprecens the icon
        /// </summary>
        public override Brush IconBrush
        {
            get
            {
                // The icon has three rows in a 1:2:1 ratio. The middle row is yellow, with
                // transparent rows above and below it.
                if (_iconBrush == null)
                {
                    var rootGrid = new Grid { Width = 16, Height = 16 };
                    rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                    rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                    var topGrid = new Grid();
                    topGrid.SetValue(Grid.RowProperty, 0);
                    topGrid.Background = new SolidColorBrush(Colors.Transparent);
                    rootGrid.Children.Add(topGrid);

                    var middleGrid = new Grid();
                    middleGrid.SetValue(Grid.RowProperty, 1);
                    middleGrid.Background = new SolidColorBrush(Color.FromRgb(255, 216, 0));
                    rootGrid.Children.Add(middleGrid);

                    var bottomGrid = new Grid();
                    bottomGrid.SetValue(Grid.RowProperty, 2);
                    bottomGrid.Background = new SolidColorBrush(Colors.Transparent);
                    rootGrid.Children.Add(bottomGrid);

                    _iconBrush = new VisualBrush { Visual = rootGrid };

                    if (_iconBrush.CanFreeze)
                    {
                        _iconBrush.Freeze();
                    }
                }

                return _iconBrush;
            }
        }

        public override IsothermColor SelectedColor
        {
            get
            {
                // While unlinked, the stored pending color is used. In the normal form the base
                // class handles the color. In the inverted form the above isotherm's color is
                // returned, since both halves share one color.
                if (!IsConnected)
                    return _selectedColor;

                if (!IsInverted)
                    return base.SelectedColor;

                return _aboveIsotherm == null ? null : _aboveIsotherm.Color;
            }
            set
            {
                if (!IsConnected)
                {
                    _selectedColor = value;
                    OnPropertyChanged(() => SelectedColor);
                    return;
                }

                if (!IsInverted)
                {
                    base.SelectedColor = value;
                    return;
                }

                // Both halves get the same color, so the inverted form keeps one shared color.
                _aboveIsotherm.Color = value;
                _belowIsotherm.Color = value;

                OnPropertyChanged(() => SelectedColor);
            }
        }

        private bool IsConnected
        {
            // True when an interval isotherm is held, or when both halves are held. An image with
            // only an above isotherm or only a below isotherm therefore counts as unlinked, even
            // though the limits are then read from that one isotherm.
            get { return _isotherm != null || (_isotherm == null && _aboveIsotherm != null && _belowIsotherm != null); }
        }

        public bool IsInverted
        {
            get
            {
                if (!IsConnected)
                    return _isInverted;

                // Once linked, inversion is read from which isotherms exist, and _isInverted is
                // ignored.
                return _aboveIsotherm != null && _belowIsotherm != null;
            }
            set
            {
                if (!IsConnected)
                {
                    _isInverted = value;
                    return;
                }

                // These values must be read now. InternalApply releases the isotherms they come
                // from before it builds the new form.
                var upper = UpperLimit;
                var lower = LowerLimit;
                var color = SelectedColor;

                // Rebuilds the isotherms in the requested form, even when the value has not
                // changed.
                InternalApply(lower, upper, color, value);

                OnPropertyChanged(() => IsInverted);
            }
        }

        public double UpperLimit
        {
            get
            {
                // Lookup order is the above isotherm, then the interval isotherm, then the pending
                // field. The setter below uses the same order.
                if (_aboveIsotherm != null)
                    return _aboveIsotherm.Limit;

                if (IntervalIsotherm != null)
                    return IntervalIsotherm.UpperLimit;

                return _upperLimit;
            }
            set
            {
                if (_aboveIsotherm != null)
                    _aboveIsotherm.Limit = value;
                else if (IntervalIsotherm != null)
                    IntervalIsotherm.UpperLimit = value;
                else
                {
                    _upperLimit = value;
                }

                OnPropertyChanged(() => UpperLimit);
            }
        }

        public double LowerLimit
        {
            get
            {
                // Mirrors UpperLimit, using the below isotherm in place of the above one.
                if (_belowIsotherm != null)
                    return _belowIsotherm.Limit;

                if (IntervalIsotherm != null)
                    return IntervalIsotherm.LowerLimit;

                return _lowerLimit;
            }
            set
            {
                if (_belowIsotherm != null)
                    _belowIsotherm.Limit = value;
                else if (IntervalIsotherm != null)
                    IntervalIsotherm.LowerLimit = value;
                else
                {
                    _lowerLimit = value;
                }

                OnPropertyChanged(() => LowerLimit);
            }
        }

        public override string Name => LocText.GetString("Editing_Colorization_IntervalAlarm");

        /// <summary>
        /// Example: with lower 20, upper 30 and inverted set, the image gets an above isotherm with
        /// limit 30 and a below isotherm with limit 20, both in the given color. Without inversion
        /// it gets one interval isotherm with lower 20 and upper 30.
        /// </summary>
        private void InternalApply(double lowerLimit, double upperLimit, IsothermColor color, bool inverted)
        {
            if (inverted)
            {
                // Clearing the interval isotherm unsubscribes from it and releases it, so it no
                // longer raises limit notices.
                SetIntervalIsotherm(null);
                _image.ResetColorization(true);

                var aboveIsotherm = new AboveIsothermViewModel { Limit = upperLimit, Color = color };
                SetAboveIsotherm(aboveIsotherm);

                var belowIsotherm = new BelowIsothermViewModel { Limit = lowerLimit, Color = color };
                SetBelowIsotherm(belowIsotherm);

                // The halves were just stored by the Set calls, so the fields added here are the
                // new instances.
                _image.Isotherms.Add(_aboveIsotherm);
                _image.Isotherms.Add(_belowIsotherm);
            }
            else
            {
                // In the normal form any leftover halves are detached and released before the
                // interval isotherm is created.
                SetAboveIsotherm(null);
                SetBelowIsotherm(null);

                _image.ResetColorization(true);

                var isotherm =
                    new IntervalIsothermViewModel { UpperLimit = upperLimit, LowerLimit = lowerLimit, Color = color };
                SetIntervalIsotherm(isotherm);

                _image.Isotherms.Add(_isotherm);
            }

            // The palette, if one is chosen, is set again after the isotherms have been added.
            if (Palette != null)
                _image.Palette = Palette;
        }

        public override void ApplyTo(object image)
        {
            var thermalImage = image as ThermalImageViewModel;

            if (thermalImage == null)
                return;

            // Stored so that a later change of IsInverted can rebuild the isotherms on this image.
            _image = thermalImage;

            thermalImage.ResetColorization(false);

            if (Palette != null)
                thermalImage.Palette = Palette;

            // While unlinked, these arguments come from the pending fields. While linked they come
            // from the current isotherms, which InternalApply then replaces with new instances.
            InternalApply(LowerLimit, UpperLimit, SelectedColor, IsInverted);
        }

        public override bool Validate(PaletteViewModel palette,
            System.Collections.Generic.IList<IsothermViewModel2> isotherms,
            System.Collections.Generic.IList<AlarmViewModel> alarms, bool enforcePresets = true)
        {
            if (!base.Validate(palette, isotherms, alarms, enforcePresets))
                return false;

            // First throws on an empty list. The value is used only for the single-isotherm case.
            var firstIsotherm = isotherms.First().GetIsotherm();

            // Exactly one isotherm, of interval type, matches the normal form.
            if (isotherms.Count == 1 && firstIsotherm is IsothermInterval)
                return true;

            if (isotherms.Count == 2)
            {
                // Two isotherms match only when one is above and one is below. For example,
                // [Above, Below] passes, and [Above, Above] fails because the above count is 2.
                if (isotherms.Count(i => i.GetIsotherm() is IsothermAbove) == 1)
                {
                    return isotherms.Count(i => i.GetIsotherm() is IsothermBelow) == 1;
                }
            }

            return false;
        }

        public void InitializeFromImage(object image)
        {
            var thermalImage = image as ThermalImageViewModel;

            if (thermalImage == null)
            {
                return;
            }

            _image = thermalImage;

            // SingleOrDefault throws if the image holds more than one interval isotherm. When one
            // is found it takes priority, and the above and below search is skipped.
            var intervalIsotherm = _image.Isotherms.SingleOrDefault(i => i is IntervalIsothermViewModel);

            if (intervalIsotherm != null)
            {
                SetIntervalIsotherm(intervalIsotherm);
                return;
            }

            // Each half is picked up on its own. If only one half exists, IsConnected stays false,
            // but that half still supplies its limit.
            var aboveIsotherm = _image.Isotherms.OfType<AboveIsothermViewModel>().FirstOrDefault();

            if (aboveIsotherm != null)
            {
                SetAboveIsotherm(aboveIsotherm);
            }

            var belowIsotherm = _image.Isotherms.OfType<BelowIsothermViewModel>().FirstOrDefault();

            if (belowIsotherm != null)
            {
                SetBelowIsotherm(belowIsotherm);
            }
        }

        private void SetAboveIsotherm(AboveIsothermViewModel isotherm)
        {
            // The previous isotherm is unsubscribed and released before it is replaced. Passing
            // null therefore just detaches and releases the current one.
            if (_aboveIsotherm != null)
            {
                _aboveIsotherm.PropertyChanged -= _aboveIsotherm_PropertyChanged;
                _aboveIsotherm.Release();
            }

            _aboveIsotherm = isotherm;

            if (_aboveIsotherm != null)
            {
                _aboveIsotherm.PropertyChanged += _aboveIsotherm_PropertyChanged;
            }
        }

        private void SetBelowIsotherm(BelowIsothermViewModel isotherm)
        {
            if (_belowIsotherm != null)
            {
                _belowIsotherm.PropertyChanged -= _belowIsotherm_PropertyChanged;
                _belowIsotherm.Release();
            }

            _belowIsotherm = isotherm;

            if (_belowIsotherm != null)
            {
                _belowIsotherm.PropertyChanged += _belowIsotherm_PropertyChanged;
            }
        }

        /// <summary>
        /// Takes the base type, so InitializeFromImage can pass the element found on the image
        /// without a cast.
        /// </summary>
        private void SetIntervalIsotherm(IsothermViewModel2 isotherm)
        {
            if (_isotherm != null)
            {
                _isotherm.PropertyChanged -= _isotherm_PropertyChanged;
                _isotherm.Release();
            }

            _isotherm = isotherm;

            if (_isotherm != null)
            {
                _isotherm.PropertyChanged += _isotherm_PropertyChanged;
            }
        }

        private void _aboveIsotherm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The half's own "Limit" change is reported as UpperLimit, because the above isotherm
            // holds the upper bound.
            if (e.PropertyName == "Limit")
            {
                OnPropertyChanged(() => UpperLimit);
            }
        }

        private void _belowIsotherm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The below isotherm holds the lower bound, so its "Limit" change is reported as
            // LowerLimit.
            if (e.PropertyName == "Limit")
            {
                OnPropertyChanged(() => LowerLimit);
            }
        }

        private void _isotherm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the two limit names are forwarded, and other property changes of the interval
            // isotherm are ignored.
            if (e.PropertyName == "UpperLimit")
            {
                OnPropertyChanged(() => UpperLimit);
                return;
            }

            if (e.PropertyName == "LowerLimit")
            {
                OnPropertyChanged(() => LowerLimit);
                return;
            }
        }

        public override void Release()
        {
            base.Release();

            // The image reference is dropped first. Each held isotherm is then unsubscribed and
            // released through its Set method.
            _image = null;

            if (_belowIsotherm != null)
            {
                SetBelowIsotherm(null);
            }

            if (_aboveIsotherm != null)
            {
                SetAboveIsotherm(null);
            }

            if (_isotherm != null)
            {
                SetIntervalIsotherm(null);
            }
        }

        public override void InitializeFromIsotherm(IsothermViewModel2 isotherm)
        {
            // Always throws, because one isotherm cannot carry the inverted form. Use
            // InitializeFromImage, which looks at every isotherm on the image.
            throw new NotSupportedException(
                "EditorIntervalIsothermViewModel needs to be initialized from a ThermalImageViewModel, please use InitializeFromImage");
        }
    }
}
