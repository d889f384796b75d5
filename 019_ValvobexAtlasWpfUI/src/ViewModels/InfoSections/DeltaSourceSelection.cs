/*
 * Wraps one operand a delta can use: a measurement, represented by the info items shown for it, or
 * the reference temperature. Create takes the info items of one measurement and uses the first
 * item's measurement. It builds one property selection per property listed for that measurement
 * type, each with a title and a value member. It then subscribes to every item's Updating and
 * Releasing events and re-raises Updating as its own event carrying the item that changed. Release
 * detaches those handlers and empties the lists.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Localization;
using Valvobex.Atlas.Wpf.Common.Mvvm;

#endregion

// ReSharper disable once CheckNamespace
namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    /// <summary>
    /// View model of a Delta source in Edit Measurement Parameters dialog.
    /// </summary>
    public class DeltaSourceSelection : Observable
    {
        bool shouldSelectProperty = false;

        /// <summary>
        /// A measurement source's name is what a delta stores as an operand, which is how
        /// UpdateSources finds the entry again. The reference temperature shows a localized label,
        /// and a source without a measurement shows "?".
        /// </summary>
        public string Name
        {
            get
            {
                if (IsReferenceTemperature)
                {
                    return AtlasLocalization.Common_ReferenceTemperature;
                }
                return Measurement == null ? "?" : Measurement.Name;
            }
        }

        public bool ShouldSelectProperty
        {
            get { return shouldSelectProperty; }
            set
            {
                if (shouldSelectProperty == value)
                {
                    return;
                }
                shouldSelectProperty = value;
                OnPropertyChanged(() => ShouldSelectProperty);
            }
        }
        public MeasurementShape Measurement { get; internal set; }
        /// <summary>
        /// Create never sets this, so selections built there are always measurement sources.
        /// </summary>
        public bool IsReferenceTemperature { get; internal set; }
        public List<DeltaSourcePropertySelection> Properties { get; private set; }
        public List<MeasurementInfoItemViewModel> MeasurementInfoItems { get; private set; }
        
        public static DeltaSourceSelection Create(List<MeasurementInfoItemViewModel> measurementInfoItems)
        {
            // An empty list yields null rather than a selection without a measurement.
            if (measurementInfoItems.Count == 0)
            {
                return null;
            }

            // ToList makes a private copy, so clearing MeasurementInfoItems in Release does not
            // empty the caller's list.
            var selection = new DeltaSourceSelection 
            { 
                Measurement = measurementInfoItems.First().Measurement,
                MeasurementInfoItems = measurementInfoItems.ToList(),
                Properties = new List<DeltaSourcePropertySelection>()
            };

            var type = selection.Measurement.GetType();
            var properties = MeasurementInfoItemViewModel.MeasurementProperties[type];
            foreach (var property in properties)
            {
                var dsp = new DeltaSourcePropertySelection
                {
                    Property = property,
                    PropertyTitle = MeasurementInfoItemViewModel.GetMeasurementPropertyTitle(property.Name)
                };
                dsp.SetValueMember();
                selection.Properties.Add(dsp);
            }

            selection.RegisterEvents();

            return selection;
        }


        /// <summary>
        /// Release passes true. Without item lists there is nothing to attach or detach.
        /// </summary>
        void RegisterEvents(bool unregister=false)
        {
            if (MeasurementInfoItems == null)
            {
                return;
            }
            if (unregister)
            {
                foreach (var infoItem in MeasurementInfoItems)
                {
                    infoItem.Releasing -= OnInfoItemReleasing;
                    infoItem.Updating -= OnInfoItemUpdating;
                }
            }
            else 
            {
                foreach (var infoItem in MeasurementInfoItems)
                {
                    infoItem.Releasing += OnInfoItemReleasing;
                    infoItem.Updating += OnInfoItemUpdating;
                }
            }
        }

        void OnInfoItemUpdating(object sender, EventArgs e)
        {
            var ev = Updating;
            if (ev != null)
            {
                // A sender that is not an info item gives a null Source.
                ev(this, new DeltaSourceUpdatingEventArgs{ Source = sender as MeasurementInfoItemViewModel});
            }
        }

        internal event EventHandler<DeltaSourceUpdatingEventArgs> Updating;

        void OnInfoItemReleasing(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handlers are detached before the list is cleared, because RegisterEvents walks
        /// MeasurementInfoItems to find the items.
        /// </summary>
        public void Release()
        {
            RegisterEvents(true);
            if (MeasurementInfoItems != null)
            {
                MeasurementInfoItems.Clear();
            }
            if (Properties != null)
            {
                Properties.Clear();
            }
            Measurement = null;
            Properties = null;
        }
    }
}
