/*
 * Exposes the bounds of a thermal fusion interval for binding. If the fusion passed in is not a
 * ThermalFusionInterval, Min and Max report negative and positive infinity and ignore writes. A
 * write within 0.1 of the current bound is dropped. Otherwise a new Range that keeps the other
 * bound is assigned, pending changes are raised and PropertyChanged fires.
 */
using System;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Fusion;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public class ThermalFusionModeViewModel : FusionModeViewModelBase
    {
        private ThermalFusionInterval _interval;

        internal ThermalFusionModeViewModel(ThermalFusion thermalFusion, FusionImageViewModel fusionImageViewModel)
            : base(thermalFusion, fusionImageViewModel)
        {
            _interval = thermalFusion as ThermalFusionInterval;
        }

        public double Min
        {
            get
            {
                if (_interval != null)
                {
                    return _interval.Range.Minimum;
                }
                return double.NegativeInfinity;
            }
            set
            {
                if (_interval == null)
                {
                    return;
                }
                // For example, with Min at 20.0, setting 20.05 is ignored and setting 20.5 is
                // applied.
                if (Math.Abs(value - _interval.Range.Minimum) < 0.1)
                    return;

                _interval.Range = new Range<double>(value, _interval.Range.Maximum);
                RaiseHasPendingChanges();
                OnPropertyChanged(() => Min);
            }
        }

        public double Max
        {
            get
            {
                if (_interval != null)
                {
                    return _interval.Range.Maximum;
                }
                return double.PositiveInfinity;
            }
            set
            {
                if (_interval == null)
                {
                    return;
                }

                if (Math.Abs(value - _interval.Range.Maximum) < 0.1)
                    return;

                _interval.Range = new Range<double>(_interval.Range.Minimum, value);
                RaiseHasPendingChanges();
                OnPropertyChanged(() => Max);
            }
        }

        /// <summary>
        /// Clearing _interval makes Min and Max fall back to the infinities and ignore writes,
        /// before the base release runs.
        /// </summary>
        public override void Release()
        {
            _interval = null;
            base.Release();
        }
    }
}
