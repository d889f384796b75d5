/*
 * Hosts a SciChart surface that draws one fast line series for each profile line held by a lazily
 * created ProfileViewModel. When the view model's ProfileLines collection changes, per-line
 * property handlers are attached or detached and the series of removed lines are dropped. The
 * LineUpdated event creates a series the first time it sees a line and afterwards only swaps that
 * series' data. Stroke and reversal edits are copied into the chart settings entry at the same
 * index, scale changes set the Y axis range, and the ImageViewModel dependency property is
 * forwarded to the view model.
 */
namespace Valvobex.Atlas.Wpf.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Abt.Controls.SciChart;
    using Abt.Controls.SciChart.Model.DataSeries;
    using Abt.Controls.SciChart.Visuals;
    using Abt.Controls.SciChart.Visuals.Axes;
    using Abt.Controls.SciChart.Visuals.RenderableSeries;
    using Valvobex.Atlas.Wpf.UI.Helpers;
    using Valvobex.Atlas.Wpf.UI.Interfaces;
    using Valvobex.Atlas.Wpf.UI.ViewModels;
    using System.ComponentModel;
    using DrawColor = System.Drawing.Color;

    /// <summary>
    /// User control for the profile view.
    /// </summary>
    public partial class ProfileControl : UserControl
    {
        /// <summary>
        /// Backing field for the lazy ProfileViewModel getter; it stays null until that getter
        /// first runs, which the constructor triggers.
        /// </summary>
        ProfileViewModel profileViewModel;
        /// <summary>
        /// Maps each line to the series drawn for it; it is created on the first LineUpdated, so
        /// the removal code checks it for null.
        /// </summary>
        Dictionary<ProfileLineViewModel, IRenderableSeries> seriesDict;

        /// <summary>
        /// Static, so it is shared by all instances: the first constructed control sets the runtime
        /// key and later ones skip it.
        /// </summary>
        private static bool isLicenseLoaded;
        
        /// <summary>
        /// Defaults to true, so a control starts in user mode unless a value is set.
        /// </summary>
        public static readonly DependencyProperty IsUserModeProperty =
            DependencyProperty.Register("IsUserMode", typeof(bool), typeof(ProfileControl), new PropertyMetadata(true));

        /// <summary>
        /// Specifies whether the profile control is in user mode or in edit mode.
        /// </summary>
        public bool IsUserMode
        {
            get { return (bool)GetValue(IsUserModeProperty); }
            set { SetValue(IsUserModeProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileControl"/> class.
        /// </summary>
        public ProfileControl()
        {
            // Runs before InitializeComponent, so the key is set before the XAML creates the chart
            // elements.
            LoadSciChartLicense();

            this.InitializeComponent();
            // Reading the property creates the view model and hooks its three events, so they are
            // wired before anything under RootGrid binds to it.
            this.RootGrid.DataContext = this.ProfileViewModel;
        }

        /// <summary>
        /// Gets the <see cref="System.Globalization.CultureInfo"/> that is used in the application.
        /// </summary>
        public static System.Globalization.CultureInfo CultureInfo
        {
            get
            {
                return System.Globalization.CultureInfo.CurrentCulture;
            }
        }

        private static void LoadSciChartLicense()
        {
            if (isLicenseLoaded)
            {
                return;
            }

            // The flag is set before the key call, so later calls return early even if this call
            // throws.
            isLicenseLoaded = true;

            const string LicenseKey = "SCICHART_RUNTIME_LICENSE_KEY_PLACEHOLDER";
            
            SciChartSurface.SetRuntimeLicenseKey(LicenseKey);
        }

        public ProfileViewModel ProfileViewModel
        {
            get
            {
                if (this.profileViewModel == null)
                {
                    this.profileViewModel = new ProfileViewModel();

                    this.profileViewModel.LineUpdated += this.OnProfileLineUpdated;
                    this.profileViewModel.PropertyChanged += this.OnProfileViewModelPropertyChange;
                    this.profileViewModel.ProfileLines.CollectionChanged += this.OnProfileLinesChanged;
                }

                return this.profileViewModel;
            }
        }

        /// <summary>
        /// Removals run before additions, so a Replace action first detaches the old items and then
        /// attaches the new ones. New lines only get a property handler here; their series appear
        /// when LineUpdated fires for them.
        /// </summary>
        private void OnProfileLinesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if ((e.OldItems != null) && (e.OldItems.Count > 0))
            {
                List<ProfileLineViewModel> removedLines = e.OldItems.Cast<ProfileLineViewModel>().ToList();
                foreach (ProfileLineViewModel line in removedLines)
                {
                    this.OnProfileLineRemoved(line);
                }
            }

            if ((e.NewItems != null) && (e.NewItems.Count > 0))
            {
                List<ProfileLineViewModel> addedLines = e.NewItems.Cast<ProfileLineViewModel>().ToList();
                foreach (ProfileLineViewModel line in addedLines)
                {
                    line.PropertyChanged += this.OnLinePropertyChanged;
                }
            }
        }

        private void OnProfileLineRemoved(ProfileLineViewModel line)
        {
            // Unsubscribing first stops a removed line from writing further stroke or reversal
            // edits back into the settings.
            line.PropertyChanged -= this.OnLinePropertyChanged;

            IRenderableSeries series = null;
            // Nothing else happens for a line that never had data, since its series is only made
            // on LineUpdated.
            if ((this.seriesDict != null) && this.seriesDict.TryGetValue(line, out series))
            {
                this.seriesDict.Remove(line);
                this.ChartSurface.RenderableSeries.Remove(series);
            }
        }

        private void OnLinePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ProfileLineViewModel line = sender as ProfileLineViewModel;
            // Lines and chart settings are matched by position; ElementAtOrDefault yields null
            // when the settings list is shorter than the line list, and then no setting is
            // written.
            if ((line != null) && this.ProfileViewModel.ProfileLines.Contains(line))
            {
                int index = this.ProfileViewModel.ProfileLines.IndexOf(line);
                ProfileLineSettings lineConfig = this.ProfileViewModel.ChartSettings.Lines.ElementAtOrDefault(index);
                if (lineConfig != null)
                {
                    if (e.PropertyName == "Stroke")
                    {
                        // Packs the WPF color into a System.Drawing ARGB integer, e.g. opaque red
                        // (255,255,0,0) gives 0xFFFF0000, which as a signed int is -65536.
                        lineConfig.Color = DrawColor.FromArgb(line.Stroke.A, line.Stroke.R, line.Stroke.G, line.Stroke.B).ToArgb();
                    }
                    else if (e.PropertyName == "IsReversed")
                    {
                        lineConfig.Reverse = line.IsReversed;
                    }
                }
            }

            // An existing series keeps the color it was created with, so a stroke change rebuilds
            // it. Removal drops the series and the handler, the handler is reattached, and a
            // synthetic update creates a new series in the new color with the line's current data.
            if (e.PropertyName == "Stroke")
            {
                OnProfileLineRemoved(line);
                line.PropertyChanged += this.OnLinePropertyChanged;
                OnProfileLineUpdated(this.ProfileViewModel, new LineDataUpdatedEventArgs { Line = line });
            }
        }

        private void OnProfileViewModelPropertyChange(object sender, PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "ScaleMinimum") || (e.PropertyName == "ScaleMaximum"))
            {
                ProfileViewModel vm = this.ProfileViewModel;
                var option = vm.SelectedScaleOption;
                // Only Auto and Fixed apply the view model's minimum and maximum to the Y axis;
                // any other scale option leaves the axis range as it is.
                if ((option.Option == ProfileScaleOptions.Auto) ||
                    (option.Option == ProfileScaleOptions.Fixed))
                {
                    double min = vm.ScaleMinimum;
                    double max = vm.ScaleMaximum;
                    this.YAxis.VisibleRange = new DoubleRange(min, max);
                }
            }
        }

        private void OnProfileLineUpdated(object sender, LineDataUpdatedEventArgs e)
        {
            if (this.seriesDict == null)
            {
                this.seriesDict = new Dictionary<ProfileLineViewModel, IRenderableSeries>();
            }

            IRenderableSeries series = null;
            // A line gets a series the first time it updates; later updates skip this block and
            // only swap the data below.
            if (!this.seriesDict.TryGetValue(e.Line, out series))
            {
                var s = new FastLineRenderableSeries();
                // set the color of the line
                s.SeriesColor = e.Line.Stroke;
                s.StrokeThickness = 1;
                s.Name = e.Line.Title;
                // TryFindResource returns null when the resource is missing, and the as cast also
                // yields null for a resource of another type; in both cases the series has no
                // rollover marker template.
                s.RolloverMarkerTemplate = this.TryFindResource("RolloverMarkerTemplate") as ControlTemplate;

                series = s;
                this.seriesDict[e.Line] = series;
                this.ChartSurface.RenderableSeries.Add(series);
            }

            // The cast throws if Data is not an IDataSeries, while a null Data is assigned as it
            // is.
            series.DataSeries = (IDataSeries)e.Line.Data;
        }

        public static readonly DependencyProperty ImageViewModelProperty =
            DependencyProperty.Register("ImageViewModel", typeof(ImageViewModel), typeof(ProfileControl), new PropertyMetadata(null, OnImageViewModelChanged));

        /// <summary>
        /// Gets/sets an <see cref="ImageViewModel"/>.
        /// </summary>
        public ImageViewModel ImageViewModel
        {
            get { return (ImageViewModel)GetValue(ImageViewModelProperty); }
            set { SetValue(ImageViewModelProperty, value); }
        }

        /// <summary>
        /// Static property-changed callback; it passes the new value, possibly null, to the
        /// instance, so the view model always holds the current image view model.
        /// </summary>
        private static void OnImageViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var profileControl = d as ProfileControl;
            if (profileControl == null)
            {
                return;
            }

            profileControl.OnImageViewModelChangedPriv(e.NewValue as ImageViewModel);
        }

        private void OnImageViewModelChangedPriv(ImageViewModel imageViewModel)
        {
            this.ProfileViewModel.ImageViewModel = imageViewModel;
        }
    }

    /// <summary>
    /// Carries the line whose data changed; the setter is internal, so only this assembly fills it
    /// in.
    /// </summary>
    public class LineDataUpdatedEventArgs : EventArgs
    {
        public ProfileLineViewModel Line { get; internal set; }
    }
}
