/*
 * View model for a single-point temperature measurement backed by a MeasurementSpot. It keeps
 * integer X and Y coordinates, a Value and one unnamed Result. UpdateModels writes the coordinates
 * to the model, while UpdateViewModels reads the coordinates and temperature back and refreshes
 * the Label. The pull path writes the coordinate fields directly and notifies only when a
 * coordinate moved, whereas the X and Y setters also raise the geometry-changed event.
 */
using System.Windows;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Atlas.Wpf.UI.Helpers;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class MeasurementSpotViewModel : MeasurementViewModel
    {
        private double _diameter;
        private int _x;
        private int _y;
        /// <summary>
        /// Null when the shape is not a MeasurementSpot, which makes the geometry sync methods
        /// no-ops.
        /// </summary>
        private readonly MeasurementSpot _imageMeasurement;
        public MeasurementSpotViewModel(MeasurementShape measurementShape, ThermalImage thermalImage)
            : base(measurementShape, thermalImage)
        {
            _imageMeasurement = measurementShape as MeasurementSpot;

            // This is the single result read as Results[0] in UpdateGeometryViewModels, so it must
            // be added before the update calls below.
            var result = new Result("");
            result.IsEnabled = true;
            Results.Add(result);

            Diameter = thermalImage.Measurements.GetSpotRadius();

            Init();
            UpdateMarkerViewModels();
            UpdateGeometryViewModels();
        }

        private void Init()
        {
            ZIndex = MeasurementZIndex.Spot;
        }
        public override void UpdateModels()
        {
            base.UpdateModels();
            UpdateMarkerModels();
            UpdateGeometryModels();
        }

        private void UpdateMarkerModels()
        {

        }
        private void UpdateGeometryModels()
        {
            if (_imageMeasurement == null)
                return;

            // Writes only the coordinates that differ to the model.
            if (_imageMeasurement.X != X)
                _imageMeasurement.X = X;

            if (_imageMeasurement.Y != Y)
                _imageMeasurement.Y = Y;
        }

        protected override void UpdateViewModels()
        {
            base.UpdateViewModels();
            UpdateMarkerViewModels();
            UpdateGeometryViewModels();

            // The label depends on the model's temperature, so it is refreshed after every pull.
            OnPropertyChanged(() => Label);
        }
        private void UpdateMarkerViewModels()
        {

        }
        private void UpdateGeometryViewModels()
        {
            if (_imageMeasurement == null)
                return;

            bool vmGeometryChanged = false;

            // Fields are set instead of X and Y, so the pull does not call InvokeGeometryChanged,
            // which the setters do.
            if (X != _imageMeasurement.X)
            {
                _x = _imageMeasurement.X;
                vmGeometryChanged = true;
            }
            if (Y != _imageMeasurement.Y)
            {
                _y = _imageMeasurement.Y;
                vmGeometryChanged = true;
            }
            #region Update value
            // Value and the result's value are refreshed on every pull, whether or not the spot
            // moved.
            Value = _imageMeasurement.Value.Value;

            #region Results

            Results[0].Value = _imageMeasurement.Value.Value;

            if (vmGeometryChanged)
            {
                // The result's location is updated only when a coordinate changed.
                Results[0].LocationX = X;
                Results[0].LocationY = Y;
                OnPropertyChanged("X");
                OnPropertyChanged("Y");
                OnPropertyChanged("Location");
            }

            #endregion //Results

            #endregion //Update value
        }

        /// <summary>
        /// Get the location of the shape cast to a Windows point object.
        /// </summary>
        public Point Location
        {
            // Built from the integer fields, so it follows both setter updates and pull updates.
            get { return new Point(_x, _y); }
        }


        /// <summary>
        /// Built from the shape's current temperature. Name returns the name alone, Locals returns
        /// the rounded temperature, and NameAndLocals returns both separated by a space; any other
        /// setting returns an empty string.
        /// </summary>
        public override string Label
        {
            get
            {
                var spot = MeasurementShape as MeasurementSpot;

                switch (ShapeLabelVisibility)
                {
                    case ShapeLabelVisibility.Name:
                        return Name;
                    case ShapeLabelVisibility.Locals:
                        return TemperatureHelpers.RoundTemperature(spot.Value.Value);
                    case ShapeLabelVisibility.NameAndLocals:
                        return Name + " " + TemperatureHelpers.RoundTemperature(spot.Value.Value);
                    default:
                        return "";
                }
            }
        }

        public double Value { get; set; }

        /// <summary>
        /// Get or set the X-coordinate of the measurement shape.
        /// </summary>
        public int X
        {
            get
            {
                return _x;
            }
            set
            {
                _x = value;
                OnPropertyChanged("X");
                OnPropertyChanged("Location");
                InvokeGeometryChanged();
            }
        }

        /// <summary>
        /// Get or set the Y-coordinate of the measurement shape.
        /// </summary>
        public int Y
        {
            get
            {
                return _y;
            }
            set
            {
                // Unlike X, Y raises its notifications and the geometry event only when the value
                // differs.
                if (_y != value)
                {
                    _y = value;
                    OnPropertyChanged("Y");
                    OnPropertyChanged("Location");
                    InvokeGeometryChanged();
                }
            }
        }

        public double Diameter
        {
            get { return _diameter; }
            private set
            {
                _diameter = 10;
                OnPropertyChanged("Diameter");
            }
        }

    }
}
