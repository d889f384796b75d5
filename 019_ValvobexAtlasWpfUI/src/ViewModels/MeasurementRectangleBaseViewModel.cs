/*
 * Holds a measurement region as an integer rectangle (X, Y, Width, Height) and keeps bound views
 * in step with it. Each setter raises change notices for its own property and for the derived
 * Location and CenterPoint, then calls InvokeGeometryChanged. Both constructors put the region on
 * the area Z-order layer.
 */
using System.Windows;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Measurements;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    class MeasurementRectangleBaseViewModel : MeasurementRoiViewModel
    {
        #region member variables

        protected int _height;
        protected int _width;
        protected int _x;
        protected int _y;

        #endregion

        #region constructors

        public MeasurementRectangleBaseViewModel()
        {
            Init();
        }

        public MeasurementRectangleBaseViewModel(MeasurementShape measurementShape, ThermalImage thermalImage)
            : base(measurementShape, thermalImage)
        {
            Init();
        }

        private void Init()
        {
            // Runs from both constructors, so every instance starts on the area layer whichever
            // way it is built.
            ZIndex = MeasurementZIndex.Area;
        }

        #endregion

        #region Properties

        public Point Location
        {
            get
            {
                return new Point(X, Y);
            }
        }

        public Point CenterPoint
        {
            get
            {
                // Computed in doubles so half-pixel centres survive, e.g. X=10, Width=5 gives
                // 12.5.
                double width = Width * .5 + X;
                double height = Height * .5 + Y;
                return new Point(width, height);
            }
        }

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
                OnPropertyChanged("CenterPoint");
                InvokeGeometryChanged();
            }
        }

        public int Y
        {
            get
            {
                return _y;
            }
            set
            {
                _y = value;
                OnPropertyChanged("Y");
                OnPropertyChanged("Location");
                OnPropertyChanged("CenterPoint");
                InvokeGeometryChanged();
            }
        }

        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                // Changing the size leaves the top-left corner where it is, so Location gets no
                // notice here, only CenterPoint.
                _width = value;
                OnPropertyChanged("Width");
                OnPropertyChanged("CenterPoint");
                InvokeGeometryChanged();
            }
        }

        public int Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
                OnPropertyChanged("Height");
                OnPropertyChanged("CenterPoint");
                InvokeGeometryChanged();
            }
        }

        #endregion

        protected override int ComputeZWight()
        {
            // The base method still runs but its return value is not used; the weight is the pixel
            // area instead, e.g. 20 by 30 gives 600.
            base.ComputeZWight();
            return Width * Height;
        }
    }
}
