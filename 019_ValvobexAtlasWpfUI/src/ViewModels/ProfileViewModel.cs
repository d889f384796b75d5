/*
 * Builds the profile chart's data from the line measurements of a thermal image view model.
 * Setting ImageViewModel detaches from the old one and attaches to the new. Attaching subscribes
 * to the image's Changed event, the measurement collection and each line's GeometryChanged, and
 * creates one ProfileLineViewModel per line. Profile lines are matched to measurements by the
 * string form of the shape's Identity, kept in their Name. Line refreshes go through UpdateLine,
 * which raises LineUpdated, and are followed by UpdateScale, which sets ScaleMinimum and
 * ScaleMaximum from the chart settings' scale option.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Media;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.Common.Threading;
using Valvobex.Atlas.Wpf.UI.Controls;
using Valvobex.Atlas.Wpf.UI.Helpers;
using Valvobex.Atlas.Wpf.UI.Interfaces;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// The profile chart's model: one <see cref="ProfileLineViewModel"/> per line measurement of the bound
    /// thermal image, updated when the line or the image changes (LineUpdated), and the chart's scale.
    /// A line's colour and reverse flag start from the chart settings' entry at the same position.
    /// </summary>
    public class ProfileViewModel : Observable
    {
        /// <summary>
        /// Entries keep the order in which lines were added, and the count at that moment decides
        /// which chart-settings entry a new line gets.
        /// </summary>
        private readonly ObservableCollection<ProfileLineViewModel> profileLines = new ObservableCollection<ProfileLineViewModel>();
        private ProfileChartSettings chartSettings;
        private ScaleOption selectedScaleOption;
        private ImageViewModel imageViewModel;
        private ThermalImage thermalImage;
        private double scaleMinimum;
        private double scaleMaximum;

        public event EventHandler<LineDataUpdatedEventArgs> LineUpdated;

        public ObservableCollection<ProfileLineViewModel> ProfileLines
        {
            get { return profileLines; }
        }

        public ProfileChartSettings ChartSettings
        {
            // Read before any settings are assigned, the getter creates and keeps the default
            // settings.
            get { return chartSettings ?? (chartSettings = ProfileChartSettings.CreateDefault()); }
            set
            {
                chartSettings = value;
                // Clearing the selection makes the next read rebuild it from the new settings'
                // Scale, so the two cannot disagree.
                selectedScaleOption = null;
                OnPropertyChanged(() => ChartSettings);
                OnPropertyChanged(() => SelectedScaleOption);
                UpdateScale();
            }
        }

        public ScaleOption SelectedScaleOption
        {
            get { return selectedScaleOption ?? (selectedScaleOption = new ScaleOption { Option = ChartSettings.Scale }); }
            set
            {
                selectedScaleOption = value;
                // A null selection is stored but leaves ChartSettings.Scale unchanged; the next
                // read replaces it with one built from that scale.
                if (value != null)
                {
                    ChartSettings.Scale = value.Option;
                }
                OnPropertyChanged(() => SelectedScaleOption);
                UpdateScale();
            }
        }

        public double ScaleMinimum
        {
            get { return scaleMinimum; }
            private set
            {
                // Double.Equals treats NaN as equal to NaN, so a repeated NaN raises no second
                // notification.
                if (scaleMinimum.Equals(value)) return;
                scaleMinimum = value;
                OnPropertyChanged(() => ScaleMinimum);
            }
        }

        public double ScaleMaximum
        {
            get { return scaleMaximum; }
            private set
            {
                if (scaleMaximum.Equals(value)) return;
                scaleMaximum = value;
                OnPropertyChanged(() => ScaleMaximum);
            }
        }

        public ImageViewModel ImageViewModel
        {
            get { return imageViewModel; }
            set
            {
                if (imageViewModel == value) return;
                // Detach runs before the field changes because it unsubscribes from the view model
                // still held in imageViewModel.
                Detach();
                imageViewModel = value;
                Attach();
                OnPropertyChanged(() => ImageViewModel);
            }
        }

        private void Attach()
        {
            var thermalViewModel = imageViewModel as ThermalImageViewModel;
            // For any other kind of image view model nothing is subscribed and the profile stays
            // empty.
            if (thermalViewModel == null) return;

            // With no thermal image, lines are still listed but UpdateLine leaves their data
            // unset, and the image-scale option keeps the previous scale values.
            thermalImage = thermalViewModel.GetImage<ThermalImage>();
            if (thermalImage != null)
            {
                thermalImage.Changed += OnImageChanged;
            }
            thermalViewModel.MeasurementViewModels.CollectionChanged += OnMeasurementsChanged;
            foreach (var line in thermalViewModel.MeasurementViewModels.OfType<MeasurementLineViewModel>())
            {
                AddLine(line);
            }
            UpdateScale();
        }

        private void Detach()
        {
            var thermalViewModel = imageViewModel as ThermalImageViewModel;
            if (thermalViewModel != null)
            {
                thermalViewModel.MeasurementViewModels.CollectionChanged -= OnMeasurementsChanged;
                foreach (var line in thermalViewModel.MeasurementViewModels.OfType<MeasurementLineViewModel>())
                {
                    line.GeometryChanged -= OnLineGeometryChanged;
                }
            }
            if (thermalImage != null)
            {
                thermalImage.Changed -= OnImageChanged;
                thermalImage = null;
            }
            profileLines.Clear();
        }

        private void OnMeasurementsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // A Reset lists no old or new items, so every line is dropped and rebuilt from the
                // collection's current contents.
                var current = imageViewModel;
                Detach();
                imageViewModel = current;
                Attach();
                return;
            }
            if (e.OldItems != null)
            {
                foreach (var line in e.OldItems.OfType<MeasurementLineViewModel>())
                {
                    line.GeometryChanged -= OnLineGeometryChanged;
                    // Removed lines are found by the Identity string; a measurement with no
                    // matching profile line is skipped.
                    var profileLine = profileLines.FirstOrDefault(p => p.Name == line.MeasurementShape.Identity.ToString());
                    if (profileLine != null) profileLines.Remove(profileLine);
                }
            }
            if (e.NewItems != null)
            {
                foreach (var line in e.NewItems.OfType<MeasurementLineViewModel>())
                {
                    AddLine(line);
                }
            }
            UpdateScale();
        }

        private void AddLine(MeasurementLineViewModel line)
        {
            var profileLine = new ProfileLineViewModel
            {
                Name = line.MeasurementShape.Identity.ToString(),
                Title = line.Name
            };
            // The entry is chosen by the current count, not by the line: with lines A and B,
            // removing A and adding C gives C the entry at index 1, the same as B. If the settings
            // have fewer entries, the line keeps its default stroke and direction.
            var settings = ChartSettings.Lines.ElementAtOrDefault(profileLines.Count);
            if (settings != null)
            {
                // The stored colour is a packed ARGB integer; it is split through
                // System.Drawing.Color and rebuilt as a WPF colour.
                var c = System.Drawing.Color.FromArgb(settings.Color);
                profileLine.Stroke = Color.FromArgb(c.A, c.R, c.G, c.B);
                profileLine.IsReversed = settings.Reverse;
            }
            profileLines.Add(profileLine);
            line.GeometryChanged += OnLineGeometryChanged;
            // The new line gets its data at once; without a thermal image UpdateLine returns
            // without raising LineUpdated.
            UpdateLine(line, profileLine);
        }

        private void OnLineGeometryChanged(object sender, EventArgs e)
        {
            var line = sender as MeasurementLineViewModel;
            if (line == null) return;
            var profileLine = profileLines.FirstOrDefault(p => p.Name == line.MeasurementShape.Identity.ToString());
            if (profileLine != null)
            {
                UpdateLine(line, profileLine);
                UpdateScale();
            }
        }

        private void OnImageChanged(object sender, ImageChangedEventArgs e)
        {
            // The work is passed to Run.Dispatched, and the image view model and its lines are
            // read inside the callback, so the refresh uses whatever they are when it runs.
            Run.Dispatched(() =>
            {
                var thermalViewModel = imageViewModel as ThermalImageViewModel;
                if (thermalViewModel == null) return;
                foreach (var line in thermalViewModel.MeasurementViewModels.OfType<MeasurementLineViewModel>())
                {
                    var profileLine = profileLines.FirstOrDefault(p => p.Name == line.MeasurementShape.Identity.ToString());
                    if (profileLine != null) UpdateLine(line, profileLine);
                }
                UpdateScale();
            });
        }

        private void UpdateLine(MeasurementLineViewModel line, ProfileLineViewModel profileLine)
        {
            var measurementLine = line.MeasurementShape as MeasurementLine;
            // A line whose shape is not a MeasurementLine, or any line while no thermal image is
            // held, is skipped without raising LineUpdated.
            if (thermalImage == null || measurementLine == null) return;

            profileLine.Update(thermalImage, measurementLine);
            var handler = LineUpdated;
            if (handler != null)
            {
                handler(this, new LineDataUpdatedEventArgs { Line = profileLine });
            }
        }

        /// <summary>
        /// Auto spans the lines' minimum to maximum, Fixed takes the settings' fixed values, the IR scale the
        /// image's scale range.
        /// </summary>
        private void UpdateScale()
        {
            switch (ChartSettings.Scale)
            {
                case ProfileScaleOptions.Auto:
                    // With no lines, Auto leaves the previous minimum and maximum. With line
                    // ranges 12–30 and 15–41, the chart spans 12 to 41.
                    if (profileLines.Count > 0)
                    {
                        ScaleMinimum = profileLines.Min(l => l.Minimum);
                        ScaleMaximum = profileLines.Max(l => l.Maximum);
                    }
                    break;
                case ProfileScaleOptions.Fixed:
                    ScaleMinimum = ChartSettings.FixedMin;
                    ScaleMaximum = ChartSettings.FixedMax;
                    break;
                // Every option other than Auto and Fixed takes the image's scale range, and keeps
                // the previous values when no thermal image is held.
                default:
                    if (thermalImage != null)
                    {
                        ScaleMinimum = thermalImage.Scale.Range.Minimum;
                        ScaleMaximum = thermalImage.Scale.Range.Maximum;
                    }
                    break;
            }
        }
    }
}
