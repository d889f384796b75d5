/*
 * Presents a delta measurement on a thermal image. It has one enabled result and two operand
 * slots, MeasurementA and MeasurementB, each paired with a result. Setting a slot makes that
 * measurement's first result the slot's result, and a result change notifies and raises geometry
 * changed. UpdateViewModels copies the delta's operand names and value member names onto the slots
 * and their results, then notifies Label. Custom object parameters are turned off for this
 * measurement kind.
 */
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using System.Windows.Controls;
using System.Linq;

// ReSharper disable once CheckNamespace
namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    class MeasurementDeltaViewModel : MeasurementViewModel
    {
        private readonly MeasurementDelta _imageMeasurement;
        private MeasurementViewModel _measurementA;
        private MeasurementViewModel _measurementB;
        private Result _resultA;
        private Result _resultB;


        public MeasurementDeltaViewModel(MeasurementShape measurementShape, ThermalImage thermalImage)
            : base(measurementShape, thermalImage)
        {
            // The as-cast yields null for a shape that is not a MeasurementDelta. The field is
            // read only once a slot is set.
            _imageMeasurement = measurementShape as MeasurementDelta;

            // The single result carries an empty name and is enabled from the start.
            Result result = new Result("")
            {
                IsEnabled = true
            };

            Results.Add(result);

            Init();
            // Both slots are still null at construction, so no marker is touched yet.
            UpdateMarkerViewModels();
            UpdateGeometryViewModels();

            SupportsCustomObjectParameters = false;
        }

        #region Private Methods

        void Init()
        {
        }

        public override void UpdateModels()
        {
            // Base models are updated first, then the marker and geometry models.
            base.UpdateModels();
            UpdateMarkerModels();
            UpdateGeometryModels();
        }

        private void UpdateMarkerModels()
        {
        }

        private void UpdateGeometryModels()
        {
        }

        #region Overriden methods
        protected override void UpdateViewModels()
        {
            base.UpdateViewModels();
            UpdateMarkerViewModels();
            UpdateGeometryViewModels();
            // Label is raised after the slots are refreshed, since the operand names may have
            // changed.
            OnPropertyChanged(() => Label);
        }

        /// <summary>
        /// A marker whose measurement is not yet assigned is left as it is.
        /// </summary>
        private void UpdateMarkerViewModels()
        {
            if (MeasurementA != null)
            {
                MeasurementA.Name = _imageMeasurement.Measurement1;
                // ResultA was taken from the slot's measurement when the slot was set. Its name
                // becomes the enum name, so ValueMember.Max gives "Max".
                ResultA.Name = _imageMeasurement.ValueMember1.ToString();
            }

            if (MeasurementB != null)
            {
                MeasurementB.Name = _imageMeasurement.Measurement2;
                ResultB.Name = _imageMeasurement.ValueMember2.ToString();
            }
        }

        private void UpdateGeometryViewModels()
        {
        }
        #endregion

        #endregion


        #region Public  Properties

        public MeasurementViewModel MeasurementA
        {
            get
            {
                return _measurementA;
            }
            set
            {
                // Null and the current value are ignored, so once set a slot cannot be cleared.
                // First() throws for a measurement with no results.
                if (value != _measurementA && value != null)
                {
                    _measurementA = value;
                    ResultA = _measurementA.Results.First();
                    OnPropertyChanged("MeasurementA");
                }
            }
        }
        
        public MeasurementViewModel MeasurementB
        {
            get
            {
                return _measurementB;
            }
            set
            {
                if (value != _measurementB && value != null)
                {
                    _measurementB = value;
                    ResultB = _measurementB.Results.First();
                    OnPropertyChanged("MeasurementB");
                }
            }
        }

        public Result ResultA
        {
            get
            {
                return _resultA;
            }
            set
            {
                // Compared by reference. Each real change raises PropertyChanged and geometry
                // changed.
                if (value != _resultA )
                {
                    _resultA = value;
                    OnPropertyChanged("ResultA");
                    InvokeGeometryChanged();
                }
            }
        }

        public Result ResultB
        {
            get
            {
                return _resultB;
            }
            set
            {
                if (value != _resultB)
                {
                    _resultB = value;
                    OnPropertyChanged("ResultB");
                    InvokeGeometryChanged();
                }
            }
        }
        #endregion
    }
}
