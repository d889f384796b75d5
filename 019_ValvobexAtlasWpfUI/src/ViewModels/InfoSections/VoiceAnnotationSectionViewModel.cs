/*
 * Backs the voice annotation section of the image info panel. It fetches the voice annotation view
 * model from a thermal image view model and shows the section only when that model reports an
 * annotation. It also tracks a playback state that the play/pause and stop commands change and
 * publish through property notification; this class itself only records the state. Release sets
 * the state to Stopped before dropping its references and unhooking from the panel.
 */
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Image.Playback;
using System.Windows.Input;


namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    [ValidForThermalImageFile]
    public class VoiceAnnotationSectionViewModel : InfoSectionViewModel
    {
        public VoiceAnnotationSectionViewModel(ImageInfoPanelViewModel infoPanelViewModel) : base(infoPanelViewModel)
        {
        }

        public override bool GetShouldBeShown()
        {
            // The section is shown only when the image view model is thermal and its voice model
            // reports an annotation; any other image type yields a null Voice and hides the
            // section.
            var voice = Voice as VoiceAnnotationViewModel;
            return  ( voice != null) && voice.HasVoiceAnnotation;
        }


        /// <summary>
        /// Gets the info panel's voice annotation view model.
        /// </summary>
        public Observable Voice
        {
            get
            {
                // The reference is cached only once it is found, so while the image view model is
                // not thermal the lookup repeats on every read.
                if (voice == null)
                {
                    var thermalViewModel = InfoPanelViewModel.ImageViewModel as ThermalImageViewModel;
                    if (thermalViewModel != null)
                        voice = thermalViewModel.VoiceAnnotationViewModel;
                }
                return voice;
            }
        }

        /// <summary>
        /// Represents the playback state of the voice annotation.
        /// </summary>
        public ThermalSequencePlayer.PlayerStatus PlaybackState
        {
            get
            {
                return playbackState;
            }
            set
            {
                // Equal values return early, so bound views get a change notice only on a real
                // transition.
                if (playbackState == value) return;
                playbackState = value;
                OnPropertyChanged(() => PlaybackState);
            }
        }

        void PlayPause()
        {
            var voice = Voice as VoiceAnnotationViewModel;
            if (voice == null) return;
            if (!voice.HasVoiceAnnotation) return;

            // Playing goes to Paused; every other state, Stopped or Paused included, goes to
            // Playing.
            if (PlaybackState == ThermalSequencePlayer.PlayerStatus.Playing)
            {
                PlaybackState = ThermalSequencePlayer.PlayerStatus.Paused;
            }
            else
            {
                PlaybackState = ThermalSequencePlayer.PlayerStatus.Playing;
            }
        }

        void Stop()
        {
            PlaybackState = ThermalSequencePlayer.PlayerStatus.Stopped;
        }

        public ICommand PlayPauseCommand
        {
            // Built once and reused, so bindings keep the same command instance.
            get { return playPauseCommand ?? (playPauseCommand = new DelegateCommand(PlayPause)); }
        }

        public ICommand StopCommand
        {
            get
            {
                return stopCommand ?? (stopCommand = new DelegateCommand(Stop));
            }
        }

        /// <summary>
        /// Gets the default order for the voice information section.
        /// </summary>
        /// <returns>The default section order for the voice information section.</returns>
        protected override int GetDefaultOrder()
        {
            return VoiceAnnotationSectionDefaultOrder;
        }

        /// <summary>
        /// Release adapter's resources.
        /// </summary>
        public override void Release()
        {
            // Sets the state to Stopped and notifies bindings before the references are cleared.
            Stop();
            if (voice != null)
                voice = null;
            base.Release();
        }

        /// <summary>
        /// Indicates the default order of the voice annotation section in the info panel.
        /// </summary>
        public const int VoiceAnnotationSectionDefaultOrder = 2;

        VoiceAnnotationViewModel voice;

        ThermalSequencePlayer.PlayerStatus playbackState;

        ICommand playPauseCommand;
        ICommand stopCommand;
    }
}
