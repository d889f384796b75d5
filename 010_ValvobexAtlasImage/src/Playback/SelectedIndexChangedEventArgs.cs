using System;

namespace Valvobex.Atlas.Image.Playback
{
    /// <summary>
    /// Selected index (frame) has changed event.
    /// </summary>
    public class SelectedIndexChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedIndexChangedEventArgs"/> class.
        /// </summary>
        /// <param name="index">
        /// Selected index.
        /// </param>
        internal SelectedIndexChangedEventArgs(int index)
        {
            // Holds the frame index read back from the file at the moment the event was raised.
            Index = index;
        }

        /// <summary>
        /// Gets current selected index.
        /// </summary>
        public int Index { get; private set; }
    }
}
