/*
 * Gives lazy access to a thermal image's voice annotation: its audio stream, its sound format and
 * whether one exists, each read through GetImage. The Lazy wrappers are created on first property
 * access, and their factories run only when Value is first read. Release disposes the stream only
 * if it was already loaded.
 */
using System;
using System.IO;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class VoiceAnnotationViewModel : RaiseHasChangesViewModel<ThermalImageViewModel, ThermalImageFile>
    {
        #region "Fields"
        private Lazy<Stream> lazyStream;
        private Lazy<VoiceAnnotationFormat> lazyAudioFormat;
        private bool? hasVoiceAnnotation;
        #endregion

        public VoiceAnnotationViewModel(ThermalImageViewModel thermalImageViewModel)
            : base(thermalImageViewModel)
        {
        }

        #region "Public and Private Methods"
        /// <summary>
        /// Value is null when there is no image or no annotation.
        /// </summary>
        public Lazy<Stream> AudioStream
        {
            get
            {
                if (lazyStream == null)
                {
                    lazyStream = new Lazy<Stream>(
                        () =>
                        {
                            var img = GetImage();
                            return (img != null && img.VoiceAnnotation != null) ? img.VoiceAnnotation.Stream : null;
                        });
                }

                return lazyStream;
            }
        }

        /// <summary>
        /// Falls back to VoiceAnnotationFormat.Unknown when there is no image or no annotation.
        /// </summary>
        public Lazy<VoiceAnnotationFormat> AudioFormat
        {
            get
            {
                if (lazyAudioFormat == null)
                {
                    lazyAudioFormat = new Lazy<VoiceAnnotationFormat>(
                        () =>
                        {
                            var img = GetImage();
                            return (img != null && img.VoiceAnnotation != null)
                                ? img.VoiceAnnotation.SoundFormat
                                : VoiceAnnotationFormat.Unknown;
                        });
                }

                return lazyAudioFormat;
            }
        }

        /// <summary>
        /// lazyAudioFormat is kept, so a later AudioFormat read reuses it, while a later
        /// AudioStream read builds a new Lazy.
        /// </summary>
        public override void Release()
        {
            if (lazyStream != null)
            {
                if (lazyStream.IsValueCreated)
                    lazyStream.Value?.Dispose();
                lazyStream = null;
            }

            base.Release();
        }
        #endregion

        #region "Properties"
        /// <summary>
        /// The answer is cached only once an image is available. While GetImage returns null, this
        /// returns false and checks again on the next read.
        /// </summary>
        public bool HasVoiceAnnotation
        {
            get
            {
                if (!hasVoiceAnnotation.HasValue)
                {
                    var img = GetImage();
                    if (img != null)
                        hasVoiceAnnotation = img.VoiceAnnotation != null;
                }
                return hasVoiceAnnotation ?? false;
            }            
        }
        #endregion
    }
}
