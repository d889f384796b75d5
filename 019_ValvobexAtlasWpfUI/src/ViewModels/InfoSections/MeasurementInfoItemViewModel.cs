/*
 * Builds the rows of a measurements info panel, one row per displayed value of a measurement
 * shape. A static table, filled once by the static constructor, maps each supported shape type to
 * the reflected properties it shows. FromMeasurement turns a shape into rows using that table, and
 * each row reads its value, name, visibility and local-parameter flag from the shape in Update.
 * Renaming a row writes a section-unique name back to the shape and to the matching measurement
 * view model on the image. ReplaceMeasurement swaps the underlying shape while keeping its
 * position in the image's measurement list, and Release detaches the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Common.Extensions;
using Valvobex.Atlas.Localization;

namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    public class MeasurementInfoItemViewModel : Observable
    {
        #region measurement property name defintions

        /// <summary>
        /// These strings are compared against reflected property names and passed to
        /// Type.GetProperty, so each must match the real property name on the measurement types
        /// exactly.
        /// </summary>
        internal const string MaxPropertyName = "Max";
        internal const string MinPropertyName = "Min";
        internal const string AveragePropertyName = "Average";
        internal const string ObjectAreaPropertyName = "ObjectArea";
        internal const string ObjectLengthPropertyName = "ObjectLength";
        internal const string ValuePropertyName = "Value";
        internal const string ReferenceTemperatureString = "ReferenceTemperature";

        #endregion
        
        private MeasurementsSectionViewModel section;
        private MeasurementShape measurement;
        private Type measurementType;

        private string measurementName;
        private string initialMeasurementName;
        protected bool showMeasurementName;

        private PropertyInfo property;
        protected bool isVisible = true;

        private int _precision = 1;
        private UnitType _unitType;
        private int _dimension = 1;
        private double measurementValue;
        private bool hasLocalParameters;

        /// <summary>
        /// Keyed by concrete shape type; the list order is the order of the rows FromMeasurement
        /// creates for that shape.
        /// </summary>
        internal static readonly Dictionary<Type, List<PropertyInfo>> MeasurementProperties;

        static MeasurementInfoItemViewModel()
        {
            MeasurementProperties = new Dictionary<Type, List<PropertyInfo>>();

            CreateMeasurementProperties();
        }

        public MeasurementInfoItemViewModel(MeasurementsSectionViewModel section, MeasurementShape measurement,
                                            PropertyInfo property, Type measurementType = null)
        {
            this.section = section;
            this.measurement = measurement;
            this.property = property;
            // Falls back to the runtime type of the shape when no type is passed, which is the key
            // used in MeasurementProperties.
            this.measurementType = measurementType ?? measurement.GetType();
            if (property != null)
            {
                // Visibility is worked out before Update runs, so the row starts with the right
                // state even before its first refresh.
                this.isVisible = GetMeasurementPropertyEnabledState(measurement, property);
            }
            Update();
        }

        public MeasurementsSectionViewModel Section
        {
            get { return section; }
        }

        public MeasurementShape Measurement
        {
            get { return measurement; }
        }

        internal virtual void ReplaceMeasurement(MeasurementShape newMeasurement)
        {
            int oldIndex = -1;
            // Returns null when the image view model holds no thermal image, in which case the
            // measurement list is left untouched and only the reference is swapped.
            var image = Section.InfoPanelViewModel.ImageViewModel.GetImage<Image.ThermalImage>();

            if (measurement != null && image != null)
            {
                // Remembering the index lets the replacement be put back at the same place in the
                // list.
                oldIndex = image.Measurements.IndexOf(measurement);
                image.Measurements.Remove(measurement);
                measurement = null;
            }

            measurement = newMeasurement;

            if (oldIndex > -1 && image != null)
            {
                // Expects the new shape to have been appended to the end of the list already. For
                // example, with the old shape at index 2 of 5, removal leaves 4 items, the new one
                // is appended as item 5, and Move(4, 2) puts it back at position 2.
                image.Measurements.Move(image.Measurements.Count - 1, oldIndex);
            }
            
            // Every bound value depends on the shape, so all of them are re-announced after the
            // swap.
            OnPropertyChanged(() => Measurement);
            OnPropertyChanged(() => MeasurementName);
            OnPropertyChanged(() => PropertyTitle);
            OnPropertyChanged(() => MeasurementValue);
            OnPropertyChanged(() => HasLocalParameters);
        }

        internal Type MeasurementType
        {
            get { return measurementType; }
        }

        private double GetValue(Image.ThermalValue thermalValue)
        {
            return thermalValue.Value;
        }

        internal event EventHandler Updating;
        internal virtual void Update()
        {
            if (measurement != null)
            {
                // values shown can be updated by the user, so keep updated
                MeasurementName = measurement.Name;
                if (measurement.ThermalParameters!= null)
                {
                    HasLocalParameters = measurement.ThermalParameters.UseCustomObjectParameters;
                }

                // The value is read through reflection from the property this row stands for, and
                // only ThermalValue results update MeasurementValue.
                var thermalValue = Property.GetValue(measurement, null) as Image.ThermalValue;
                if (thermalValue != null)
                {
                    MeasurementValue = GetValue(thermalValue);
                }
                // Visibility follows the shape's current enable flags, so a hot spot, cold spot or
                // average that is switched off on the shape hides its row.
                if (Property.Name == MaxPropertyName)
                {
                    IsVisible = measurement.IsHotSpotEnabled();
                }
                else if (Property.Name == MinPropertyName)
                {
                    IsVisible = measurement.IsColdSpotEnabled();
                }
                else if (Property.Name == AveragePropertyName)
                {
                    IsVisible = measurement.IsAverageEnabled();
                }
                else if (Property.Name == ObjectAreaPropertyName)
                {
                    // Area and length rows overwrite the value read above with the object size and
                    // switch formatting to distance units: three decimals, squared units
                    // (dimension 2) for area and plain units (dimension 1) for length.
                    var rectangle = measurement as MeasurementRectangle;
                    if (rectangle != null)
                    {
                        IsVisible = rectangle.IsAreaEnabled;
                        MeasurementValue = rectangle.ObjectArea.Value;
                        Precision = 3;
                        Dimension = 2;
                        UnitType = UnitType.Dist;
                    }
                    var ellipse = measurement as MeasurementEllipse;
                    if (ellipse != null)
                    {
                        IsVisible = ellipse.IsAreaEnabled;
                        MeasurementValue = ellipse.ObjectArea.Value;
                        Precision = 3;
                        Dimension = 2;
                        UnitType = UnitType.Dist;
                    }
                }
                else if (Property.Name == ObjectLengthPropertyName)
                {
                    var line = measurement as MeasurementLine;
                    if (line != null)
                    {
                        IsVisible = line.IsLengthEnabled;
                        MeasurementValue = line.ObjectLength.Value;
                        Precision = 3;
                        Dimension = 1;
                        UnitType = UnitType.Dist;
                    }
                }
                // The handler is copied to a local before the null check so an unsubscribe on
                // another thread between the check and the call cannot leave a null delegate to
                // invoke.
                var updating = Updating;
                if (updating != null)
                {
                    updating(this, EventArgs.Empty);
                }
            }
        }

        internal event EventHandler Releasing;
        internal virtual void Release()
        {
            // Releasing is raised before the references are cleared so handlers can still read the
            // section, shape and property of the row being released.
            var releasing = Releasing;
            if (releasing != null)
            {
                releasing(this, EventArgs.Empty);
            }
            this.section = null;
            this.measurement = null;
            this.measurementType = null;
            this.property = null;
        }

        public string MeasurementName
        {
            get
            {
                if (measurement != null)
                {
                    // Resyncs the cached name with the shape whenever the two differ, since the
                    // name can be changed elsewhere; the first non-blank name seen is kept as the
                    // initial name.
                    if (string.IsNullOrEmpty(measurementName) || !string.Equals(measurement.Name, measurementName))
                    {
                        measurementName = measurement.Name;
                        if (string.IsNullOrWhiteSpace(initialMeasurementName) && !string.IsNullOrWhiteSpace(measurementName))
                        {
                            initialMeasurementName = measurementName;
                        }
                    }
                }
                return measurementName;
            }
            set
            {
                // Compares with the cached name, not the shape's name, so setting the same value
                // twice does nothing and raises no notification.
                if (string.Equals(measurementName, value))
                {
                    return;
                }
                // Despite its name, this is true when the current name is blank.
                bool hadName = string.IsNullOrWhiteSpace(measurementName);

                // first time setting name, this will be our initial name
                if (hadName && !string.IsNullOrWhiteSpace(value) && string.IsNullOrWhiteSpace(initialMeasurementName))
                {
                    initialMeasurementName = value;
                }

                //if we are clearing our name, revert to the initial name for this measurement
                string finalName = value;
                // Clearing the name with an empty or whitespace value brings back the initial name
                // instead of leaving the shape unnamed.
                if (string.IsNullOrWhiteSpace(value) && !string.IsNullOrWhiteSpace(initialMeasurementName))
                {
                    finalName = initialMeasurementName;
                }
                else
                {
                    finalName = value;
                }

                // make sure unique in section
                int index = 1;
                var initialName = finalName;
                while (true)
                {
                    var items = Section.Items;
                    // Other rows of the same shape are skipped, because one shape has several rows
                    // and would otherwise clash with itself. Only names of other shapes in the
                    // section count as duplicates.
                    var first = items.Where(x => x != this && x.Measurement != this.Measurement && string.Equals(x.Measurement.Name, finalName)).FirstOrDefault();
                    if (first == null)
                    {
                        break;
                    }
                    else
                    {
                        index++;
                        // Numbering starts at 2. For example, if "Box" is taken, the loop tries
                        // "Box (2)", then "Box (3)", always built from the unsuffixed name until
                        // one is free.
                        finalName = string.Format("{0} ({1})", initialName, index);
                    }
                }
                     
                // The shape, the cache and the image-side measurement view model all receive the
                // same final name, so every place that shows it stays in step.
                measurement.Name = measurementName = finalName;

                var ivm = Section.InfoPanelViewModel.ImageViewModel as ThermalImageViewModel;
                
                if (ivm != null)
                {
                    var mvm = ivm.MeasurementViewModels.Where(x => x.MeasurementShape == measurement).FirstOrDefault();
                    if (mvm != null)
                    {
                        mvm.Name = finalName;
                    }
                    // Pending changes are flagged only when an existing, non-blank name is
                    // replaced; giving a name to a shape that had none leaves the image clean.
                    if (!hadName)
                    {
                        // avoids dirtying a new-from-template image
                        ivm.HasPendingChanges = true;
                    }
                }
                OnPropertyChanged(() => MeasurementName);
            }
        }

        public bool ShowMeasurementName
        {
            get
            {
                return showMeasurementName;
            }
            internal set
            {
                if (showMeasurementName == value)
                {
                    return;
                }
                showMeasurementName = value;
                OnPropertyChanged(() => ShowMeasurementName);
            }
        }

        public virtual string PropertyTitle
        {
            get
            {
                // Uses the name of the current property, so the title follows the row whenever
                // Property is reassigned.
                return GetMeasurementPropertyTitle(Property.Name);
            }
        }

        internal static string GetMeasurementPropertyTitle(string propertyName)
        {
            {
                // Value rows and any other unlisted names fall through to an empty title.
                switch (propertyName)
                {
                    case AveragePropertyName:
                        return AtlasLocalization.Editing_Info_AverageShort;
                    case MaxPropertyName:
                        return AtlasLocalization.Common_Max;
                    case MinPropertyName:
                        return AtlasLocalization.Common_Min;
                    case ObjectAreaPropertyName:
                        return AtlasLocalization.Common_Area;
                    case ObjectLengthPropertyName:
                        return AtlasLocalization.Common_Length;
                    default:
                        break;
                }
            }
            return string.Empty;
        }

        public PropertyInfo Property
        {
            get { return property; }
            internal set
            {
                if (property == value)
                {
                    return;
                }
                property = value;
                OnPropertyChanged(() => Property);
                // The title is derived from the property, so it is re-announced together with it.
                OnPropertyChanged(() => PropertyTitle);
            }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            internal set
            {
                if (isVisible == value)
                {
                    return;
                }
                isVisible = value;
                OnPropertyChanged(() => IsVisible);
            }
        }

        public virtual bool ShowMeasurementValue
        {
            get
            {
                // Virtual so that derived row types can report a different value for this
                // property.
                return true;
            }
        }

        /// <summary>
        /// Defaults to one decimal; Update raises it to three for area and length rows.
        /// </summary>
        public int Precision
        {
            get
            {
                return _precision;
            }
            internal set
            {
                if (_precision == value)
                {
                    return;
                }
                _precision = value;
                OnPropertyChanged(() => Precision);
            }
        }

        public UnitType UnitType
        {
            get
            {
                return _unitType;
            }
            internal set
            {
                if (_unitType == value)
                {
                    return;
                }
                _unitType = value;
                OnPropertyChanged(() => UnitType);
            }
        }

        public int Dimension
        {
            get
            {
                return _dimension;
            }
            internal set
            {
                if (_dimension == value)
                {
                    return;
                }
                _dimension = value;
                OnPropertyChanged(() => Dimension);
            }
        }

        public double MeasurementValue
        {
            get
            {
                return measurementValue;
            }
            internal set
            {
                // Changes smaller than 0.001 are treated as no change and raise no notification.
                // For example, going from 20.0 to 20.0005 keeps 20.0.
                if (Math.Abs(measurementValue - value) < 0.001)
                {
                    return;
                }
                measurementValue = value;
                OnPropertyChanged(() => MeasurementValue);
            }
        }

        public bool HasLocalParameters
        {
            get
            {
                return hasLocalParameters;
            }
            internal set
            {
                if ( hasLocalParameters == value)
                {
                    return;
                }
                hasLocalParameters = value;
                OnPropertyChanged(() => HasLocalParameters);
            }
        }

        internal static List<MeasurementInfoItemViewModel> FromMeasurement(MeasurementsSectionViewModel section, MeasurementShape measurement)
        {
            var deltaType = typeof(MeasurementDelta);
            var items = new List<MeasurementInfoItemViewModel>();

            // Polygons get no rows, so the caller receives an empty list.
            if (measurement is MeasurementPolygon)
            {
                return items;
            }
            var type = measurement.GetType();

            // The dictionary indexer throws KeyNotFoundException for a shape type that
            // CreateMeasurementProperties did not register, so every shape type passed in must
            // have an entry.
            foreach (var property in MeasurementProperties[type])
            {
                MeasurementInfoItemViewModel item = null;

                // The check is on the exact type, so only MeasurementDelta itself gets the
                // specialised row.
                if(type == deltaType)
                {
                    //  this exists b/c delta shows 3 values on 1 line (diff, T1, T2)
                    // that don't have separate properties on the delta measurement
                    // and we have some specializations: temp properties don't do diff, ect
                    item = new DeltaInfoItemViewModel(section, measurement, property, type);
                }
                else
                { 
                    item = new MeasurementInfoItemViewModel(section, measurement, property, type);
                }
                items.Add(item);
            }
            if (items.Count > 0)
            {
                // Only the first row of a shape shows its name; the remaining rows of that shape
                // list just their values.
                items.First().ShowMeasurementName = true;
            }
            return items;
        }

        private static bool GetMeasurementPropertyEnabledState(MeasurementShape measurement, PropertyInfo property)
        {
            // Value rows and unmatched shapes fall through to true, so such rows are visible by
            // default.
            switch (property.Name)
            {
                case MinPropertyName:
                    return measurement.IsColdSpotEnabled();
                case MaxPropertyName:
                    return measurement.IsHotSpotEnabled();
                case AveragePropertyName:
                    return measurement.IsAverageEnabled();
                case ObjectAreaPropertyName:
                    var rectangle = measurement as MeasurementRectangle;
                    if (rectangle != null)
                    {
                        return rectangle.IsAreaEnabled;
                    }
                    var ellipse = measurement as MeasurementEllipse;
                    if (ellipse != null)
                    {
                        return ellipse.IsAreaEnabled;
                    }
                    break;
                case ObjectLengthPropertyName:
                    var line = measurement as MeasurementLine;
                    if (line != null)
                    {
                        return line.IsLengthEnabled;
                    }
                    break;
                default:
                    break;
            }
            return true;

        }

        private static IEnumerable<PropertyInfo> GetProperties(Type type, IEnumerable<string> propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                // Type.GetProperty yields null for a name the type does not declare as a public
                // property, and that null is passed on as an entry.
                yield return type.GetProperty(propertyName);
            }
        }

        /// <summary>
        /// Spot and delta shapes show a single Value row. Rectangles and ellipses show max, min,
        /// average and area, while lines show max, min, average and length. The name arrays set the
        /// row order for each shape type.
        /// </summary>
        private static void CreateMeasurementProperties()
        {
            Type type = typeof(MeasurementSpot);
            MeasurementProperties[type] = GetProperties(type, new string[]
                                                              {
                                                                  ValuePropertyName,
                                                              }).ToList();

            var spotMeasurement = new string[]
                                      {
                                          MaxPropertyName, MinPropertyName,
                                          AveragePropertyName,
                                          ObjectAreaPropertyName,
                                      };
            type = typeof(MeasurementRectangle);
            // The same name array is reused for rectangles and ellipses, but the properties are
            // looked up on each concrete type separately.
            MeasurementProperties[type] = GetProperties(type, spotMeasurement).ToList();

            type = typeof(MeasurementEllipse);
            MeasurementProperties[type] = GetProperties(type, spotMeasurement).ToList();

            var lineMeasurement = new string[]
                                      {
                                          MaxPropertyName, MinPropertyName,
                                          AveragePropertyName,
                                          ObjectLengthPropertyName
                                      };
            type = typeof(MeasurementLine);
            MeasurementProperties[type] = GetProperties(type, lineMeasurement).ToList();


            type = typeof(MeasurementDelta);
            MeasurementProperties[type] = GetProperties(type, new string[]
                                                              {
                                                                  ValuePropertyName,
                                                              }).ToList();
        }
    }
}
