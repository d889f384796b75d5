/*
 * Stores an alarm's duration and hysteresis for IAlarmTransient as plain settable values, with no
 * range checks.
 */
namespace Valvobex.Cronos.IR.Formats
{
    using Valvobex.Cronos;

    public class AlarmTransient : IAlarmTransient
    {
        private long _duration;
        private double _hysteresis;

        /// <summary>
        /// The duration arrives as an int and widens into the long field. Values set through the
        /// constructor are therefore limited to the int range, while the Duration setter accepts
        /// any long.
        /// </summary>
        public AlarmTransient(int duration, double hysteresis)
        {
            _duration = duration;
            _hysteresis = hysteresis;
        }

        public virtual long Duration
        {
            get
            {
                return this._duration;
            }
            set
            {
                this._duration = value;
            }
        }

        public virtual double Hysteresis
        {
            get
            {
                return this._hysteresis;
            }
            set
            {
                this._hysteresis = value;
            }
        }
    }
}
