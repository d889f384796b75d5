/*
 * Drives playback of a multi-frame thermal image file, with bindable frame count, duration, frame
 * rate, current frame, current time and progress, plus play/pause and single-step commands. The
 * sequence facts are read lazily from the image's ThermalSequencePlayer and cached in nullable
 * fields. The player is fetched and subscribed on first access to SeqPlayer. Its
 * SelectedIndexChanged feeds UpdateStatus, which recomputes progress, frame and time and applies
 * them through Run.Dispatched. Its StatusChanged feeds PlaybackState, whose setter commands the
 * player only when their states differ, which stops the two from echoing each other. Release stops
 * the player and removes both handlers.
 */
namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    using System;
    using System.Linq.Expressions;
    using System.Windows.Input;

    using Atlas.Image;
    using Atlas.Image.Playback;
    
    using Valvobex.Atlas.Wpf.Common.Commands;
    using Valvobex.Atlas.Wpf.Common.Threading;

    internal class SequenceViewModel : RaiseHasChangesViewModel<ThermalImageViewModel, ThermalImageFile>
    {
        /// <summary>
        /// Hours, minutes, seconds and milliseconds, each separated by a colon.
        /// </summary>
        private const string timeFormat = @"{0:hh\:mm\:ss\:fff}";

        /// <summary>
        /// Null means not computed yet; it stays null while there is no image, so later reads
        /// retry.
        /// </summary>
        private bool? hasSequence;

        private double? fps;

        private TimeSpan? duration;

        private ThermalSequencePlayer seqPlayer;

        private string currentTime;

        /// <summary>
        /// One-based frame number as shown to the user; the player's SelectedIndex is zero-based.
        /// </summary>
        private int currentFrame = 0;

        private string totalTime;

        private int? totalFrames;

        private double progress;

        private bool repeat;

        private ThermalSequencePlayer.PlayerStatus playbackState;

        private ICommand playPauseCommand;

        private ICommand previousFrameCommand;

        private ICommand nextFrameCommand;

        public SequenceViewModel(ThermalImageViewModel thermalImageViewModel)
            : base(thermalImageViewModel)
        {
            // Reading TotalFrames here touches SeqPlayer, so for a real sequence the player events
            // are subscribed from construction onward.
            UpdateStatus(0);
        }

        #region Properties

        public bool HasSequence
        {
            get
            {
                if (!this.hasSequence.HasValue)
                {
                    var src = this.GetImage();
                    if (src != null)
                    {
                        // A sequence means more than one frame; a single-frame file reports false
                        // and gets no player.
                        this.hasSequence = src.ThermalSequencePlayer != null && src.ThermalSequencePlayer.Count() > 1;
                    }
                }

                if (!this.hasSequence.HasValue)
                {
                    return false;
                }

                return this.hasSequence.Value;
            }
        }

        public double Fps
        {
            get
            {
                if (!this.fps.HasValue)
                {
                    var src = this.GetImage();
                    if (src != null && src.ThermalSequencePlayer != null)
                    {
                        this.fps = src.ThermalSequencePlayer.FrameRate;
                    }
                }

                if (!this.fps.HasValue)
                {
                    return 0.0;
                }

                return this.fps.Value;
            }
        }

        public TimeSpan Duration
        {
            get
            {
                if (!this.duration.HasValue)
                {
                    var src = this.GetImage();
                    if (src != null && src.ThermalSequencePlayer != null)
                    {
                        this.duration = src.ThermalSequencePlayer.Duration;
                    }
                }

                if (!this.duration.HasValue)
                {
                    return TimeSpan.FromSeconds(0);
                }

                return this.duration.Value;
            }
        }

        public ThermalSequencePlayer SeqPlayer
        {
            get
            {
                if (!this.HasSequence)
                {
                    return null;
                }

                // The field is cached after the first fetch, so the handlers are attached only
                // once.
                if (this.seqPlayer == null)
                {
                    var src = this.GetImage();
                    if (src != null && src.ThermalSequencePlayer != null)
                    {
                        this.seqPlayer = src.ThermalSequencePlayer;
                        this.seqPlayer.SelectedIndexChanged += this.OnPlayerSelectedIndexChanged;
                        this.seqPlayer.StatusChanged += this.OnPlayerStatusChanged;
                    }
                }

                return this.seqPlayer;
            }
        }

        private void OnPlayerStatusChanged(object sender, PlaybackStatusChangedEventArgs e)
        {
            // Echoes the player's own status through the setter; because the setter acts only when
            // player.Status differs, this does not call back into the player.
            this.PlaybackState = e.Status;
        }

        private void UpdateStatus(int frameIndex)
        {
            var totalFrames = this.TotalFrames;

            var localProgress = 0.0;
            var localTimeSpan = TimeSpan.FromSeconds(0);
            var localCurrentFrame = 1;

            // With fewer than two frames the defaults hold: frame 1, time zero, progress zero.
            if (totalFrames >= 2)
            {
                // E.g. 10 frames at index 3 give progress 3/9 ≈ 0.333, time ≈ 0.333 × Duration and
                // frame 4.
                localProgress = (double)frameIndex / (totalFrames - 1);
                localTimeSpan = TimeSpan.FromSeconds(localProgress * this.Duration.TotalSeconds);
                localCurrentFrame = frameIndex + 1;
            }

            // The values are captured in locals and applied inside Run.Dispatched, and all
            // UI-bound properties change there.
            Run.Dispatched(
                () =>
                    {
                        this.Progress = localProgress;
                        // Sets the field directly rather than through the CurrentFrame setter,
                        // which would seek the player again and trigger another index change.
                        if (localCurrentFrame != this.currentFrame)
                        {
                            this.currentFrame = localCurrentFrame;
                            this.OnPropertyChanged(() => this.CurrentFrame);
                        }

                        this.CurrentTime = string.Format(timeFormat, localTimeSpan);
                    });
        }

        private void OnPlayerSelectedIndexChanged(object sender, SelectedIndexChangedEventArgs e)
        {
            this.UpdateStatus(e.Index);
        }

        public string CurrentTime
        {
            get
            {
                return this.currentTime;
            }

            private set
            {
                if (string.Equals(this.currentTime, value))
                {
                    return;
                }

                this.currentTime = value;
                this.OnPropertyChanged(() => this.CurrentTime);
            }
        }

        public int CurrentFrame
        {
            get
            {
                return this.currentFrame;
            }

            set
            {
                if (this.currentFrame == value)
                {
                    return;
                }

                // The value is one-based; dest below is the zero-based player index.
                this.currentFrame = value;

                if (this.SeqPlayer != null)
                {
                    var dest = this.currentFrame - 1;

                    if (this.PlaybackState == ThermalSequencePlayer.PlayerStatus.Playing)
                    {
                        // While playing, the player jumps straight to the index.
                        this.SeqPlayer.SelectedIndex = dest;
                    }
                    else if (dest == this.TotalFrames - 1)
                    {
                        // While not playing, the last frame is reached by selecting the one before
                        // it and stepping forward, e.g. 10 frames and value 10 give dest 9, select
                        // 8, then Next.
                        this.SeqPlayer.SelectedIndex = this.TotalFrames - 2;
                        this.SeqPlayer.Next();
                    }
                    else if (dest < this.TotalFrames - 1)
                    {
                        // Any earlier frame is reached by selecting the one after it and stepping
                        // back, e.g. value 4 gives dest 3, select 4, then Previous; a value beyond
                        // the count moves no player.
                        this.SeqPlayer.SelectedIndex = this.currentFrame;
                        this.SeqPlayer.Previous();
                    }
                }

                this.OnPropertyChanged(() => this.CurrentFrame);
            }
        }

        public string TotalTime
        {
            get
            {
                // Computed once from Duration and cached; it stays null when there is no sequence.
                if (string.IsNullOrWhiteSpace(this.totalTime) && this.HasSequence)
                {
                    this.totalTime = string.Format(timeFormat, this.Duration);
                }

                return this.totalTime;
            }
        }

        public int TotalFrames
        {
            get
            {
                // Falls back to 1 when there is no sequence, so UpdateStatus treats the file as a
                // single frame.
                if (!this.totalFrames.HasValue && this.HasSequence && this.SeqPlayer != null)
                {
                    this.totalFrames = this.SeqPlayer.Count();
                }

                if (!this.totalFrames.HasValue)
                {
                    return 1;
                }

                return this.totalFrames.Value;
            }
        }

        public double Progress
        {
            get
            {
                return this.progress;
            }

            set
            {
                // The float.Epsilon threshold lets almost any change through; only exact repeats
                // are skipped.
                if (Math.Abs(this.progress - value) < float.Epsilon)
                {
                    return;
                }

                this.progress = value;
                this.OnPropertyChanged(() => this.Progress);
            }
        }

        public bool Repeat
        {
            get
            {
                return this.repeat;
            }

            set
            {
                if (this.repeat == value)
                {
                    return;
                }

                this.repeat = value;
                if (this.HasSequence && this.SeqPlayer != null)
                {
                    // Pushes looping to the player when there is one; the flag is stored in this
                    // object either way.
                    this.SeqPlayer.Loop = this.repeat;
                }

                this.OnPropertyChanged(() => this.Repeat);
            }
        }

        public ThermalSequencePlayer.PlayerStatus PlaybackState
        {
            get
            {
                return this.playbackState;
            }

            set
            {
                if (this.playbackState == value)
                {
                    return;
                }

                this.playbackState = value;

                // bring the player in line with the requested state
                var player = this.SeqPlayer;
                // The player is commanded only when its status differs, which prevents re-entrancy
                // when the change came from OnPlayerStatusChanged.
                if (player != null && player.Status != value)
                {
                    switch (value)
                    {
                        case ThermalSequencePlayer.PlayerStatus.Playing:
                            player.Play();
                            break;

                        case ThermalSequencePlayer.PlayerStatus.Paused:
                            player.Pause();
                            break;

                        case ThermalSequencePlayer.PlayerStatus.Stopped:
                            // Stopping also rewinds to the first frame.
                            player.Stop();
                            player.First();
                            break;
                    }
                }

                this.OnPropertyChanged(() => this.PlaybackState);
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Pauses first, then steps; a step of 0 only pauses.
        /// </summary>
        private void AdvanceFrame(int step = 1)
        {
            if (!this.HasSequence || this.SeqPlayer == null)
            {
                return;
            }

            this.PlaybackState = ThermalSequencePlayer.PlayerStatus.Paused;

            // do not inc/dec index here, on next/previous call this.OnSelectedIndexChanged
            if (step > 0)
            {
                // The player's SelectedIndexChanged then runs UpdateStatus, which moves the
                // current frame.
                this.SeqPlayer.Next();
            }
            else if (step < 0)
            {
                this.SeqPlayer.Previous();
            }
        }

        private void PlayPause()
        {
            if (!this.HasSequence)
            {
                return;
            }

            // pause playback
            if (this.PlaybackState == ThermalSequencePlayer.PlayerStatus.Playing)
            {
                this.PlaybackState = ThermalSequencePlayer.PlayerStatus.Paused;
            }
            else
            {
                // start playing
                // when stopped, we should start from first frame
                if (this.PlaybackState == ThermalSequencePlayer.PlayerStatus.Stopped && this.SeqPlayer != null)
                {
                    // Rewinds before playing from Stopped; from Paused, playback resumes at the
                    // current frame.
                    this.SeqPlayer.First();
                }

                this.PlaybackState = ThermalSequencePlayer.PlayerStatus.Playing;
            }
        }

        private void Stop()
        {
            this.PlaybackState = ThermalSequencePlayer.PlayerStatus.Stopped;
        }

        public ICommand PlayPauseCommand
        {
            get
            {
                // Each command is created lazily once and cached, so every binding gets the same
                // instance.
                return this.playPauseCommand ?? (this.playPauseCommand = new DelegateCommand(this.PlayPause));
            }
        }

        public ICommand PreviousFrameCommand
        {
            get
            {
                return this.previousFrameCommand ?? (this.previousFrameCommand = new DelegateCommand(() => this.AdvanceFrame(-1)));
            }
        }

        public ICommand NextFrameCommand
        {
            get
            {
                return this.nextFrameCommand ?? (this.nextFrameCommand = new DelegateCommand(() => this.AdvanceFrame(1)));
            }
        }
        #endregion

        /// <summary>
        /// Release all resources managed by the ViewModel.
        /// Call only when the ViewModel is no longer required.
        /// </summary>
        public override void Release()
        {
            // Only a player that was fetched through SeqPlayer is stopped and unsubscribed before
            // the base release.
            if (this.seqPlayer != null)
            {
                this.seqPlayer.Stop();
                this.seqPlayer.SelectedIndexChanged -= this.OnPlayerSelectedIndexChanged;
                this.seqPlayer.StatusChanged -= this.OnPlayerStatusChanged;
                this.seqPlayer = null;
            }

            base.Release();
        }
    }
}
