/*
 * Holds two flags for IAlarmBeep: whether an alarm signals visually and whether it signals
 * audibly. The values are only stored and returned, with no checks.
 */
namespace Valvobex.Cronos.IR.Formats
{
    using Valvobex.Cronos;
    using System.Runtime.InteropServices;

    public class AlarmBeep : IAlarmBeep
    {
        private bool _audio;
        private bool _visual;

        /// <summary>
        /// The constructor takes visual before audio, which is the reverse of the field order, so
        /// positional callers must pass the visual flag first. U1 marshals each bool as a single
        /// byte.
        /// </summary>
        public AlarmBeep([MarshalAs(UnmanagedType.U1)] bool visual, [MarshalAs(UnmanagedType.U1)] bool audio)
        {
            this._audio = audio;
            this._visual = visual;
        }

        public virtual bool Visual
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this._visual;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this._visual = value;
            }
        }

        public virtual bool Audio
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this._audio;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this._audio = value;
            }
        }
    }
}
