using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Measurements;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// A measurement over an area or a line: hot spot, cold spot and average results, and an optional size
    /// result (length or area) that derived classes create.
    /// </summary>
    public abstract class MeasurementRoiViewModel : MeasurementViewModel
    {
        private Result size;

        protected MeasurementRoiViewModel()
        {
            Init();
        }

        protected MeasurementRoiViewModel(MeasurementShape measurementShape, ThermalImage thermalImage)
            : base(measurementShape, thermalImage)
        {
            Init();
        }

        private void Init()
        {
            HotSpot = new Result("Max") { IsEnabled = true };
            ColdSpot = new Result("Min") { IsEnabled = true };
            Average = new Result("Avg") { IsEnabled = true };
            Results.Add(HotSpot);
            Results.Add(ColdSpot);
            Results.Add(Average);
        }

        internal Result HotSpot { get; private set; }

        internal Result ColdSpot { get; private set; }

        internal Result Average { get; private set; }

        internal Result Size
        {
            get { return size ?? (size = new Result("")); }
            set
            {
                if (size != null)
                {
                    Results.Remove(size);
                }
                size = value;
                if (size != null)
                {
                    Results.Add(size);
                }
                OnPropertyChanged(() => IsSizeExisting);
            }
        }

        /// <summary>True where the shape has a size result of its own (a line's length, an area's size).</summary>
        public bool IsSizeExisting
        {
            get { return size != null && Results.Contains(size); }
        }

        /// <summary>Stacking weight; the lightest shape is drawn on top.</summary>
        public int ZWight
        {
            get { return ComputeZWight(); }
        }

        protected virtual int ComputeZWight()
        {
            return 0;
        }

        protected override void UpdateViewModels()
        {
            base.UpdateViewModels();
            OnPropertyChanged(() => ZWight);
        }
    }
}
