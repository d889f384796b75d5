using System;
using System.Diagnostics;
using System.Threading;

namespace Valvobex.Atlas.Wpf.UI.Helpers
{
    /// <summary>
    /// Utility to rate limit a refresh ( or some other action from being triggered repeatedly ).
    /// Not 100% accurate, but intended to be used for update purposes like profiles or histograms
    /// that are updating a cached image.
    ///
    /// The updateAction provides each call to TriggerAction with the latest parameters but will
    /// ONLY trigger the next action at the conclusion of the delay period.
    /// </summary>
    /// <typeparam name="TActionParams"></typeparam>
    public class UpdateLimiter<TActionParams> : IDisposable
    {
        private readonly Action<Action> _dispatchAction;
        private readonly Action<TActionParams> _updateAction;
        private long _delay;
        private readonly Timer _timer;
        private bool _started = false;
        private TActionParams _actionParams;
        private bool _disposed = false;
        private readonly object _timerLock = new object();
        private readonly Stopwatch _stopWatch = new Stopwatch();

        /// <summary>
        /// The delay is in milliseconds. When dispatchAction is given, it receives a wrapper around
        /// updateAction; without it, the action runs on the calling thread or the timer thread.
        /// </summary>
        public UpdateLimiter(Action<Action> dispatchAction, Action<TActionParams> updateAction, long delay)
        {
            this._dispatchAction = dispatchAction;
            this._updateAction = updateAction;
            this._delay = delay;
            this._timer = new Timer(TimerCallback);
        }
        public long Delay
        {
            get { return _delay; }
            set { _delay = value; }
        }
        public void TriggerAction(TActionParams actionParams)
        {
            if (_disposed)
                return;
            bool triggerNow = false;
            lock (_timerLock)
            {
                this._actionParams = actionParams;
                // The action runs at once on the first call, or when the last run is older than
                // the delay. Otherwise the timer is rescheduled, and each further call pushes it
                // back again. For example, with a delay of 100 and calls at 0, 30 and 60, it runs
                // at 0 and again at about 160 with the parameters from 60.
                if (!_started || _stopWatch.ElapsedMilliseconds > _delay)
                    triggerNow = true;
                else
                    _timer.Change(_delay, System.Threading.Timeout.Infinite);
            }

            // This is called outside the lock, so the update never runs while _timerLock is held.
            if (triggerNow)
                TimerCallback(null);
        }

        private void TimerCallback(object notUsed)
        {
            if (_disposed)
                return;
            // The delay window is measured from the start of each run.
            _stopWatch.Restart();
            _started = true;
            if (_updateAction != null)
            {
                // The wrapper reads _actionParams when it executes, so it uses the newest
                // parameters at that moment.
                if (_dispatchAction != null)
                    _dispatchAction(() => { _updateAction.Invoke(_actionParams); });
                else
                    _updateAction.Invoke(_actionParams);
            }
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;

                if (_timer != null)
                {
                    // The timer is stopped before it is disposed. Callbacks that still arrive
                    // return early because _disposed is already set.
                    _timer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                    _timer.Dispose();
                }
            }
        }
    }
}
