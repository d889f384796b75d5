/*
 * Code-behind for a context menu bound to one measurement view model. Assigning Measurement puts a
 * filter on the default collection view of that measurement's Results and exposes the view as
 * ResultsView. The filter shows only the first result for a spot measurement and the first three
 * for any other measurement. Routed command handlers delete the measurement through
 * ThermalImageViewModel, or open edit dialogs for local parameters and local markers.
 * DeleteVisibility and LocalMarkersVisibility let the host hide menu entries.
 */
namespace Valvobex.Atlas.Wpf.UI.Views
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    using Valvobex.Atlas.Wpf.UI.ViewModels;

    /// <summary>
    /// Interaction logic for MeasurementContextMenu.xaml
    /// </summary>
    internal partial class MeasurementContextMenu
    {
        /// <summary>
        /// Pairs a measurement with a parameter value set. It defaults to null and has no change
        /// callback.
        /// </summary>
        public static readonly DependencyProperty MeasurementInfoProperty =
            DependencyProperty.Register(
            "MeasurementInfo",
            typeof(Tuple<MeasurementViewModel, ParameterValueSet>),
            typeof(MeasurementContextMenu),
            new UIPropertyMetadata(null));

        public Tuple<MeasurementViewModel, ParameterValueSet> MeasurementInfo
        {
            get { return (Tuple<MeasurementViewModel, ParameterValueSet>)this.GetValue(MeasurementInfoProperty); }
            set { this.SetValue(MeasurementInfoProperty, value); }
        }

        /// <summary>
        /// Registered with OnMeasurementChanged, so each new value rebuilds the filtered
        /// ResultsView.
        /// </summary>
        public static readonly DependencyProperty MeasurementProperty =
            DependencyProperty.Register(
            "Measurement",
            typeof(MeasurementViewModel),
            typeof(MeasurementContextMenu),
            new UIPropertyMetadata(null, OnMeasurementChanged));

        public MeasurementViewModel Measurement
        {
            get { return (MeasurementViewModel)this.GetValue(MeasurementProperty); }
            set { SetValue(MeasurementProperty, value); }
        }

        public static void OnMeasurementChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            MeasurementContextMenu myControl = obj as MeasurementContextMenu;
            // Forwards to the instance overload. The `as` casts turn any value that is not a
            // MeasurementViewModel into null.
            myControl.OnMeasurementChanged(args.OldValue as MeasurementViewModel, args.NewValue as MeasurementViewModel);
        }

        public void OnMeasurementChanged(MeasurementViewModel oldValue, MeasurementViewModel newValue)
        {
            // GetDefaultView returns a view shared with every other binding to the same
            // collection, so the old filter is cleared rather than left hiding results elsewhere.
            if (oldValue != null && this.ResultsView != null)
            {
                this.ResultsView.Filter = null;
            }

            // If the new value is null, ResultsView keeps the old view with its filter removed.
            if (newValue != null)
            {
                this.ResultsView = System.Windows.Data.CollectionViewSource.GetDefaultView(newValue.Results);
                this.ResultsView.Filter = this.FilterMessageList;
            }
        }

        public static readonly DependencyProperty ResultsViewProperty =
            DependencyProperty.Register(
            "ResultsView",
            typeof(System.ComponentModel.ICollectionView),
            typeof(MeasurementContextMenu),
            new UIPropertyMetadata(null));

        public System.ComponentModel.ICollectionView ResultsView
        {
            get { return (System.ComponentModel.ICollectionView)this.GetValue(ResultsViewProperty); }
            set { this.SetValue(ResultsViewProperty, value); }
        }

        /// <summary>
        /// Filter predicate that keeps an item by its position in Measurement.Results, found with
        /// IndexOf. For a spot measurement with results A, B, C, only A passes. For any other
        /// measurement with A, B, C, D, the first three pass and D is hidden.
        /// </summary>
        public bool FilterMessageList(object item)
        {
            Result result = item as Result;
            int index = Measurement.Results.IndexOf(result);

            // The spot check comes first, so a spot measurement never takes the three-result
            // branch.
            if (Measurement is MeasurementSpotViewModel)
            {
                if (index == 0)
                {
                    return true;
                }
                return false;
            }
            else
            {
                if (index < 3)
                {
                    return true;
                }
                return false;
            }
        }

        public static readonly DependencyProperty ThermalImageViewModelProperty =
            DependencyProperty.Register(
            "ThermalImageViewModel",
            typeof(ThermalImageViewModel),
            typeof(MeasurementContextMenu),
            new UIPropertyMetadata(null));

        public ThermalImageViewModel ThermalImageViewModel
        {
            get { return (ThermalImageViewModel)this.GetValue(ThermalImageViewModelProperty); }
            set { SetValue(ThermalImageViewModelProperty, value); }
        }

        /// <summary>
        /// Defaults to Visible, so the delete entry shows unless the host sets it otherwise.
        /// </summary>
        public static readonly DependencyProperty DeleteVisibilityProperty =
            DependencyProperty.Register(
            "DeleteVisibility",
            typeof(Visibility),
            typeof(MeasurementContextMenu),
            new UIPropertyMetadata(Visibility.Visible));

        public Visibility DeleteVisibility
        {
            get { return (Visibility)this.GetValue(DeleteVisibilityProperty); }
            set { SetValue(DeleteVisibilityProperty, value); }
        }

        /// <summary>
        /// Defaults to Visible, like DeleteVisibility.
        /// </summary>
        public static readonly DependencyProperty LocalMarkersVisibilityProperty =
           DependencyProperty.Register(
           "LocalMarkersVisibility",
           typeof(Visibility),
           typeof(MeasurementContextMenu),
           new UIPropertyMetadata(Visibility.Visible));

        public Visibility LocalMarkersVisibility
        {
            get { return (Visibility)this.GetValue(LocalMarkersVisibilityProperty); }
            set { SetValue(LocalMarkersVisibilityProperty, value); }
        }

        public MeasurementContextMenu()
        {
            this.InitializeComponent();
        }

        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // A null parameter is ignored. A non-null parameter that is not a MeasurementViewModel
            // reaches RemoveMeasurement as null through the `as` cast.
            if (e.Parameter != null)
            {
                this.ThermalImageViewModel.RemoveMeasurement(e.Parameter as MeasurementViewModel);
            }
        }

        private void TogglePlotCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
           
        }

        private void SetParameterValues_OnExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Passes the command parameter uncast, with null as the second argument.
            LocalParametersViewModel.ShowLocalParametersEditDialog(e.Parameter, null);
        }

        private void SetLocalMarkers_OnExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // The parameter is cast to MeasurementRoiViewModel, so a parameter of any other type
            // arrives as null.
            LocalMarkersViewModel.ShowLocalMarkersEditDialog(e.Parameter as MeasurementRoiViewModel);
        }

        /// <summary>
        /// Returns true unconditionally, so both can-execute handlers below always enable their
        /// commands.
        /// </summary>
        private bool CanExecuteIfSequenceIsNotPlaying()
        {
            return true;
        }

        private void SetParameterValues_OnCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExecuteIfSequenceIsNotPlaying();
        }

        private void SetLocalMarkers_OnCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExecuteIfSequenceIsNotPlaying();
        }
    }
}
