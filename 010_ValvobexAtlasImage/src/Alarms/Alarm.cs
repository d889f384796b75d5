using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image.Alarms
{
    /// <summary>
    /// Base of the alarms of a thermal image; wraps the frame's alarm and the isotherm it marks.
    /// </summary>
    public abstract class Alarm
    {
        internal readonly IrsdkWrapper _irsdk;

        internal Isotherms.Isotherm _isotherm;

        internal Alarm(IAlarm theAlarm, IrsdkWrapper irsdk)
        {
            TheAlarm = theAlarm;
            _irsdk = irsdk;
        }

        internal IAlarm TheAlarm { get; private set; }

        public string Name
        {
            get { return TheAlarm.Name; }
            set { TheAlarm.Name = value; }
        }

        public virtual Isotherms.Isotherm Isotherm { get; internal set; }
    }
}
