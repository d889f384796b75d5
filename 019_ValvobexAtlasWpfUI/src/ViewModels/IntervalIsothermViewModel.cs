/*
 * Edits an interval isotherm whose bounds can be set before it exists. While detached, the limits
 * sit in nullable fields. AttachTo adds an interval isotherm to the image and sets its range from
 * the stored limits, or from defaults at 30% and 70% of the image scale. It then picks or applies
 * a color and hands over to the base.
 */
using System;
using System.CodeDom;
using System.Linq;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Isotherms;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public class IntervalIsothermViewModel : IsothermViewModel2
    {
        public IntervalIsothermViewModel(IsothermInterval isotherm)
            : base(isotherm)
        {

        }
        
        public IntervalIsothermViewModel()
            : base(null)
        {
        }

        /// <summary>
        /// Null when no isotherm is attached or the attached one is not an interval.
        /// </summary>
        private IsothermInterval IntervalIsotherm
        { 
            get
            {
                return _isotherm as IsothermInterval;
            }
        }

        public double UpperLimit
        {
            get
            {
                if (IntervalIsotherm != null)
                    return IntervalIsotherm.Interval.Maximum;
                if (_upperLimit.HasValue)
                    return _upperLimit.Value;
                return 0.0;
            }

            set
            {
                const double compareEpsilon = 0.09;
                // Changes smaller than 0.09 are ignored: at 70.0, setting 70.05 does nothing. Only
                // the upper bound is replaced; the minimum is kept.
                if (Math.Abs(value - UpperLimit) < compareEpsilon)
                    return;
                if (_isotherm == null)
                    _upperLimit = value;
                else
                    IntervalIsotherm.Interval = new Range<double>(IntervalIsotherm.Interval.Minimum, value);
                OnPropertyChanged(() => UpperLimit);
                RaiseChangedEvent();
            }
        }

        public double LowerLimit
        {
            get
            {
                if (IntervalIsotherm != null)
                    return IntervalIsotherm.Interval.Minimum;
                if (_lowerLimit.HasValue)
                    return _lowerLimit.Value;
                return 0.0;
            }

            set
            {
                const double compareEpsilon = 0.09;
                // Same tolerance as the upper limit; only the minimum is replaced and the maximum
                // is kept.
                if (Math.Abs(value - LowerLimit) < compareEpsilon)
                    return;
                if (IntervalIsotherm == null)
                    _lowerLimit = value;
                else
                    IntervalIsotherm.Interval = new Range<double>(value, IntervalIsotherm.Interval.Maximum);
                OnPropertyChanged(() => LowerLimit);
                RaiseChangedEvent();
            }
        }

        internal override void AttachTo(ThermalImage image)
        {
            double upperLimit;
            if (_upperLimit.HasValue)
            {
                upperLimit = _upperLimit.Value;
            }
            else
            {
                // For a scale of 20 to 40 this gives 20 + 0.7 * 20 = 34, and the lower default
                // below gives 26.
                var seventyPercentOfTheRange = (image.Scale.Range.Minimum + (0.7 * (image.Scale.Range.Maximum - image.Scale.Range.Minimum)));
                upperLimit = seventyPercentOfTheRange;
            }
            double lowerLimit;
            if (_lowerLimit.HasValue)
            {
                lowerLimit = _lowerLimit.Value;
            }
            else
            {
                var thirtyPercentOfTheRange = (image.Scale.Range.Minimum + (0.3 * (image.Scale.Range.Maximum - image.Scale.Range.Minimum)));
                lowerLimit = thirtyPercentOfTheRange;
            }
            _isotherm = image.Isotherms.AddInterval();
            // This must follow AddInterval, since IntervalIsotherm reads the newly added isotherm.
            IntervalIsotherm.Interval = new Range<double>(lowerLimit, upperLimit);
            // With no color chosen yet, the single supported contrast color of kind YCbCr is
            // taken; SingleOrDefault yields null if none matches and throws if several do. A color
            // chosen earlier is applied to the new isotherm instead.
            if (Color == null)
                Color = SupportedContrastColors.SingleOrDefault(c => c.ContrastColor == Valvobex.Atlas.Image.Isotherms.ContrastColor.YCbCr);
            else
                ApplyColor();
            base.AttachTo(image);
        }

        private double? _upperLimit;
        private double? _lowerLimit;
    }
}
