using System;
using Valvobex.Atlas.Image.Playback;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Class PlaybackStatusChangedEventArgs
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class PlaybackStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of PlaybackStatusChangedEventArgs with the status provided.
        /// </summary>
        /// <param name="status"></param>
        internal PlaybackStatusChangedEventArgs(ThermalSequencePlayer.PlayerStatus status)
        {
            // Fixed once set; the public setter is private.
            Status = status;
        }

        /// <summary>
        /// Gets the current status of the player
        /// </summary>
        public ThermalSequencePlayer.PlayerStatus Status { get; private set; }
    }
}
