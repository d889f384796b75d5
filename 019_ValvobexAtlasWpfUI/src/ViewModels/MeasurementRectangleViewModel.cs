/*
 * Keeps a rectangle measurement view model and its MeasurementRectangle model in step in both
 * directions. UpdateModels pushes the view model's enable and marker flags and its geometry into
 * the model. UpdateViewModels pulls the statistics (max, min, average, area), the geometry and the
 * hot and cold spot positions back. Each step writes only values that differ, and the pull path
 * gathers its geometry changes so that notifications are raised once at the end. The constructor
 * runs the pull steps once, so a new view model starts from the model's state.
 */
using System.Drawing;
using System.Windows;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Measurements;
using Rectangle = Valvobex.Atlas.Image.Measurements.MeasurementRectangle;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class MeasurementRectangleViewModel : MeasurementRectangleBaseViewModel
    {
        /// <summary>
        /// Null when the shape passed in is not a MeasurementRectangle; every sync method then
        /// returns without doing anything.
        /// </summary>
        private readonly Rectangle _imageMeasurement;
        public MeasurementRectangleViewModel(MeasurementShape measurementShape, ThermalImage thermalImage)
            : base(measurementShape, thermalImage)
        {
            _imageMeasurement = measurementShape as Rectangle;

            // The area result shows three decimals in two-dimensional distance units and is filled
            // from the model's ObjectArea.
            Size = new Result("Area")
                       {
                           Precision = 3,
                           Dimension = Dimensions.TwoDimensions,
                           UnitType = UnitType.Dist
                       };

            // Seeds the flags, results and geometry from the model. It runs after Size is created
            // because both steps read and write Size.
            UpdateMarkerViewModels();
            UpdateGeometryViewModels();
        }
        /// <summary>
        /// The base update runs first, then the flags, then the geometry.
        /// </summary>
        public override void UpdateModels()
        {
            base.UpdateModels();
            UpdateMarkerModels();
            UpdateGeometryModels();
        }

        protected void UpdateMarkerModels()
        {
            if (_imageMeasurement == null)
                return;

            var hotSpotEnabled = HotSpot.IsEnabled;
            var hotSpotVisible = HotSpot.ShowMarker;
            var coldSpotEnabled = ColdSpot.IsEnabled;
            var coldSpotVisible = ColdSpot.ShowMarker;
            var averageEnabled = Average.IsEnabled;
            var sizeEnabled = Size.IsEnabled;

            // Each flag is written only when it differs, so an unchanged model property is never
            // set again.
            if (_imageMeasurement.IsHotSpotEnabled != hotSpotEnabled)
                _imageMeasurement.IsHotSpotEnabled = hotSpotEnabled;

            if (_imageMeasurement.IsHotSpotMarkerVisible != hotSpotVisible)
                _imageMeasurement.IsHotSpotMarkerVisible = hotSpotVisible;

            if (_imageMeasurement.IsColdSpotEnabled != coldSpotEnabled)
                _imageMeasurement.IsColdSpotEnabled = coldSpotEnabled;

            if (_imageMeasurement.IsColdSpotMarkerVisible != coldSpotVisible)
                _imageMeasurement.IsColdSpotMarkerVisible = coldSpotVisible;

            if (_imageMeasurement.IsAverageEnabled != averageEnabled)
                _imageMeasurement.IsAverageEnabled = averageEnabled;

            // The Size result's enabled flag maps to the model's IsAreaEnabled.
            if (_imageMeasurement.IsAreaEnabled != sizeEnabled)
                _imageMeasurement.IsAreaEnabled = sizeEnabled;
        }

        public void UpdateGeometryModels()
        {
            if (_imageMeasurement == null)
                return;

            // Location is replaced as a whole System.Drawing.Point when either coordinate differs.
            // For example, moving only X from 10 to 12 still writes (12, Y).
            if (X != _imageMeasurement.Location.X || Y != _imageMeasurement.Location.Y)
                _imageMeasurement.Location = new System.Drawing.Point(X, Y);
            if (Width != _imageMeasurement.Width)
                _imageMeasurement.Width = Width;
            if (Height != _imageMeasurement.Height)
                _imageMeasurement.Height = Height;
        }


        protected override void UpdateViewModels()
        {
            base.UpdateViewModels();
            UpdateMarkerViewModels();
            UpdateGeometryViewModels();
        }

        protected void UpdateMarkerViewModels()
        {
            if (_imageMeasurement == null)
                return;

            // Mirror of UpdateMarkerModels: here the model wins, and the view-model results take
            // its flags.
            if (HotSpot.IsEnabled != _imageMeasurement.IsHotSpotEnabled)
                HotSpot.IsEnabled = _imageMeasurement.IsHotSpotEnabled;

            if (HotSpot.ShowMarker != _imageMeasurement.IsHotSpotMarkerVisible)
                HotSpot.ShowMarker = _imageMeasurement.IsHotSpotMarkerVisible;

            if (ColdSpot.IsEnabled != _imageMeasurement.IsColdSpotEnabled)
                ColdSpot.IsEnabled = _imageMeasurement.IsColdSpotEnabled;

            if (ColdSpot.ShowMarker != _imageMeasurement.IsColdSpotMarkerVisible)
                ColdSpot.ShowMarker = _imageMeasurement.IsColdSpotMarkerVisible;

            if (Average.IsEnabled != _imageMeasurement.IsAverageEnabled)
                Average.IsEnabled = _imageMeasurement.IsAverageEnabled;

            if (Size.IsEnabled != _imageMeasurement.IsAreaEnabled)
                Size.IsEnabled = _imageMeasurement.IsAreaEnabled;

        }
        protected void UpdateGeometryViewModels()
        {
            if (_imageMeasurement == null)
                return;

            //////////////////////////
            //// HotSpot
            //////////////////////////
            if (HotSpot.Value != _imageMeasurement.Max.Value)
            {
                // The hot spot shows the model's maximum and the cold spot its minimum.
                HotSpot.Value = _imageMeasurement.Max.Value;
            }

            //////////////////////////
            //// ColdSpot
            //////////////////////////
            if (ColdSpot.Value != _imageMeasurement.Min.Value)
            {
                ColdSpot.Value = _imageMeasurement.Min.Value;
            }

            //////////////////////////
            //// Average
            //////////////////////////
            if (Average.Value != _imageMeasurement.Average.Value)
            {
                Average.Value = _imageMeasurement.Average.Value;
            }

            //////////////////////////
            //// Size
            //////////////////////////
            if (Size.Value != _imageMeasurement.ObjectArea.Value)
            {
                Size.Value = _imageMeasurement.ObjectArea.Value;
            }


            /////////////////////////////
            // Other members / properties
            /////////////////////////////
            bool vmGeometryChanged = false;

            // Writes the backing fields rather than X, Y, Width and Height, so no setter logic
            // runs per coordinate. The flag records whether any of them differed.
            if (X != _imageMeasurement.Location.X)
            {
                _x = _imageMeasurement.Location.X;
                vmGeometryChanged = true;
            }
            if (Y != _imageMeasurement.Location.Y)
            {
                _y = _imageMeasurement.Location.Y;
                vmGeometryChanged = true;
            }

            if (Width != _imageMeasurement.Width)
            {
                _width = _imageMeasurement.Width;
                vmGeometryChanged = true;
            }
            if (Height != _imageMeasurement.Height)
            {
                _height = _imageMeasurement.Height;
                vmGeometryChanged = true;
            }

            // Set stores the spot's location without notifying and returns true if it moved;
            // otherwise it passes the flag through. So a moved spot alone also triggers the
            // notifications below.
            vmGeometryChanged = HotSpot.Set(_imageMeasurement.HotSpot.X, _imageMeasurement.HotSpot.Y,
                                            vmGeometryChanged);
            vmGeometryChanged = ColdSpot.Set(_imageMeasurement.ColdSpot.X, _imageMeasurement.ColdSpot.Y,
                                             vmGeometryChanged);

            // One batch of notifications covers all the geometry, including the derived Location
            // and CenterPoint, plus the spots' LocationX and LocationY through Notify.
            if (vmGeometryChanged)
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
