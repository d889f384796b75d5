using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Windows;
using Valvobex.Atlas.Image.Isotherms;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Editor for an isotherm that colours everything below one limit. Limit edits go either to a
    /// wrapped BelowIsothermViewModel or, while none is wrapped, to a local field.
    /// </summary>
    public class EditorBelowIsothermViewModel : EditorIsothermViewModel
    {
        private Brush _iconBrush;

        /// <summary>
        /// Null when no isotherm is wrapped or when the wrapped one is of another type.
        /// </summary>
        private BelowIsothermViewModel BelowIsotherm
        {
            get { return _isotherm as BelowIsothermViewModel; }
        }

        /// <summary>
        /// Holds the limit only while no below isotherm is wrapped. It starts at 0.
        /// </summary>
        private double _limit;

        public EditorBelowIsothermViewModel(ColorPickMode colorPickMode = ColorPickMode.Simple)
            : base(colorPickMode)
        {
            
        }

        /// <summary>
        /// Builds the icon once and caches it: a 16×16 grid with rows in a 2:1 ratio, so the bottom
        /// third is blue and the top two thirds are transparent.
        /// </summary>
        public override Brush IconBrush
        {
            get
            {
                if (_iconBrush == null)
                {
                    Grid grid = new Grid() { Width = 16, Height = 16 };
                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(2, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                    Grid downGrid = new Grid() { };
                    downGrid.SetValue(Grid.RowProperty, 1);
                    downGrid.Background = new SolidColorBrush(Colors.Blue);
                    grid.Children.Add(downGrid);
                    Grid topGrid = new Grid();
                    topGrid.SetValue(Grid.RowProperty, 0);
                    topGrid.Background = new SolidColorBrush(Colors.Transparent);
                    grid.Children.Add(topGrid);

                    _iconBrush = new VisualBrush() { Visual = grid };
                    // Freeze throws on a brush that cannot be frozen, hence the check. A frozen
                    // brush cannot change afterwards and can be shared safely by every binding
                    // that reads it.
                    if (_iconBrush.CanFreeze)
                    {
                        _iconBrush.Freeze();
                    }
                }
                return _iconBrush;
            }
        }

        /// <summary>
        /// Unsubscribes before releasing the wrapped isotherm, so it raises no more Limit
        /// notifications on this editor.
        /// </summary>
        public override void Release()
        {
            base.Release();
            _iconBrush = null;
            if (_isotherm != null)
            {
                _isotherm.PropertyChanged -= _isotherm_PropertyChanged;
                _isotherm.Release();
                _isotherm = null;
            }
        }

        /// <summary>
        /// Reads and writes pass through to the wrapped isotherm when there is one. Otherwise the
        /// value lives in _limit.
        /// </summary>
        public double Limit
        {
            get
            {
                if (BelowIsotherm != null)
                {
                    return BelowIsotherm.Limit;
                }
                else
                {
                    return _limit;
                }
            }
            set
            {
                if (BelowIsotherm != null)
                {
                    BelowIsotherm.Limit = value;
                }
                else
                {
                    _limit = value;
                }
            }
        }

        public override string Name
        {
            get
            {
                return LocText.GetString("Editing_Colorization_BelowAlarm");
            }
        }

        /// <summary>
        /// Replaces the image's colorization with a new below isotherm. The editor's palette is
        /// applied only when one is set; otherwise the image keeps the palette that the reset left.
        /// </summary>
        public override void ApplyTo(object image)
        {
            ThermalImageViewModel thermalImageVM = image as ThermalImageViewModel;
            if (thermalImageVM == null)
            {
                return;
            }

            thermalImageVM.ResetColorization(false);
            if (Palette != null)
            {
                thermalImageVM.Palette = this.Palette;
            }

            // The limit is read before SetIsotherm swaps the wrapped isotherm. For example, if the
            // old wrapped isotherm had a limit of 25, the new one also starts at 25.
            BelowIsothermViewModel isotherm = new BelowIsothermViewModel();
            isotherm.Limit = this.Limit;
            isotherm.Color = this.SelectedColor;

            // The new isotherm becomes the wrapped one, and the Limit handler moves over to it.
            // The image's isotherm list then gets that same object, so later Limit edits change
            // the image directly.
            this.SetIsotherm(isotherm);
            thermalImageVM.Isotherms.Add(_isotherm);
        }

        /// <summary>
        /// Moves the PropertyChanged handler from the old isotherm to the new one. A null argument
        /// simply detaches the editor.
        /// </summary>
        private void SetIsotherm(IsothermViewModel2 isotherm)
        {
            if (_isotherm != null)
            {
                _isotherm.PropertyChanged -= _isotherm_PropertyChanged;
            }
            _isotherm = isotherm;
            if (_isotherm != null)
            {
                _isotherm.PropertyChanged += _isotherm_PropertyChanged;
            }
        }

        /// <summary>
        /// Re-raises changes to the wrapped isotherm's Limit as changes to this editor's Limit, so
        /// bindings on the editor refresh.
        /// </summary>
        private void _isotherm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Limit")
            {
                base.OnPropertyChanged(() => this.Limit);
            }
        }

        /// <summary>
        /// Matches only when the base checks pass and the image has exactly one isotherm whose
        /// model is an IsothermBelow. For example, two isotherms or a single above isotherm both
        /// give false. The count test also keeps First from running on an empty list.
        /// </summary>
        public override bool Validate(PaletteViewModel palette, IList<IsothermViewModel2> isotherms, IList<AlarmViewModel> alarms, bool enforcePresets = true)
        {
            if (!base.Validate(palette, isotherms, alarms, enforcePresets))
            {
                return false;
            }

           

            return (isotherms.Count == 1 && (isotherms.First().GetIsotherm() is IsothermBelow));
        }

        /// <summary>
        /// Adopts the image's own isotherm, so edits act on it in place. An isotherm of any other
        /// type is ignored and leaves the editor unchanged.
        /// </summary>
        public override void InitializeFromIsotherm(IsothermViewModel2 isotherm)
        {
            BelowIsothermViewModel belowIsotherm = isotherm as BelowIsothermViewModel;
            if (belowIsotherm == null)
            {
                return;
            }
            SetIsotherm(belowIsotherm);
        }

    }

    /// <summary>
    /// View model for editor above alarm.
    /// </summary>
    class EditorAboveIsothermViewModel : EditorIsothermViewModel
    {
        /// <summary>
        /// The icon brush.
        /// </summary>
        private Brush _iconBrush;

        /// <summary>
        /// Gets the above isotherm.
        /// </summary>
        private AboveIsothermViewModel AboveIsotherm
        {
            get { return _isotherm as AboveIsothermViewModel; }
        }

        /// <summary>
        /// The limit
        /// </summary>
        private double? _limit;

        public EditorAboveIsothermViewModel(ColorPickMode colorPickMode = ColorPickMode.Simple)
            : base(colorPickMode)
        {
            
        }

        /// <summary>
        /// Cached icon built like the below editor's, with rows in a 1:2 ratio, so the top third is
        /// red and the bottom two thirds are transparent.
        /// </summary>
        public override Brush IconBrush
        {
            get
            {
                if (_iconBrush == null)
                {
                    Grid grid = new Grid() { Width = 16, Height = 16 };
                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(2, GridUnitType.Star) });
                    Grid topGrid = new Grid();
                    topGrid.SetValue(Grid.RowProperty, 0);
                    topGrid.Background = new SolidColorBrush(Colors.Red);
                    grid.Children.Add(topGrid);
                    Grid downGrid = new Grid() { };
                    downGrid.SetValue(Grid.RowProperty, 1);
                    downGrid.Background = new SolidColorBrush(Colors.Transparent);
                    grid.Children.Add(downGrid);

                    _iconBrush = new VisualBrush() { Visual = grid };
                    if (_iconBrush.CanFreeze)
                    {
                        _iconBrush.Freeze();
                    }
                }
                return _iconBrush;
            }
        }

        /// <summary>
        /// Unsubscribes before releasing the wrapped isotherm, so it raises no more Limit
        /// notifications on this editor.
        /// </summary>
        public override void Release()
        {
            base.Release();
            _iconBrush = null;
            if (_isotherm != null)
            {
                _isotherm.PropertyChanged -= _isotherm_PropertyChanged;
                _isotherm.Release();
                _isotherm = null;
            }
        }

        /// <summary>
        /// Passes through to the wrapped above isotherm when there is one. Otherwise it uses the
        /// nullable field and returns 0 until a value has been set.
        /// </summary>
        public double Limit
        {
            get
            {
                if (AboveIsotherm != null)
                {
                    return AboveIsotherm.Limit;
                }
                if (_limit.HasValue)
                {
                    return _limit.Value;
                }
                return 0;
            }
            set
            {
                if (AboveIsotherm != null)
                {
                    AboveIsotherm.Limit = value;
                }
                else
                {
                    _limit = value;
                }
            }
        }

        public override string Name
        {
            get
            {
                return LocText.GetString("Editing_Colorization_AboveAlarm");
            }
        }

        /// <summary>
        /// Replaces the image's colorization with a new above isotherm. The editor's palette is
        /// applied only when one is set.
        /// </summary>
        public override void ApplyTo(object image)
        {
            ThermalImageViewModel thermalImageVM = image as ThermalImageViewModel;
            if (thermalImageVM == null)
            {
                return;
            }

            thermalImageVM.ResetColorization(false);
            if (Palette != null)
            {
                thermalImageVM.Palette = this.Palette;
            }

            // The limit and colour are copied before the swap, so the new isotherm carries over
            // the previous wrapped isotherm's limit or the stored field value.
            AboveIsothermViewModel isotherm = new AboveIsothermViewModel();
            isotherm.Limit = this.Limit;
            isotherm.Color = this.SelectedColor;

            // The new isotherm becomes the wrapped one and is the same object that is added to the
            // image, so Limit edits change the image directly.
            this.SetIsotherm(isotherm);
            thermalImageVM.Isotherms.Add(_isotherm);
        }

        /// <summary>
        /// Moves the PropertyChanged handler to the new isotherm. A null argument just detaches the
        /// editor.
        /// </summary>
        private void SetIsotherm(IsothermViewModel2 isotherm)
        {
            if (_isotherm != null)
            {
                _isotherm.PropertyChanged -= _isotherm_PropertyChanged;
            }
            _isotherm = isotherm;
            if (_isotherm != null)
            {
                _isotherm.PropertyChanged += _isotherm_PropertyChanged;
            }
        }

        /// <summary>
        /// Forwards Limit changes of the wrapped isotherm as this editor's Limit changes.
        /// </summary>
        private void _isotherm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Limit")
            {
                base.OnPropertyChanged(() => this.Limit);
            }
        }

        /// <summary>
        /// Matches only when the base checks pass and the image has exactly one isotherm, and that
        /// isotherm's model is an IsothermAbove.
        /// </summary>
        public override bool Validate(PaletteViewModel palette, IList<IsothermViewModel2> isotherms, IList<AlarmViewModel> alarms, bool enforcePresets = true)
        {
            if (!base.Validate(palette, isotherms, alarms, enforcePresets))
            {
                return false;
            }

           

            return (isotherms.Count == 1 && (isotherms.First().GetIsotherm() is IsothermAbove));
        }

        /// <summary>
        /// Wraps the image's above isotherm so that edits act on it in place. An isotherm of any
        /// other type is ignored.
        /// </summary>
        public override void InitializeFromIsotherm(IsothermViewModel2 isotherm)
        {
            AboveIsothermViewModel aboveIsotherm = isotherm as AboveIsothermViewModel;
            if (aboveIsotherm == null)
            {
                return;
            }
            SetIsotherm(aboveIsotherm);
        }

    }
}
