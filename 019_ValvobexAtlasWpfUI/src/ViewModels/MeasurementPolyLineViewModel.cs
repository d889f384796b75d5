/*
 * View model for a polyline measurement that holds an array of points and a 1-based active index
 * selecting one of them for editing. ActivePoint reads and writes Points[ActiveIndex - 1], so
 * ActiveIndex must stay between 1 and Points.Length. Replacing Points resets an index that has
 * fallen past the end back to 1. Each Update override calls the base first and then its own marker
 * and geometry steps.
 */
using System.Windows;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Measurements;
using Rectangle = Valvobex.Atlas.Image.Measurements.MeasurementRectangle;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    class MeasurementPolyLineViewModel : MeasurementRoiViewModel
    {
        /// <summary>
        /// 1-based, and starts at 1 so the first point is active by default.
        /// </summary>
        private int m_ActiveIndex = 1;

        public int ActiveIndex
        {
            get { return m_ActiveIndex; }
            set
            {
                if (value.Equals(m_ActiveIndex))
                    return;

                m_ActiveIndex = value;
                OnPropertyChanged("ActiveIndex");
                OnPropertyChanged("ActivePoint");
            }
        }

        /// <summary>
        /// Assigns one element of the existing array, so only ActivePoint is raised, not Points.
        /// </summary>
        public Point ActivePoint
        {
            get { return Points[ActiveIndex-1]; }
            set
            {
                if (value.Equals(Points[ActiveIndex-1]))
                    return;
                Points[ActiveIndex-1] = value;
                OnPropertyChanged("ActivePoint");
            }
        }

        private Point[] m_Points;

        public Point[] Points
        {
            get { return m_Points; }
            set
            {
                m_Points = value;
                // Needed if MPL goes from 0 to 1...
                OnPropertyChanged("Points");
                // For example, with active index 3 and a new two-point array, 3 > 2, so the index
                // returns to 1. The ActiveIndex setter then raises its own notifications, hence
                // the early return.
                if (ActiveIndex > Points.Length)
                {
                    ActiveIndex = 1;
                    return;
                }
                OnPropertyChanged("ActiveIndex");
                OnPropertyChanged("ActivePoint");
            }
        }


        public MeasurementPolyLineViewModel(MeasurementShape measurementShape, ThermalImage thermalImage)
            : base(measurementShape, thermalImage)
        {
            Init();
        }

        private void Init()
        {
            // Lines sit between areas and spots in the MeasurementZIndex ordering.
            ZIndex = MeasurementZIndex.Line;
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
        }

        protected override void UpdateViewModels()
        {
            base.UpdateViewModels();
            UpdateMarkerViewModels();
            UpdateGeometryViewModels();
        }


        private void UpdateMarkerViewModels()
        {
        }

        private void UpdateGeometryViewModels()
        {
        }


    }
}
