using System;
using System.Diagnostics;
using System.Threading;

namespace Valvobex.Atlas.Image.Playback
{
    /// <summary>
    /// Thermal sequence player.
    /// </summary>
    public class ThermalSequencePlayer : IDisposable
    {
        /// <summary>
        /// Associated thermal image with player.
        /// </summary>
        private readonly ThermalImageFile _thermalImageFile;

        /// <summary>
        /// Player thread.
        /// </summary>
        private Thread _playerThread;

        /// <summary>
        /// Exit the player thread.
        /// </summary>
        private bool _exitPlayerThread;

        /// <summary>
        /// Wake up the player thread.
        /// </summary>
        private readonly ManualResetEvent _wakeUpPlayerThread = new ManualResetEvent(false);

        /// <summary>
        /// Player status.
        /// </summary>
        private PlayerStatus _playerStatus;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalSequencePlayer"/> class.
        /// </summary>
        /// <param name="file">
        /// File info object.
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// <paramref name="file"/> is null.
        /// </exception>
        public ThermalSequencePlayer(ThermalImageFile file)
        {
            // A null file is reported as InvalidOperationException.
            if (file == null)
            {
                throw new InvalidOperationException("file is null");
            }
            _thermalImageFile = file;

            // The initial rate comes from the camera information. It can be changed later, and the
            // player loop reads it again on every pass.
            FrameRate = _thermalImageFile.CameraInformation.FrameRate;
        }

        /// <summary>
        /// Play current thread.
        /// </summary>
        public void Play()
        {
            // Only one worker thread exists at a time. Play while paused just sets the status, and
            // the loop notices it within about 100 ms.
            if (_playerThread == null)
            {
                _playerThread = new Thread(PlayerThread) {Priority = ThreadPriority.Normal, Name = "VALVOBEX Player Thread" + Guid.NewGuid()};
                _exitPlayerThread = false;
                // The event is reset before the thread starts, so a wake-up left set by an earlier
                // Stop or Dispose cannot cut the first wait short.
                _wakeUpPlayerThread.Reset();
                _playerThread.Start();
            }
            Status = PlayerStatus.Playing;
        }

        /// <summary>
        /// The player thread function.
        /// </summary>
        private void PlayerThread()
        {
            Stopwatch stopwatch = new Stopwatch();
            while (true)
            {
                if (_exitPlayerThread)
                {
                    return;
                }

                // Compute time to suspend.
                int suspendTime;
                // A rate with magnitude under 0.001, or a paused status, idles in 100 ms waits
                // instead of stepping. A negative rate still steps forward at its absolute speed.
                // For example, 25 fps gives 1000 / 25 = 40 ms per frame.
                if (Math.Abs(FrameRate) > 0.001 && Status != PlayerStatus.Paused)
                {
                    suspendTime = (int) (1000/Math.Abs(FrameRate));
                }
                else
                {
                    _wakeUpPlayerThread.WaitOne(100);
                    continue;
                }

                // Suspend.
                stopwatch.Stop();
                int waitTime = 0;
                if (suspendTime - stopwatch.ElapsedMilliseconds > 0)
                {
                    waitTime = suspendTime - (int)stopwatch.ElapsedMilliseconds;
                }
                // A Set from Stop or Dispose ends the wait early. The reset rearms the event for
                // the next pass.
                _wakeUpPlayerThread.WaitOne(waitTime, false);
                _wakeUpPlayerThread.Reset();
                stopwatch.Reset();
                stopwatch.Start();

                // The flag is checked again after the wait, so a Stop during the wait never
                // advances a frame.
                if (_exitPlayerThread)
                {
                    return;
                }

                // Move frames
                bool wasMoved = Next();
                // Next returns false at the last frame. With Loop set, the file is rewound
                // directly, so no SelectedIndexChanged is raised for the jump back to the first
                // frame.
                if (!wasMoved)
                {
                    // At this point we have reached the end of the sequence.
                    if (Loop)
                    {
                        _thermalImageFile.First();
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // Reached only at the end of the sequence without Loop. The thread clears its own
            // reference so a later Play starts a new thread. StatusChanged raised here runs on the
            // player thread, and so does SelectedIndexChanged raised from Next.
            _playerThread = null;
            Status = PlayerStatus.Stopped;
        }

        /// <summary>
        /// Stop player thread.
        /// </summary>
        public void Stop()
        {
            if (_playerThread != null)
            {
                // The exit flag is set before the wake-up so the woken loop sees it. Join waits
                // for the worker to return, and then the position is rewound. Stop must not be
                // called from a handler running on the player thread, because Join would wait on
                // that same thread.
                _exitPlayerThread = true;
                _wakeUpPlayerThread.Set();
                _playerThread.Join();
                _playerThread = null;
                First();
                Status = PlayerStatus.Stopped;
            }
        }

        /// <summary>
        /// Pause player thread. 
        /// </summary>
        public void Pause()
        {
            // The thread stays alive. Only the status the loop polls changes.
            Status = PlayerStatus.Paused;
        }

        /// <summary>
        /// Get total of number or frames in sequence.
        /// </summary>
        /// <returns>
        /// Total number of frames.
        /// </returns>
        public int Count()
        {
            // Every wrapper access goes through the file lock, so callers and the player thread
            // never move frames at the same time.
            _thermalImageFile.EnterLock();
            try
            {
                return _thermalImageFile.IrsdkWrapper.CheckNumberOfFrames();
            }
            finally
            {
                _thermalImageFile.ExitLock();
            }
        }

        /// <summary>
        /// Gets or sets the selected index.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                _thermalImageFile.EnterLock();
                try
                {
                    return _thermalImageFile.IrsdkWrapper.SelectedFrame;
                }
                finally
                {
                    _thermalImageFile.ExitLock();
                }
            }
            set
            {
                _thermalImageFile.EnterLock();
                try
                {
                    // The event is raised while the lock is held, and OnSelectedIndexChanged reads
                    // SelectedIndex, which takes the lock again. This requires EnterLock to allow
                    // re-entry from the same thread.
                    _thermalImageFile.MoveToIndex(value);
                    OnSelectedIndexChanged();
                }
                finally
                {
                    _thermalImageFile.ExitLock();
                }
            }
        }

        /// <summary>
        /// Step to first frame in the sequence.
        /// </summary>
        public void First()
        {
            _thermalImageFile.EnterLock();
            try
            {
                _thermalImageFile.First();
                OnSelectedIndexChanged();
            }
            finally
            {
                _thermalImageFile.ExitLock();
            }
        }

        /// <summary>
        /// Step to last frame in the sequence.
        /// </summary>
        public void End()
        {
            _thermalImageFile.EnterLock();
            try
            {
                _thermalImageFile.Last();
                OnSelectedIndexChanged();
            }
            finally
            {
                _thermalImageFile.ExitLock();
            }
        }

        /// <summary>
        /// Step to the previous frame in the sequence.
        /// </summary>
        public bool Previous()
        {
            _thermalImageFile.EnterLock();
            try
            {
                // The event is raised only when the step actually moved the position.
                bool prev = _thermalImageFile.Previous();
                if (prev)
                {
                    OnSelectedIndexChanged();
                }
                return prev;
            }
            finally
            {
                _thermalImageFile.ExitLock();
            }
        }

        /// <summary>
        /// Step to the next frame in the sequence.
        /// </summary>
        public bool Next()
        {
            _thermalImageFile.EnterLock();
            try
            {
                bool next = _thermalImageFile.Next();
                if (next)
                {
                    OnSelectedIndexChanged();
                }
                return next;
            }
            finally
            {
                _thermalImageFile.ExitLock();
            }
        }

        /// <summary>
        /// Gets or sets player frame rate.
        /// </summary>
        public double FrameRate { get; set; }


        /// <summary>
        /// Gets duration of player clip.
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                // Read without taking the file lock. Returns zero when no Format4 is available.
                Valvobex.Cronos.IR.Formats.IFormat4 f = _thermalImageFile.IrsdkWrapper.Format4;
                if (f != null)
                {
                    return f.Duration;
                }
                return TimeSpan.FromHours(0.0);
            }
        }

        #region Events

        /// <summary>
        /// Playback status changed event.
        /// </summary>
        public event EventHandler<PlaybackStatusChangedEventArgs> StatusChanged;

        /// <summary>
        /// Playback status have just changed.
        /// </summary>
        private void OnStatusChanged()
        {
            if (StatusChanged != null)
            {
                StatusChanged(this, new PlaybackStatusChangedEventArgs(Status));
            }
        }

        /// <summary>
        /// Selected index (frame) has changed event.
        /// </summary>
        public event EventHandler<SelectedIndexChangedEventArgs> SelectedIndexChanged;

        /// <summary>
        /// Selected index (frame) has just changed.
        /// </summary>
        private void OnSelectedIndexChanged()
        {
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(this, new SelectedIndexChangedEventArgs(SelectedIndex));
            }
        }

        #endregion

        /// <summary>
        /// Gets instance of the thermal image associated with the sequence takes the player.
        /// </summary>
        public ThermalImage ThermalImage
        {
            get
            {
                return _thermalImageFile;
            }
        }

        /// <summary>
        /// Gets or sets player loop property.
        /// </summary>
        public bool Loop { get; set; }

        /// <summary>
        /// Gets player status.
        /// </summary>
        public PlayerStatus Status
        {
            get
            {
                return _playerStatus;
            }
            private set
            {
                // Only real transitions raise StatusChanged, so repeated Play or Pause calls do
                // not notify again.
                if (value != _playerStatus)
                {
                    _playerStatus = value;
                    OnStatusChanged();
                }
            }
        }

        /// <summary>
        /// Perform application defined tasks when freeing, releasing, or resetting resources.
        /// </summary>
        public void Dispose()
        {
            // Unlike Stop, this leaves the frame position and Status as they are.
            if (_playerThread != null)
            {
                _exitPlayerThread = true;
                _wakeUpPlayerThread.Set();
                _playerThread.Join();
                _playerThread = null;
            }
        }

        /// <summary>
        /// Player staus.
        /// </summary>
        public enum PlayerStatus
        {
            /// <summary>
            /// Thread player is stopped.
            /// </summary>
            Stopped,

            /// <summary>
            /// Thread player is playing.
            /// </summary>
            Playing,

            /// <summary>
            /// Thread player is paused.
            /// </summary>
            Paused,

            // Name used by other parts.
            Play = Playing
        }
    }
}
