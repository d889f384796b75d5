/*
 * Keeps a line measurement on a thermal image and its view model in step in both directions, with
 * the line given as start point X1, Y1 and end point X2, Y2. UpdateModels pushes the spot, average
 * and length switches and the endpoints into the image measurement. UpdateViewModels pulls the
 * switches, the max, min, average and length values, the endpoints and the spot positions back.
 * The constructor pulls once and then sets the line's z-order. Editing an endpoint property raises
 * InvokeGeometryChanged, while model-driven updates set the fields silently and notify once. If
 * the shape is not a MeasurementLine, every sync step does nothing.
 */
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Atlas.Wpf.UI.Common.Extensions;
using Valvobex.Atlas.Wpf.UI.Controls;
using Measurements = Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Wpf.UI.Helpers;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class MeasurementLineViewModel : MeasurementRoiViewModel
    {
        /// <summary>
        /// These endpoint coordinates are written through the properties by the UI and directly by
        /// UpdateGeometryViewModels.
        /// </summary>
        private int _x1;
        private int _x2;
        private int _y1;
        private int _y2;

        private readonly MeasurementLine _imageMeasurement;

        public MeasurementLineViewModel(Measurements.MeasurementShape measurementShape, ThermalImage thermalImage):
            base(measurementShape, thermalImage)
        {
            _imageMeasurement = measurementShape as MeasurementLine;

            // Size reports the line's length as a one-dimensional distance value with three digits
            // of precision.
            Size = new Result("Length")
                {
                    Precision = 3,
                    Dimension = Dimensions.OneDimension,
                    UnitType = UnitType.Dist,
                };

            UpdateMarkerViewModels();
            UpdateGeometryViewModels();

            // Runs after the initial pull, so ZIndex is the last value set during construction.
            Init();
        }

        private void Init()
        {
            ZIndex = MeasurementZIndex.Line;
        }

        #region Properties

        public int X1
        {
            get { return this._x1; }
            set
            {
                // Setting the same value does nothing; a real change notifies X1 and then signals
                // a geometry change. X2, Y1 and Y2 follow the same pattern.
                if (value != _x1)
                {
                    this._x1 = value;
                    OnPropertyChanged("X1");
                    InvokeGeometryChanged();
                }
            }
        }

        public int X2
        {
            get { return this._x2; }
            set
            {
                if (value != _x2)
                {
                    this._x2 = value;
                    OnPropertyChanged("X2");
                    InvokeGeometryChanged();
                }
            }
        }

        public int Y1
        {
            get { return this._y1; }
            set
            {
                if (value != _y1)
                {
                    this._y1 = value;
                    OnPropertyChanged("Y1");
                    InvokeGeometryChanged();
                }
            }
        }

        public int Y2
        {
            get { return this._y2; }
            set
            {
                if (value != _y2)
                {
                    this._y2 = value;
                    OnPropertyChanged("Y2");
                    InvokeGeometryChanged();
                }
            }
        }

        #endregion
        
        #region Overrides     

        public override void UpdateModels()
        {
            // The base class syncs first, then the switches, then the endpoints.
            base.UpdateModels();
            UpdateMarkerModels();
            UpdateGeometryModels();
        }

        private void UpdateMarkerModels()
        {
            if (_imageMeasurement == null)
            {
                return;
            }

            // The flags are read into locals first; each model flag is then written only when it
            // differs from its view model counterpart.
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
            // The view model's Size switch maps to the model's length switch.
            if (_imageMeasurement.IsLengthEnabled != sizeEnabled)
            {
                _imageMeasurement.IsLengthEnabled = sizeEnabled;
            }
        }

        private void UpdateGeometryModels()
        {
            if (_imageMeasurement == null)
            {
                return;
            }

            //update things only when the UI model is changed
            if (X1 != _imageMeasurement.Start.X || Y1 != _imageMeasurement.Start.Y)
            {
                // Start is replaced as one point when either coordinate differs, e.g. X1 10 and Y1
                // 20 against a Start of (10, 25) gives (10, 20); End is handled the same way
                // below.
                _imageMeasurement.Start = new System.Drawing.Point(X1, Y1);
            }

            if (X2 != _imageMeasurement.End.X || Y2 != _imageMeasurement.End.Y)
            {
                _imageMeasurement.End = new System.Drawing.Point(X2, Y2);
            }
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
            {
                return;
            }

            // Each view model flag is overwritten from the model only when the two differ, the
            // reverse of UpdateMarkerModels.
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
            if (Size.IsEnabled != _imageMeasurement.IsLengthEnabled)
            {
                Size.IsEnabled = _imageMeasurement.IsLengthEnabled;
            }
        }

        /// <summary>
        /// Private here, while the marker pull is protected; both run from UpdateViewModels and
        /// from the constructor.
        /// </summary>
        private void UpdateGeometryViewModels()
        {
            if (_imageMeasurement == null)
            {
                return;
            }

            // Measured values come from the model: the hot spot takes Max, the cold spot Min, the
            // average Average, and Size the object length.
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

            if (Size.Value != _imageMeasurement.ObjectLength.Value)
            {
                Size.Value = _imageMeasurement.ObjectLength.Value;
            }

            bool hasModifiedModel = false;

            // The fields are written directly, so the X1 to Y2 setters, which would each raise
            // InvokeGeometryChanged, stay silent while the model is the source.
            if (X1 != _imageMeasurement.Start.X)
            {
                _x1 = _imageMeasurement.Start.X;
                hasModifiedModel = true;
            }
            if (Y1 != _imageMeasurement.Start.Y)
            {
                _y1 = _imageMeasurement.Start.Y;
                hasModifiedModel = true;
            }
            if (X2 != _imageMeasurement.End.X)
            {
                _x2 = _imageMeasurement.End.X;
                hasModifiedModel = true;
            }
            if (Y2 != _imageMeasurement.End.Y)
            {
                _y2 = _imageMeasurement.End.Y;
                hasModifiedModel = true;
            }


            // hasModifiedModel is passed to each Set call and replaced by its result, so its value
            // after both calls decides whether notifications fire.
            hasModifiedModel = HotSpot.Set(_imageMeasurement.HotSpot.X, _imageMeasurement.HotSpot.Y, hasModifiedModel);
            hasModifiedModel = ColdSpot.Set(_imageMeasurement.ColdSpot.X, _imageMeasurement.ColdSpot.Y, hasModifiedModel);

            // All four endpoints are announced together even if only one moved, followed by both
            // spot notifications.
            if (hasModifiedModel)
            {
                OnPropertyChanged("X1");
                OnPropertyChanged("Y1");
                OnPropertyChanged("X2");
                OnPropertyChanged("Y2");

                HotSpot.Notify();
                ColdSpot.Notify();
            }
        }

        #endregion
    }
}
