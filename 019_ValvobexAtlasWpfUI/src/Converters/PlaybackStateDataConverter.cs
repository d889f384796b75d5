/*
 * Maps a ThermalSequencePlayer.PlayerStatus to the object set for that state, falling back to
 * FallbackData.
 */
using System;
using System.Windows.Data;
using Valvobex.Atlas.Image.Playback;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    public class PlaybackStateDataConverter: IValueConverter
    {
        public object PlayingData { get; set; }
        public object PausedData { get; set; }
        public object StoppedData { get; set; }
        /// <summary>
        /// Used for any status without its own case, and for a state whose own object was left
        /// null.
        /// </summary>
        public object FallbackData { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-status value makes this cast throw.
            ThermalSequencePlayer.PlayerStatus playerStatus = (ThermalSequencePlayer.PlayerStatus)value;
            object result = null;

            switch (playerStatus)
            {
                case ThermalSequencePlayer.PlayerStatus.Playing:
                    result = PlayingData;
                    break;
                case ThermalSequencePlayer.PlayerStatus.Paused:
                    result = PausedData;
                    break;
                case ThermalSequencePlayer.PlayerStatus.Stopped:
                    result = StoppedData;
                    break;
            }

            // So Playing with PlayingData unset gives FallbackData, which may itself be null.
            if (result == null)
                result = FallbackData;

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
