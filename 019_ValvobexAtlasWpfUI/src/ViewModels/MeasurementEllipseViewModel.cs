/*
 * Keeps an ellipse measurement on a thermal image and its view model in step in both directions.
 * UpdateModels pushes the view model's spot, average and area switches and its position and size
 * into the image measurement. UpdateViewModels pulls the switches, the max, min, average and area
 * values, the geometry and the spot positions back. The constructor pulls once, so a new view
 * model starts from the measurement's state. If the shape is not a MeasurementEllipse, every sync
 * step does nothing.
 */
using System.Drawing;
using Valvobex.Atlas.Image.Measurements;
using Measurements = Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class MeasurementEllipseViewModel : MeasurementRectangleBaseViewModel
    {
        private readonly MeasurementEllipse _imageMeasurement;

        public MeasurementEllipseViewModel(Measurements.Measurements.MeasurementShape measurementShape, Measurements.ThermalImage thermalImage):
            base(measurementShape, thermalImage)
        {
            _imageMeasurement = measurementShape as MeasurementEllipse;

            // Size reports the ellipse's area as a two-dimensional distance value with three
            // digits of precision.
            Size = new Result("Area")
                {
                    Precision = 3,
                    Dimension = Dimensions.TwoDimensions,
                    UnitType = UnitType.Dist,
                };

            UpdateMarkerViewModels();
            UpdateGeometryViewModels();
        }

        public override void UpdateModels()
        {
            // The base class syncs first, then markers, then geometry.
            base.UpdateModels();
            UpdateMarkerModels();
            UpdateGeometryModels();
        }

        protected void UpdateMarkerModels()
        {
            if (_imageMeasurement == null)
            {
                return;
            }

            // The view model's flags are read once into locals; each model flag is then written
            // only when it differs.
            bool hsEnabled = HotSpot.IsEnabled;
            bool hsShowMarker = HotSpot.ShowMarker;
            bool csEnabled = ColdSpot.IsEnabled;
            bool csShowMarker = ColdSpot.ShowMarker;
            bool avgEnabled = Average.IsEnabled;
            bool sizeEnabled = Size.IsEnabled;

            if (_imageMeasurement.IsHotSpotEnabled != hsEnabled)
            {
                _imageMeasurement.IsHotSpotEnabled = hsEnabled;
            }
            if (_imageMeasurement.IsHotSpotMarkerVisible != hsShowMarker)
            {
                _imageMeasurement.IsHotSpotMarkerVisible = hsShowMarker;
            }
            if (_imageMeasurement.IsColdSpotEnabled != csEnabled)
            {
                _imageMeasurement.IsColdSpotEnabled = csEnabled;
            }
            if (_imageMeasurement.IsColdSpotMarkerVisible != csShowMarker)
            {
                _imageMeasurement.IsColdSpotMarkerVisible = csShowMarker;
            }
            if (_imageMeasurement.IsAverageEnabled != avgEnabled)
            {
                _imageMeasurement.IsAverageEnabled = avgEnabled;
            }
            // The view model's Size switch maps to the model's area switch.
            if (_imageMeasurement.IsAreaEnabled != sizeEnabled)
            {
                _imageMeasurement.IsAreaEnabled = sizeEnabled;
            }
        }

        /// <summary>
        /// Public, unlike the marker step, so geometry alone can be pushed to the model.
        /// </summary>
        public void UpdateGeometryModels()
        {
            if (_imageMeasurement == null)
            {
                return;
            }

            // Location is replaced as a whole when either coordinate differs, e.g. X 10 and Y 20
            // against a location of (10, 25) sets (10, 20).
            if (X != _imageMeasurement.Location.X || Y != _imageMeasurement.Location.Y)
            {
                _imageMeasurement.Location = new Point(X, Y);
            }

            if (Width != _imageMeasurement.Width)
            {
                _imageMeasurement.Width = Width;
            }

            if (Height != _imageMeasurement.Height)
            {
                _imageMeasurement.Height = Height;
            }
        }

        protected override void UpdateViewModels()
        {
            base.UpdateViewModels();
            UpdateMarkerViewModels();
            UpdateGeometryViewModels();
        }

        /// <summary>
        /// Mirror of UpdateMarkerModels: each view model flag is overwritten from the model only
        /// when the two differ.
        /// </summary>
        protected void UpdateMarkerViewModels()
        {
            if (_imageMeasurement == null)
            {
                return;
            }

            if (HotSpot.IsEnabled != _imageMeasurement.IsHotSpotEnabled)
            {
                HotSpot.IsEnabled = _imageMeasurement.IsHotSpotEnabled;
            }
            if (HotSpot.ShowMarker != _imageMeasurement.IsHotSpotMarkerVisible)
            {
                HotSpot.ShowMarker = _imageMeasurement.IsHotSpotMarkerVisible;
            }
            if (ColdSpot.IsEnabled != _imageMeasurement.IsColdSpotEnabled)
            {
                ColdSpot.IsEnabled = _imageMeasurement.IsColdSpotEnabled;
            }
            if (ColdSpot.ShowMarker != _imageMeasurement.IsColdSpotMarkerVisible)
            {
                ColdSpot.ShowMarker = _imageMeasurement.IsColdSpotMarkerVisible;
            }
            if (Average.IsEnabled != _imageMeasurement.IsAverageEnabled)
            {
                Average.IsEnabled = _imageMeasurement.IsAverageEnabled;
            }
            if (Size.IsEnabled != _imageMeasurement.IsAreaEnabled)
            {
                Size.IsEnabled = _imageMeasurement.IsAreaEnabled;
            }
        }

        protected void UpdateGeometryViewModels()
        {
            if (_imageMeasurement == null)
            {
                return;
            }

            // Measured values come from the model: the hot spot takes Max, the cold spot Min, and
            // Size the object area.
            if (HotSpot.Value != _imageMeasurement.Max.Value)
            {
                HotSpot.Value = _imageMeasurement.Max.Value;
            }
            if (ColdSpot.Value != _imageMeasurement.Min.Value)
            {
                ColdSpot.Value = _imageMeasurement.Min.Value;
            }
            if (Average.Value != _imageMeasurement.Average.Value)
            {
                Average.Value = _imageMeasurement.Average.Value;
            }

            if (Size.Value != _imageMeasurement.ObjectArea.Value)
            {
                Size.Value = _imageMeasurement.ObjectArea.Value;
            }

            bool hasModifiedModel = false;

            // The backing fields are written directly instead of through the X, Y, Width and
            // Height properties, and notifications are raised once at the end.
            if (X != _imageMeasurement.Location.X)
            {
                _x = _imageMeasurement.Location.X;
                hasModifiedModel = true;
            }
            if (Y != _imageMeasurement.Location.Y)
            {
                _y = _imageMeasurement.Location.Y;
                hasModifiedModel = true;
            }
            if (Width != _imageMeasurement.Width)
            {
                _width = _imageMeasurement.Width;
                hasModifiedModel = true;
            }
            if (Height != _imageMeasurement.Height)
            {
                _height = _imageMeasurement.Height;
                hasModifiedModel = true;
            }

            // The flag is passed into each Set call and replaced by its result, so its value after
            // both calls decides whether notifications fire.
            hasModifiedModel = HotSpot.Set(_imageMeasurement.HotSpot.X, _imageMeasurement.HotSpot.Y, hasModifiedModel);
            hasModifiedModel = ColdSpot.Set(_imageMeasurement.ColdSpot.X, _imageMeasurement.ColdSpot.Y, hasModifiedModel);

            // All geometry properties are announced together, including Location and CenterPoint,
            // even if only one value changed, and both spots are then asked to notify.
            if (hasModifiedModel)
            {
                OnPropertyChanged("X");
                OnPropertyChanged("Y");
                OnPropertyChanged("Width");
                OnPropertyChanged("Height");
                OnPropertyChanged("Location");
                OnPropertyChanged("CenterPoint");

                HotSpot.Notify();
                ColdSpot.Notify();
            }
        }
    }
}
