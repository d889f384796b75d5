/*
 * Edits the threshold of an above-type isotherm, whether or not one exists yet in an image. Before
 * AttachTo runs, Limit is kept in a private pending value. AttachTo creates the isotherm on the
 * image, seeds its threshold from that value or a default, and sets its colour. After that, Limit
 * reads and writes the isotherm's threshold directly.
 */
using System;
using System.Linq;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Isotherms;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public class AboveIsothermViewModel : IsothermViewModel2
    {
        public AboveIsothermViewModel(IsothermAbove isotherm)
            : base(isotherm)
        {
        }

        public AboveIsothermViewModel()
            : base(null)
        {
        }

        private IsothermAbove AboveIsotherm
        {
            get
            {
                return _isotherm as IsothermAbove;
            }
        }

        double? _limit;

        /// <summary>
        /// Reads go to the attached isotherm first; the pending value, and then 0.0, only matter
        /// while no isotherm is attached.
        /// </summary>
        public double Limit
        {
            get
            {
                if (AboveIsotherm != null)
                {
                    return AboveIsotherm.Threshold;
                }
                else
                {
                    if (_limit.HasValue)
                        return _limit.Value;
                    else
                        return 0.0;
                }
            }
            set
            {
                // Changes smaller than 0.09 are dropped with no notification, e.g. a change from
                // 25.00 to 25.05. While unattached with no pending value, the baseline for this
                // check is 0.0.
                if (Math.Abs(value - this.Limit) < 0.09)
                    return;

                if (AboveIsotherm == null)
                {
                    _limit = value;
                }
                else
                {
                    AboveIsotherm.Threshold = value;
                }
                OnPropertyChanged(() => Limit);
                RaiseChangedEvent();
            }
        }

        /// <summary>
        /// Re-announces Limit without changing it, so bindings re-read a threshold that was altered
        /// on the isotherm itself.
        /// </summary>
        internal void ForceUpdateLimit()
        {
            OnPropertyChanged(() => Limit);
        }
        internal override void AttachTo(ThermalImage image)
        {
            double initValue;

            // Without a pending value, the threshold starts 30% into the image's scale range: for
            // a range of 20..40 that is 20 + 0.3 × 20 = 26.
            if (_limit.HasValue)
                initValue = _limit.Value;
            else
            {
                // When constructing isotherm alarm in GUI, a better default value would be 30%
                double d30 = image.Scale.Range.Minimum + 0.3 * (image.Scale.Range.Maximum - image.Scale.Range.Minimum);
                initValue = d30;
            }

            _isotherm = image.Isotherms.AddAbove();
            this.AboveIsotherm.Threshold = initValue;

            // A view model built without an isotherm has no colour, so red contrast is chosen. A
            // colour picked before attaching was only stored, since the Color setter skips
            // ApplyColor while no isotherm is held.
            if (Color == null)
            {
                Color = SupportedContrastColors.SingleOrDefault(c => c.ContrastColor == ContrastColor.Red);
            }
            else
            {
                ApplyColor();
            }

            base.AttachTo(image);
        }

        public override void Release()
        {
            base.Release();
        }

    }
}
