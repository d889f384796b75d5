/*
 * Keeps Windows from sleeping or blanking the display by re-asserting the thread execution state
 * on a timer. The timer is created lazily and disarmed. Start arms it to fire at once and then
 * every period milliseconds, Stop disarms it, each tick calls the static prevention method, and
 * Dispose releases the timer.
 */
using System;
using System.Threading;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    public class PowerGuardian : IDisposable
    {
        private bool _disposed;

        public void Start(int period)
        {
            try
            {
                // Restarting stops first, so the flag is cleared before the new schedule is
                // applied.
                if (IsPowerDownProtectionStarted)
                {
                    Stop();
                }

                Guardian.Change(0, period);
                IsPowerDownProtectionStarted = true;
            }
            catch (ObjectDisposedException)
            {
                // Change threw because the timer was disposed, so protection is reported as not
                // running.
                IsPowerDownProtectionStarted = false;
            }
        }

        public void Start()
        {
            Start(100);
        }

        public void Stop()
        {
            try
            {
                // An infinite due time and period disarm the timer without destroying it, so Start
                // can rearm it.
                Guardian.Change(Timeout.Infinite, Timeout.Infinite);
                // some busy loop needed for change to take effect.. 
                // as per the documentation http://msdn.microsoft.com/en-us/library/bb896311.aspx
                // 
                Thread.Sleep(0);
            }
            catch (ObjectDisposedException)
            {
                // Ignored. We've set IsPowerDownProtectionStarted to false
                // in the finally clause.
            }
            finally
            {
                IsPowerDownProtectionStarted = false;
            }
        }

        public bool IsPowerDownProtectionStarted { get; private set; }
        
        #region Guardian management
        private Timer Guardian
        {
            get
            {
                if (_guardian == null)
                {
                    // Created disarmed; nothing fires until Start calls Change.
                    _guardian = new Timer(TimerProc, null, Timeout.Infinite, Timeout.Infinite);
                }
                return _guardian;
            }
        }

        private void TimerProc(object state)
        {
            TemporaryPowerDownPrevention();
        }

        private Timer _guardian;
        #endregion

        public static void TemporaryPowerDownPrevention()
        {
            // Without the Continuous flag this only resets the system and display idle timers
            // once, which is why the timer repeats it.
            ExecutionStateNativeMethods.SetThreadExecutionState(
                ExecutionStateNativeMethods.ExecutionState.SystemRequired 
                | ExecutionStateNativeMethods.ExecutionState.DisplayRequired);
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // The finalizer passes false and skips the timer, which may already have been
                // finalized itself.
                if (disposing && _guardian != null)
                {
                    _guardian.Dispose();
                    _guardian = null;
                }
                _disposed = true;
            }
        }

        ~PowerGuardian()
        {
            Dispose(false);
        }
        #endregion
    }
}
