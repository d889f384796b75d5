/*
 * Turns an isotherm view model's limits into the Minimum and Maximum a range shows on the
 * temperature scale, with an infinite bound where the isotherm is open on one side. Each subclass
 * keeps its own typed reference to the isotherm and reads the limits in ReadLimits. The base's
 * Update calls ReadLimits and then raises the change notifications, and each constructor calls
 * Update once so the range starts filled in. After Release the base's reference is null and Update
 * does nothing, so the range keeps its last limits.
 */
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Interfaces;
using Valvobex.Atlas.Wpf.UI.ViewModels;

namespace Valvobex.Atlas.Wpf.Controls.Scale
{
    /// <summary>
    /// A range marked on the temperature scale.
    /// </summary>
    public interface IScaleRange
    {
        double Minimum { get; }

        double Maximum { get; }
    }

    /// <summary>
    /// A scale range that an isotherm (of its own or of an alarm) gives; Update re-reads its limits.
    /// </summary>
    public abstract class ScaleRangeBase : Observable, IScaleRange, IRelease
    {
        /// <summary>
        /// Cleared by Release; Update checks it for null before reading anything.
        /// </summary>
        private IsothermViewModel2 isotherm;

        protected ScaleRangeBase(IsothermViewModel2 isotherm, ScaleRangeOriginType originType)
        {
            this.isotherm = isotherm;
            OriginType = originType;
        }

        public ScaleRangeOriginType OriginType { get; private set; }

        public bool IsReadOnly { get; set; }

        public double Minimum { get; protected set; }

        public double Maximum { get; protected set; }

        public IsothermViewModel2 GetOriginIsotherm()
        {
            return isotherm;
        }

        /// <summary>
        /// ReadLimits writes through the protected setters, which raise nothing themselves, so both
        /// notifications are raised here afterwards.
        /// </summary>
        public void Update()
        {
            if (isotherm == null)
            {
                return;
            }
            ReadLimits();
            OnPropertyChanged(() => Minimum);
            OnPropertyChanged(() => Maximum);
        }

        protected abstract void ReadLimits();

        public virtual void Release()
        {
            isotherm = null;
        }
    }

    public class AboveScaleRange : ScaleRangeBase
    {
        private readonly AboveIsothermViewModel isotherm;

        public AboveScaleRange(AboveIsothermViewModel isotherm, ScaleRangeOriginType originType)
            : base(isotherm, originType)
        {
            this.isotherm = isotherm;
            // The base constructor has already run; the typed field is assigned before Update
            // because ReadLimits reads this field, not the base one.
            Update();
        }

        protected override void ReadLimits()
        {
            Minimum = isotherm.Limit;
            // Open above: a limit of 30 gives the range 30 to +∞.
            Maximum = double.PositiveInfinity;
        }
    }

    public class BelowScaleRange : ScaleRangeBase
    {
        private readonly BelowIsothermViewModel isotherm;

        public BelowScaleRange(BelowIsothermViewModel isotherm, ScaleRangeOriginType originType)
            : base(isotherm, originType)
        {
            this.isotherm = isotherm;
            Update();
        }

        protected override void ReadLimits()
        {
            // Open below: a limit of 10 gives the range −∞ to 10.
            Minimum = double.NegativeInfinity;
            Maximum = isotherm.Limit;
        }
    }

    public class IntervalScaleRange : ScaleRangeBase
    {
        private readonly IntervalIsothermViewModel isotherm;

        public IntervalScaleRange(IntervalIsothermViewModel isotherm, ScaleRangeOriginType originType)
            : base(isotherm, originType)
        {
            this.isotherm = isotherm;
            Update();
        }

        protected override void ReadLimits()
        {
            // Both bounds come from the isotherm, for example 20 to 35.
            Minimum = isotherm.LowerLimit;
            Maximum = isotherm.UpperLimit;
        }
    }
}
