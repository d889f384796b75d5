/*
 * Holds the settings of one alarm as plain properties with no validation: an identifier, a name,
 * beep and transient parts, and two isotherm flags. For internal callers it also packs the two
 * flags into an integer and unpacks them again. ResolveFlags and ToFlags are inverses over the low
 * two bits only.
 */
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Valvobex.Cronos.IR.Formats
{
    public class Alarm : IAlarm
    {
        private int _identity;
        private string _name;
        private IAlarmBeep _alarmBeep;
        private IAlarmTransient _alarmTransient;
        private bool _isoCoverage;
        private bool _isoIndication;

        /// <summary>
        /// Every field stays at its default of 0, null or false.
        /// </summary>
        public Alarm()
        {
        }

        public virtual bool IsoIndication
        {
            // The bool crosses interop as a single byte.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _isoIndication;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _isoIndication = value;
            }
        }

        public virtual bool IsoCoverage
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _isoCoverage;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _isoCoverage = value;
            }
        }

        public virtual string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public virtual IAlarmBeep AlarmBeep
        {
            get
            {
                return _alarmBeep;
            }
            set
            {
                _alarmBeep = value;
            }
        }

        public virtual IAlarmTransient AlarmTransient
        {
            get
            {
                return _alarmTransient;
            }
            set
            {
                _alarmTransient = value;
            }
        }

        public virtual int Identifier
        {
            get
            {
                return _identity;
            }
            set
            {
                _identity = value;
            }
        }

        /// <summary>
        /// Bit 0 sets IsoIndication and bit 1 sets IsoCoverage. For example, flags 3 sets both and
        /// 2 sets only IsoCoverage. Higher bits are ignored, so 5 gives the same result as 1.
        /// </summary>
        internal void ResolveFlags(int flags)
        {
            IsoIndication = (flags & 1) != 0;
            IsoCoverage = ((flags >> 1) & 1) != 0;
        }

        /// <summary>
        /// Packs the flags back: IsoIndication alone gives 1 and both give 3. Bits that
        /// ResolveFlags ignored are not restored, so ResolveFlags(5) followed by ToFlags() returns
        /// 1.
        /// </summary>
        internal int ToFlags()
        {
            int flags = 0;
            if (IsoIndication)
            {
                flags = 1;
            }
            if (IsoCoverage)
            {
                flags = flags | 2;
            }
            return flags;
        }
    }
}
