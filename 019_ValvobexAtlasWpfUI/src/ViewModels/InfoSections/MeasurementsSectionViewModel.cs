/*
 * Keeps a list of info rows for the measurements of the panel's thermal image in step with that
 * image's measurement collection. The Items getter builds the list on first read. Create adds a
 * reference-temperature delta source, adds rows for the measurements already present, and then
 * subscribes to Added, Changed and Removed, which feed the same add, update and remove paths.
 * Visibility edits on a row re-run UpdateMeasurementVisibilities, which adds or drops a disabled
 * placeholder row. Release unsubscribes and releases all rows and delta sources.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Controls;
using Valvobex.Atlas.Wpf.UI.Controls.InfoSections;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Atlas.Image.Measurements;

namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    [ValidForThermalImage]
    public class MeasurementsSectionViewModel : InfoSectionViewModel
    {
        /// <summary>
        /// Returned by GetDefaultOrder as this section's position when no stored order applies.
        /// </summary>
        public const Int32 MeasurementsSectionDefaultOrder = 3;

        public MeasurementsSectionViewModel(ImageInfoPanelViewModel infoPanelViewModel)
            : base(infoPanelViewModel)
        { }

        protected override int GetDefaultOrder()
        {
            return MeasurementsSectionDefaultOrder;
        }

        protected override GridLength GetDefaultColumnWidth()
        {
            // Same left column width as ParametersSectionViewModel.
            return InfoItemGrid.GetLength(1.25);
        }

        #region Create

        /// <summary>
        /// Runs only from the Items getter, once, while items is still empty; without a thermal
        /// image the list stays empty and no events are subscribed.
        /// </summary>
        void Create()
        {
            var thermalImage = InfoPanelViewModel.ImageViewModel.GetImage<Image.ThermalImage>();
            if (thermalImage != null)
            {
                // The reference-temperature choice goes into DeltaSources ahead of the sources
                // derived from the measurements below.
                DeltaSources.Add(new DeltaSourceSelection() { IsReferenceTemperature = true });

                foreach (var measurement in thermalImage.Measurements)
                {
                    OnMeasurementAddedPriv(measurement);
                    // Run per measurement so that one whose rows all start hidden gets its
                    // disabled placeholder at once.
                    UpdateMeasurementVisibilities(measurement);
                }
                // Subscribes only after the existing measurements are listed; later additions
                // arrive through OnMeasurementAdded.
                RegisterMeasurementEvents();
            }
        }

        #endregion

        #region Properties

        private ObservableCollection<MeasurementInfoItemViewModel> items;
        public ObservableCollection<MeasurementInfoItemViewModel> Items
        {
            get
            {
                if (items == null)
                {
                    items = new ObservableCollection<MeasurementInfoItemViewModel>();
                    // items is assigned before Create runs, so the Items reads inside
                    // OnMeasurementAddedPriv return this collection instead of calling Create
                    // again.
                    Create();
                }
                return items;
            }
        }

        private bool hasMeasurements;
        /// <summary>
        /// Recomputed after each add and remove as Items.Count &gt; 0, and set false by Release.
        /// </summary>
        public bool HasMeasurements
        {
            get
            {
                return hasMeasurements;
            }
            set
            {
                if (hasMeasurements == value)
                    return;

                hasMeasurements = value;
                OnPropertyChanged(() => HasMeasurements);
            }
        }
        #endregion

        #region Observer Events

        /// <summary>
        /// Guards against subscribing twice: calling RegisterMeasurementEvents(true) twice
        /// subscribes once, and calling it with false when not subscribed does nothing.
        /// </summary>
        private bool isMeasurementsChangedRegistered = false;
        internal virtual void RegisterMeasurementEvents(bool register = true)
        {
            var thermalImage = InfoPanelViewModel.ImageViewModel.GetImage<Image.ThermalImage>();
            if (thermalImage != null)
            {
                if (register && !isMeasurementsChangedRegistered)
                {
                    thermalImage.Measurements.Added += new EventHandler<MeasurementEventArgs>(OnMeasurementAdded);
                    thermalImage.Measurements.Changed += new EventHandler<MeasurementEventArgs>(OnMeasurementChanged);
                    thermalImage.Measurements.Removed += new EventHandler<MeasurementEventArgs>(OnMeasurementRemoved);
                }
                else if (!register && isMeasurementsChangedRegistered)
                {
                    // A new delegate instance still unsubscribes, because delegates compare equal
                    // by target and method.
                    thermalImage.Measurements.Added -= new EventHandler<MeasurementEventArgs>(OnMeasurementAdded);
                    thermalImage.Measurements.Changed -= new EventHandler<MeasurementEventArgs>(OnMeasurementChanged);
                    thermalImage.Measurements.Removed -= new EventHandler<MeasurementEventArgs>(OnMeasurementRemoved);
                }
                // Only updated when a thermal image exists; otherwise the flag keeps its previous
                // value.
                isMeasurementsChangedRegistered = register;
            }
        }

        private void OnMeasurementAdded(object sender, MeasurementEventArgs e)
        {
            OnMeasurementAddedPriv(e.MeasurementShape);
        }

        /// <summary>
        /// One measurement can yield several rows; each is hooked so that its IsVisible changes
        /// reach UpdateMeasurementVisibilities.
        /// </summary>
        void OnMeasurementAddedPriv(MeasurementShape measurement)
        {
            var items = MeasurementInfoItemViewModel.FromMeasurement(this, measurement);

            foreach (var item in items)
            {
                item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(measurementInfoItem_PropertyChanged);
                Items.Add(item);
            }

            // Only non-delta measurements can become delta sources, and only when
            // DeltaSourceSelection.Create returns one for their rows.
            if (measurement is MeasurementDelta == false)
            {
                var deltaSource = DeltaSourceSelection.Create(items);
                if (deltaSource != null)
                {
                    DeltaSources.Add(deltaSource);
                }
            }
            HasMeasurements = Items.Count > 0;
        }

        void measurementInfoItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts only to IsVisible changes raised by measurement rows; every other property is
            // ignored.
            if (sender is MeasurementInfoItemViewModel == false)
                return;

            var infoItem = (MeasurementInfoItemViewModel)sender;

            if (e.PropertyName != "IsVisible")
                return;

            UpdateMeasurementVisibilities(infoItem.Measurement);
        }

        /// <summary>
        /// Clears the name flag on the measurement's real rows. If any row is visible, the
        /// placeholder is removed and the first visible row shows the name. If none are visible, a
        /// placeholder goes in before the first row. Example: rows A and B with only B visible
        /// means B shows the name; with both hidden, a placeholder is inserted at A's index. A
        /// measurement with no rows is left alone.
        /// </summary>
        void UpdateMeasurementVisibilities(MeasurementShape measurement)
        {
            var measurementInfoItems = Items.Where(i => !(i is DisabledMeasurementInfoItemViewModel) && i.Measurement == measurement).ToList();
            measurementInfoItems.ForEach(i => i.ShowMeasurementName = false);

            if (measurementInfoItems.Any(i => i.IsVisible))
            {
                // remove any related disabled infoitems
                var disabledItem = Items.OfType<DisabledMeasurementInfoItemViewModel>().FirstOrDefault(i => i.Measurement == measurement);
                if (disabledItem != null)
                {
                    Items.Remove(disabledItem);
                }

                // different measurements are separated by the parent measurement name item
                var visibleMeasurements = measurementInfoItems.Where(i => i.IsVisible).ToList();
                visibleMeasurements.First().ShowMeasurementName = true;
            }
            else if (measurementInfoItems.Count > 0)
            {
                // disable editing
                var index = Items.IndexOf(measurementInfoItems.First());
                Items.Insert(index, new DisabledMeasurementInfoItemViewModel(this, measurement));
            }
        }

        private void OnMeasurementChanged(object sender, MeasurementEventArgs e)
        {
            OnMeasurementUpdatedPriv(e.MeasurementShape);
        }

        void OnMeasurementUpdatedPriv(MeasurementShape measurement)
        {
            // Placeholder rows match the measurement too, so they are updated as well.
            var infoItems = Items.Where(x => x.Measurement == measurement).ToList();
            foreach (var infoItem in infoItems)
            {
                infoItem.Update();
            }
        }

        private void OnMeasurementRemoved(object sender, MeasurementEventArgs e)
        {
            OnMeasurementRemovedPriv(e.MeasurementShape);
        }

        void OnMeasurementRemovedPriv(MeasurementShape measurement)
        {
            // Takes every row for the measurement, placeholder included. Each is unhooked and
            // released so that it no longer calls back into this section.
            var infoItems = Items.Where(x => x.Measurement == measurement).ToList();
            foreach (var infoItem in infoItems)
            {
                Items.Remove(infoItem);
                infoItem.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(measurementInfoItem_PropertyChanged);
                infoItem.Release();
            }

            // Removing a source measurement also removes every delta row that uses it as Source1
            // or Source2, then drops and releases its delta source entry.
            if (measurement is MeasurementDelta == false)
            {
                // Copied to a list so the loop does not enumerate Items while RemoveMeasurement
                // may be changing it.
                var deltaInfoItems = Items.OfType<DeltaInfoItemViewModel>().Where(x => (x.Source1 != null && x.Source1.Measurement == measurement) || (x.Source2 != null && x.Source2.Measurement == measurement)).ToList();
                foreach (var deltaInfoItem in deltaInfoItems)
                {
                    RemoveMeasurement(deltaInfoItem);
                }

                var deltaSource = DeltaSources.Where(x => x.Measurement == measurement).FirstOrDefault();
                if (deltaSource != null)
                {
                    DeltaSources.Remove(deltaSource);
                    deltaSource.Release();
                }
            }

            HasMeasurements = Items.Count > 0;
        }

        ObservableCollection<DeltaSourceSelection> deltaSources;
        public ObservableCollection<DeltaSourceSelection> DeltaSources
        {
            get { return deltaSources ?? (deltaSources = new ObservableCollection<DeltaSourceSelection>()); }
        }

        public override void Release()
        {
            // Unsubscribes first so no measurement event arrives during teardown.
            RegisterMeasurementEvents(false);

            base.Release();

            // Uses the field, not Items, so releasing a section that was never shown does not
            // build its list.
            foreach (var infoItem in items ?? Enumerable.Empty<MeasurementInfoItemViewModel>())
            {
                infoItem.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(measurementInfoItem_PropertyChanged);
                infoItem.Release();
            }
            if (items != null) items.Clear();
            foreach (var measurement in DeltaSources)
            {
                measurement.Release();
            }
            DeltaSources.Clear();

            HasMeasurements = false;
        }

        #endregion

        #region Remove Measurements

        /// <summary>
        /// Tries the thermal image view model first, through its measurement view model or, for a
        /// delta, through RemoveDelta. It falls back to removing the shape from the image's
        /// Measurements. A row without a measurement does nothing.
        /// </summary>
        void RemoveMeasurement(MeasurementInfoItemViewModel measurementInfoItem)
        {
            var measurementShape = measurementInfoItem.Measurement;
            if(measurementShape!=null)
            {
                var isRemovalFromImageViewModel = false;

                var thermalImageViewModel = InfoPanelViewModel.ImageViewModel as ThermalImageViewModel;
                if (thermalImageViewModel != null)
                {
                    //is not removed yet, so try deleting from ViewModel
                    var measurementVM = thermalImageViewModel.MeasurementViewModels.Where(x => x.MeasurementShape == measurementShape).FirstOrDefault();
                    if (measurementVM != null)
                    {
                        thermalImageViewModel.RemoveMeasurement(measurementVM);
                        isRemovalFromImageViewModel = true;
                    }

                    //maybe it was a delta -> try removing as well
                    if (!isRemovalFromImageViewModel && measurementShape is MeasurementDelta)
                    {
                        thermalImageViewModel.RemoveDelta((MeasurementDelta)measurementShape);
                        isRemovalFromImageViewModel = true;
                    }
                }

                if (!isRemovalFromImageViewModel)
                {
                    var thermalImage = InfoPanelViewModel.ImageViewModel.GetImage<Image.ThermalImage>();
                    if (thermalImage != null)
                    {
                        thermalImage.Measurements.Remove(measurementShape);
                    }
                }
            }
        }

        private ICommand removeMeasurementCommand;
        public ICommand RemoveMeasurementCommand
        {
            // The command parameter is the row whose measurement is removed.
            get { return removeMeasurementCommand ?? (removeMeasurementCommand = new DelegateCommand<MeasurementInfoItemViewModel>(RemoveMeasurement)); }
        }

        #endregion

        #region Reference Temperature Event

        /// <summary>
        /// Passes the delta row that triggered the change to subscribers; nothing happens when
        /// there are none.
        /// </summary>
        internal void RaiseReferenceTemperatureChanged(DeltaInfoItemViewModel source)
        {
            var handler = ReferenceTemperatureChanged;
            if (handler != null)
            {
                handler(this, new ReferenceTemperatureChangedEventArgs() { Source = source });
            }
        }

        internal event EventHandler<ReferenceTemperatureChangedEventArgs> ReferenceTemperatureChanged;

        #endregion
    }

    class ReferenceTemperatureChangedEventArgs : EventArgs
    {
        public DeltaInfoItemViewModel Source { get; set; }
    }

}
