/*
 * Pairs one image measurement shape with the view-model state the UI binds to: name, results,
 * thermal parameters, edit mode, label visibility and z-order. Built with a shape, it copies the
 * shape's name and custom-parameter flag and subscribes to the shape's Changed event, which leads
 * to UpdateViewModels through Run.Dispatched. Geometry edits go the other way: derived classes
 * call InvokeGeometryChanged, and the handler of GeometryChanged writes them back with
 * UpdateModels. Unregister drops the subscription, and Dispose calls it before releasing the three
 * thermal parameters.
 */
using System;
using System.Collections.ObjectModel;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.Common.Threading;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Base of the measurement view models: keeps one image measurement shape and its view model in step.
    /// A change of the shape in the image updates the view model (UpdateViewModels); a change of the view
    /// model's geometry raises GeometryChanged, on which the owner writes it back (UpdateModels).
    /// </summary>
    public abstract class MeasurementViewModel : Observable, IDisposable
    {
        /// <summary>
        /// The collection instance never changes, so bindings and derived classes add and remove
        /// entries in place.
        /// </summary>
        private readonly ObservableCollection<Result> results = new ObservableCollection<Result>();
        private MeasurementShape measurementShape;
        private bool useCustomObjectParameters;
        /// <summary>
        /// True unless a derived class turns it off through the protected setter.
        /// </summary>
        private bool supportsCustomObjectParameters = true;
        private bool isInEditMode;
        private ShapeLabelVisibility shapeLabelVisibility;
        private int zIndex;
        private string name = string.Empty;

        /// <summary>
        /// Without a shape, ThermalImage and MeasurementShape stay null and the parameters are
        /// created unbound; UseCustomObjectParameters then only changes the local flag.
        /// </summary>
        protected MeasurementViewModel()
        {
            Emissivity = new EmissivityParameter();
            ReflectedTemperature = new ReflectedTemperatureParameter();
            Distance = new DistanceParameter();
        }

        protected MeasurementViewModel(MeasurementShape measurementShape, ThermalImage thermalImage)
        {
            this.measurementShape = measurementShape;
            ThermalImage = thermalImage;
            // The parameters are built with the shape even when it is null, before the null check
            // below.
            Emissivity = new EmissivityParameter(measurementShape);
            ReflectedTemperature = new ReflectedTemperatureParameter(measurementShape);
            Distance = new DistanceParameter(measurementShape);
            if (measurementShape != null)
            {
                name = measurementShape.Name;
                useCustomObjectParameters = measurementShape.ThermalParameters.UseCustomObjectParameters;
                // This subscription must be matched by Unregister, or the shape keeps a reference
                // to this view model through the handler and keeps calling it.
                measurementShape.Changed += OnMeasurementShapeChanged;
            }
        }

        public event EventHandler<EventArgs> GeometryChanged;

        protected ThermalImage ThermalImage { get; private set; }

        public MeasurementShape MeasurementShape
        {
            get { return measurementShape; }
        }

        /// <summary>The name shown on the image; taken from the shape when created, then kept here.</summary>
        public string Name
        {
            get { return name; }
            set
            {
                // Setting the same name raises nothing; a new one raises both Name and Label,
                // since Label defaults to Name.
                if (name == value)
                {
                    return;
                }
                name = value;
                OnPropertyChanged(() => Name);
                OnPropertyChanged(() => Label);
            }
        }

        public virtual string Label
        {
            get { return Name; }
        }

        public ObservableCollection<Result> Results
        {
            get { return results; }
        }

        internal Parameter Emissivity { get; private set; }

        internal Parameter ReflectedTemperature { get; private set; }

        internal Parameter Distance { get; private set; }

        public bool UseCustomObjectParameters
        {
            get { return useCustomObjectParameters; }
            set
            {
                if (useCustomObjectParameters == value)
                {
                    return;
                }
                useCustomObjectParameters = value;
                // The flag is written through to the shape's thermal parameters only when a shape
                // exists.
                if (measurementShape != null)
                {
                    measurementShape.ThermalParameters.UseCustomObjectParameters = value;
                }
                OnPropertyChanged(() => UseCustomObjectParameters);
            }
        }

        public bool SupportsCustomObjectParameters
        {
            get { return supportsCustomObjectParameters; }
            protected set
            {
                supportsCustomObjectParameters = value;
                OnPropertyChanged(() => SupportsCustomObjectParameters);
            }
        }

        public bool IsInEditMode
        {
            get { return isInEditMode; }
            set
            {
                isInEditMode = value;
                OnPropertyChanged(() => IsInEditMode);
            }
        }

        public ShapeLabelVisibility ShapeLabelVisibility
        {
            get { return shapeLabelVisibility; }
            set
            {
                shapeLabelVisibility = value;
                OnPropertyChanged(() => ShapeLabelVisibility);
                // Label is raised too, so bindings on it re-read the label after the visibility
                // changes.
                OnPropertyChanged(() => Label);
            }
        }

        public int ZIndex
        {
            get { return zIndex; }
            set
            {
                zIndex = value;
                OnPropertyChanged(() => ZIndex);
            }
        }

        protected internal void InvokeGeometryChanged()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call can't leave a null to invoke.
            var handler = GeometryChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>Writes the view model's state to the image shape.</summary>
        public virtual void UpdateModels()
        {
        }

        /// <summary>Reads the image shape's state into the view model.</summary>
        protected virtual void UpdateViewModels()
        {
            OnPropertyChanged(() => Label);
        }

        private void OnMeasurementShapeChanged(object sender, MeasurementEventArgs e)
        {
            // The shape's change is not handled inline; it is passed to Run.Dispatched, so
            // UpdateViewModels and its overrides run where that call schedules them.
            Run.Dispatched(UpdateViewModels);
        }

        /// <summary>Stops following the image shape.</summary>
        public virtual void Unregister()
        {
            if (measurementShape != null)
            {
                measurementShape.Changed -= OnMeasurementShapeChanged;
            }
        }

        public virtual void Dispose()
        {
            // Unregistering comes first so no shape change reaches the view model while its
            // parameters are being released.
            Unregister();
            Emissivity.Release();
            ReflectedTemperature.Release();
            Distance.Release();
        }
    }
}
