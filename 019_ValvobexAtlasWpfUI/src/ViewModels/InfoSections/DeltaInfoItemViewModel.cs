/*
 * Keeps an info item for a delta measurement in step with the two operands it subtracts, each a
 * DeltaSourceSelection from the section plus a chosen DeltaSourcePropertySelection. Changing a
 * source builds a new measurement on the image through ReplaceDelta. Changing a property only
 * rewrites a ValueMember on the existing MeasurementDelta. Both paths end in Update, which
 * compares the delta's operand names and value members with cached copies and, only when one
 * differs, re-reads the matching selections from Section.DeltaSources and raises notifications.
 * The item also listens to the section's reference-temperature event and to each source's Updating
 * event, and Release removes those handlers.
 */
#region

using System;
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
    /// View model for an information item of a Delta measurement.
    /// </summary>
    public class DeltaInfoItemViewModel : MeasurementInfoItemViewModel
    {
        /// <summary>
        /// The flag records whether OnSource1Updating is attached to source1.Updating, so
        /// RegisterSource1 does not add the handler twice.
        /// </summary>
        private DeltaSourceSelection source1;
        private bool isSource1Registered;
        /// <summary>
        /// Stays null when side 1 is the reference temperature, since that side has no property to
        /// pick.
        /// </summary>
        private DeltaSourcePropertySelection sourceProperty1;

        private DeltaSourceSelection source2;
        private bool isSource2Registered;
        private DeltaSourcePropertySelection sourceProperty2;

        /// <summary>
        /// Snapshot of the delta's operands as last seen by Update. The strings start null, so the
        /// first Update that finds a MeasurementDelta with named operands counts as a change and
        /// fills the selections.
        /// </summary>
        private string lastMeasurement1;
        private string lastMeasurement2;
        private ValueMember lastValueMember1;
        private ValueMember lastValueMember2;


        #region Construction

        public DeltaInfoItemViewModel(
            MeasurementsSectionViewModel section,
            MeasurementShape measurement,
            System.Reflection.PropertyInfo property,
            Type measurementType = null)
            : base(section, measurement, property, measurementType)
        {
            // Removed again in Release. The Update that follows fills the source selections from
            // the measurement passed in.
            section.ReferenceTemperatureChanged += OnReferenceTemperatureChanged;
            Update();
        }

        #endregion


        void OnReferenceTemperatureChanged(object sender, ReferenceTemperatureChangedEventArgs e)
        {
            // The item whose setter changed the temperature has already raised its own
            // notifications, so it ignores the echo from Section.RaiseReferenceTemperatureChanged.
            if (ReferenceEquals(e.Source, this))
            {
                return;
            }
            OnPropertyChanged(() => ReferenceTemperature);
            Update();
        }


        #region ReferenceTemperature
        /// <summary>
        /// The value lives in the image's ThermalParameters, not in this item. With no thermal
        /// image, the getter yields 0.0.
        /// </summary>
        public double ReferenceTemperature
        {
            get
            {
                var image = Section.InfoPanelViewModel.ImageViewModel.GetImage<ThermalImage>();
                return image != null ? image.ThermalParameters.ReferenceTemperature : 0.0;
            }
            set
            {
                var image = Section.InfoPanelViewModel.ImageViewModel.GetImage<ThermalImage>();
                // Differences under 0.001 count as equal. For example, setting 20.0004 while 20.0
                // is stored returns early with no notification.
                if (Math.Abs(image.ThermalParameters.ReferenceTemperature - value) < 0.001)
                {
                    return;
                }

                try
                {
                    image.ThermalParameters.ReferenceTemperature = value;
                    // Only a delta with a reference-temperature side depends on this value, so
                    // only then is the item recomputed.
                    if ((Source1 != null && Source1.IsReferenceTemperature) ||
                        (Source2 != null && Source2.IsReferenceTemperature))
                    {
                        Update();
                    }
                    OnPropertyChanged(() => ReferenceTemperature);
                    // Lets the other items in the section refresh through
                    // OnReferenceTemperatureChanged; this item is skipped there by the sender
                    // check.
                    Section.RaiseReferenceTemperatureChanged(this);
                }
                catch
                {
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds a new delta measurement on the image and swaps it in for the current one, keeping
        /// the old name. A reference-temperature side always uses ValueMember.RefTemp.
        /// </summary>
        void ReplaceDelta(
            DeltaSourceSelection newSource1,
            ValueMember valueMember1,
            DeltaSourceSelection newSource2,
            ValueMember valueMember2)
        {
            // With no thermal image nothing is rebuilt, but the image view model is still marked
            // as having pending changes.
            var image = Section.InfoPanelViewModel.ImageViewModel.GetImage<ThermalImage>();
            if (image != null)
            {
                // The section's measurement event handling is switched off around the add and the
                // swap, and switched back on only after Update has run.
                Section.RegisterMeasurementEvents(false);
                // Read before the add, so the new delta can take over the old name after
                // ReplaceMeasurement.
                var name = Measurement.Name;
                var delta = image.Measurements.Add(
                    newSource1.IsReferenceTemperature ? ReferenceTemperatureString : newSource1.Name,
                    newSource1.IsReferenceTemperature ? ValueMember.RefTemp : valueMember1,
                    newSource2.IsReferenceTemperature ? ReferenceTemperatureString : newSource2.Name,
                    newSource2.IsReferenceTemperature ? ValueMember.RefTemp : valueMember2);
                ReplaceMeasurement(delta);
                delta.Name = name;
                // The new operands differ from the cached ones, so Update rebuilds the source
                // selections from the new delta.
                Update();
                Section.RegisterMeasurementEvents();
            }

            Section.InfoPanelViewModel.ImageViewModel.HasPendingChanges = true;
        }

        #region Source1


        public DeltaSourceSelection Source1
        {
            get { return source1; }
            set
            {
                if (ReferenceEquals(source1, value))
                {
                    return;
                }

                // Side 2 keeps its current value member. A side with no chosen property, such as a
                // reference-temperature side, falls back to RefTemp.
                var valueMember2 = SourceProperty2 != null ? SourceProperty2.ValueMember : ValueMember.RefTemp;

                // Detaches from the old source and clears the field. ReplaceDelta then reaches
                // UpdateSources, which sets source1 from the new delta and registers it. If value
                // is null, source1 stays null and the measurement is left unchanged.
                RegisterSource1(true);
                source1 = null;
                if (value != null)
                {
                    // A measurement source starts on the value member of the first entry in its
                    // Properties list.
                    ReplaceDelta(
                        value,
                        value.IsReferenceTemperature ? ValueMember.RefTemp : value.Properties.First().ValueMember,
                        Source2,
                        valueMember2);
                }
                OnPropertyChanged(() => Source1);
            }
        }

        /// <summary>
        /// Attaches or detaches OnSource1Updating according to the flag. It does nothing while
        /// source1 is null, so callers must unregister before clearing the field.
        /// </summary>
        void RegisterSource1(bool unregister = false)
        {
            if (source1 == null)
            {
                return;
            }
            if (unregister)
            {
                if (isSource1Registered)
                {
                    source1.Updating -= OnSource1Updating;
                    isSource1Registered = false;
                }
            }
            else
            {
                if (!isSource1Registered)
                {
                    source1.Updating += OnSource1Updating;
                    isSource1Registered = true;
                }
            }
        }

        void OnSource1Updating(object sender, DeltaSourceUpdatingEventArgs e)
        {
            // Reacts only when the updating info item shows the property chosen for side 1. For
            // example, if side 1 uses Max, only the Max item of that measurement triggers Update.
            if (e.Source.Property == SourceProperty1.Property)
            {
                Update();
            }
        }
        #endregion

        #region SourceProperty1


        public DeltaSourcePropertySelection SourceProperty1
        {
            get { return sourceProperty1; }
            set
            {
                if (ReferenceEquals(sourceProperty1, value))
                {
                    return;
                }
                // A measurement side must keep a property, so an attempt to clear it is ignored.
                // Only a reference-temperature side, or no source at all, may have null.
                if (source1 != null && !source1.IsReferenceTemperature && value == null)
                {
                    return;
                }

                // Unlike Source1, this keeps the same measurement object and changes only its
                // ValueMember1 in place.
                sourceProperty1 = value;
                if (value != null && Measurement != null)
                {
                    if (Measurement is MeasurementDelta)
                    {
                        ((MeasurementDelta) Measurement).ValueMember1 = value.ValueMember;
                    }
                }
                // Update sees the changed ValueMember1 against lastValueMember1 and refreshes the
                // selections and PropertyTitle.
                Update();
                OnPropertyChanged(() => SourceProperty1);
            }
        }
        #endregion

        #region Source2


        public DeltaSourceSelection Source2
        {
            get { return source2; }
            set
            {
                if (ReferenceEquals(source2, value))
                {
                    return;
                }

                // Side 1 keeps its current value member, falling back to RefTemp when no property
                // is chosen. The reasoning mirrors the Source1 setter.
                var valueMember1 = SourceProperty1 != null ? SourceProperty1.ValueMember : ValueMember.RefTemp;

                RegisterSource2(true);
                source2 = null;
                if (value != null)
                {
                    ReplaceDelta(
                        Source1,
                        valueMember1,
                        value,
                        value.IsReferenceTemperature ? ValueMember.RefTemp : value.Properties.First().ValueMember);
                }
                OnPropertyChanged(() => Source2);
            }
        }

        /// <summary>
        /// Counterpart of RegisterSource1 for the second source and OnSource2Updating, with its own
        /// registration flag.
        /// </summary>
        void RegisterSource2(bool unregister = false)
        {
            if (source2 == null)
            {
                return;
            }
            if (unregister && isSource2Registered)
            {
                source2.Updating -= OnSource2Updating;
                isSource2Registered = false;
                return;
            }
            if (!isSource2Registered)
            {
                source2.Updating += OnSource2Updating;
                isSource2Registered = true;
            }
        }

        void OnSource2Updating(object sender, DeltaSourceUpdatingEventArgs e)
        {
            // Same filter as OnSource1Updating, using the property chosen for side 2.
            if (e.Source.Property == SourceProperty2.Property)
            {
                Update();
            }
        }
        #endregion

        #region SourceProperty2


        public DeltaSourcePropertySelection SourceProperty2
        {
            get { return sourceProperty2; }
            set
            {
                if (ReferenceEquals(sourceProperty2, value))
                {
                    return;
                }
                // Same rule as SourceProperty1: clearing is ignored unless side 2 is the reference
                // temperature.
                if (source2 != null && !source2.IsReferenceTemperature && value == null)
                {
                    return;
                }

                sourceProperty2 = value;
                if (value != null && Measurement != null)
                {
                    if (Measurement is MeasurementDelta)
                    {
                        ((MeasurementDelta) Measurement).ValueMember2 = value.ValueMember;
                    }
                }
                Update();
                OnPropertyChanged(() => SourceProperty2);
            }
        }
        #endregion


        /// <summary>
        /// Maps the delta's operand names back to section selections. The reference-temperature
        /// string picks the entry with IsReferenceTemperature, and any other name picks the entry
        /// with that Name. First() throws when nothing matches, so DeltaSources must contain every
        /// operand. The fields are set directly rather than through the setters, so the measurement
        /// is not rebuilt again.
        /// </summary>
        void UpdateSources()
        {
            var delta = Measurement as MeasurementDelta;
            if (delta != null)
            {
                DeltaSourceSelection selection1 = null;
                if (delta.Measurement1 == ReferenceTemperatureString)
                {
                    selection1 = Section.DeltaSources.Where(x => x.IsReferenceTemperature).First();
                }
                else
                {
                    selection1 = Section.DeltaSources.Where(x => x.Name == delta.Measurement1).First();
                }

                // The selection and its property are replaced only when a different source object
                // is found.
                if (!ReferenceEquals(source1, selection1))
                {
                    // Detaches from the old source before the swap, so it no longer drives Update.
                    // The new source is registered once its property is set.
                    RegisterSource1(true);
                    source1 = selection1;
                    OnPropertyChanged(() => Source1);
                    
                    if (!selection1.IsReferenceTemperature)
                    {
                        // Picks the property whose value member matches the delta. For example,
                        // ValueMember1 Max selects the Max entry of that source.
                        sourceProperty1 = selection1.Properties.Where(x => x.ValueMember == delta.ValueMember1).First();
                    }
                    else
                    {
                       sourceProperty1 = null; 
                    }
                    RegisterSource1();
                    OnPropertyChanged(() => SourceProperty1);
                }

                DeltaSourceSelection selection2 = null;
                if (delta.Measurement2 == ReferenceTemperatureString)
                {
                    selection2 = Section.DeltaSources.Where(x => x.IsReferenceTemperature).First();
                }
                else
                {
                    selection2 = Section.DeltaSources.Where(x => x.Name == delta.Measurement2).First();
                }

                if (!ReferenceEquals(source2, selection2))
                {
                    RegisterSource2(true);
                    source2 = selection2;
                    OnPropertyChanged(() => Source2);
                    if (!selection2.IsReferenceTemperature)
                    {
                        sourceProperty2 = selection2.Properties.Where(x => x.ValueMember == delta.ValueMember2).First();
                    }
                    else
                    {
                        sourceProperty2 = null;
                    }
                    RegisterSource2();
                    OnPropertyChanged(() => SourceProperty2);
                }
            }
        }


        /// <summary>
        /// Called only after a change is detected, so the next Update compares against these
        /// values.
        /// </summary>
        void UpdateLast(MeasurementDelta delta)
        {
            lastMeasurement1 = delta.Measurement1;
            lastMeasurement2 = delta.Measurement2;
            lastValueMember1 = delta.ValueMember1;
            lastValueMember2 = delta.ValueMember2;
        }


        /// <summary>
        /// Runs the base update first, then checks the operands. For example, after SourceProperty1
        /// switches from Max to Min, ValueMember1 differs from lastValueMember1, so the selections
        /// and title refresh. A repeat call with nothing changed does only the base work.
        /// </summary>
        internal override void Update()
        {
            base.Update();

            var delta = Measurement as MeasurementDelta;
            if (delta != null)
            {
                bool changed = false;
                changed |= (delta.Measurement1 != lastMeasurement1);
                changed |= (delta.Measurement2 != lastMeasurement2);
                changed |= (delta.ValueMember1 != lastValueMember1);
                changed |= (delta.ValueMember2 != lastValueMember2);
                if (changed)
                {
                    UpdateLast(delta);
                    UpdateSources();
                    OnPropertyChanged(() => PropertyTitle);
                }
            }
        }

        /// <summary>
        /// Each source is unregistered before its field is cleared, because RegisterSource1 and
        /// RegisterSource2 do nothing once the field is null.
        /// </summary>
        internal override void Release()
        {
            if (Section != null)
            {
                Section.ReferenceTemperatureChanged -= OnReferenceTemperatureChanged;
            }
            RegisterSource1(true);
            source1 = null;
            RegisterSource2(true);
            source2 = null;
            sourceProperty1 = null;
            sourceProperty2 = null;
            base.Release();
        }

        /// <summary>
        /// Example: Sp1 with Max minus a reference gives "Sp1.Max - &lt;short ref label&gt;". Value
        /// and Auto add no suffix. The reference label is chosen by ValueMember.RefTemp, not by the
        /// name.
        /// </summary>
        public override string PropertyTitle
        {
            get
            {
                var delta = Measurement as MeasurementDelta;
                if (delta != null)
                {
                    // Only members other than RefTemp and Value get a suffix. For example, Average
                    // becomes ".Average".
                    var valueMember1 = string.Empty;
                    if (delta.ValueMember1 != ValueMember.RefTemp &&
                        delta.ValueMember1 != ValueMember.Value)
                    {
                        valueMember1 = "." + delta.ValueMember1.ToString();
                    }

                    var valueMember2 = string.Empty;
                    if (delta.ValueMember2 != ValueMember.RefTemp &&
                        delta.ValueMember2 != ValueMember.Value)
                    {
                        valueMember2 = "." + delta.ValueMember2.ToString();
                    }

                    var name1 = delta.ValueMember1 == ValueMember.RefTemp
                                    ? AtlasLocalization.Common_ReferenceTemperature_Short
                                    : delta.Measurement1;
                    var name2 = delta.ValueMember2 == ValueMember.RefTemp
                                    ? AtlasLocalization.Common_ReferenceTemperature_Short
                                    : delta.Measurement2;
                    // For example, a measurement named Bx1 with Average minus a RefTemp side gives
                    // "Bx1.Average - " followed by the short reference label.
                    return String.Format("{0}{1} - {2}{3}", name1, valueMember1, name2, valueMember2);
                }
                // Not a delta measurement, so there is no title.
                return String.Empty;
            }
        }
    }
}
