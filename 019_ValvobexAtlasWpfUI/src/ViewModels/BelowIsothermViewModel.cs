/*
 * Keeps a below-limit isotherm's threshold and colour for the view, either on its own or on the
 * image's isotherm once AttachTo has created it. While detached, Limit reads and writes the local
 * _limit. After AttachTo it goes straight to the isotherm's Threshold. AttachTo seeds the new
 * isotherm from the stored limit or from a default taken from the image's scale.
 */
using System;
using System.Linq;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Isotherms;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Below-limit isotherm; the counterpart of <see cref="AboveIsothermViewModel"/>. Detached, the limit
    /// and colour are kept locally until AttachTo.
    /// </summary>
    public class BelowIsothermViewModel : IsothermViewModel2
    {
        public BelowIsothermViewModel(IsothermBelow isotherm)
            : base(isotherm)
        {
        }

        public BelowIsothermViewModel()
            : base(null)
        {
        }

        private IsothermBelow BelowIsotherm
        {
            // Null until AttachTo runs, or when the base holds an isotherm of another type.
            get { return _isotherm as IsothermBelow; }
        }

        double? _limit;

        public double Limit
        {
            get
            {
                if (BelowIsotherm != null)
                {
                    return BelowIsotherm.Threshold;
                }
                // Detached with no limit set yet, Limit reads 0.0.
                return _limit.HasValue ? _limit.Value : 0.0;
            }
            set
            {
                // Changes under 0.09 are dropped without notification: from 20.0, setting 20.05
                // does nothing, while 20.1 is applied.
                if (Math.Abs(value - this.Limit) < 0.09)
                    return;

                if (BelowIsotherm == null)
                {
                    _limit = value;
                }
                else
                {
                    BelowIsotherm.Threshold = value;
                }
                OnPropertyChanged(() => Limit);
                RaiseChangedEvent();
            }
        }

        internal void ForceUpdateLimit()
        {
            OnPropertyChanged(() => Limit);
        }

        internal override void AttachTo(ThermalImage image)
        {
            double initValue;

            // With a scale of 10 to 40 and no stored limit, the default is 40 - 0.3 × 30 = 31.
            if (_limit.HasValue)
                initValue = _limit.Value;
            else
            {
                // Mirror of the above isotherm's default: 30% of the scale from its top.
                initValue = image.Scale.Range.Maximum - 0.3 * (image.Scale.Range.Maximum - image.Scale.Range.Minimum);
            }

            // The isotherm must exist before its threshold is set, since BelowIsotherm reads
            // _isotherm.
            _isotherm = image.Isotherms.AddBelow();
            this.BelowIsotherm.Threshold = initValue;

            if (Color == null)
            {
                // SingleOrDefault gives null if no supported colour is blue.
                Color = SupportedContrastColors.SingleOrDefault(c => c.ContrastColor == ContrastColor.Blue);
            }
            else
            {
                ApplyColor();
            }

            base.AttachTo(image);
        }
    }
}
