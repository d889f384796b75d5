using System;
using System.Linq;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    /// <summary>
    /// Collection of data received from FIF Engine when operation progress is updated.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        private int _min;
        private int _max;
        private int _current;

        /// <summary>
        /// Values are stored as given, with no range check. Clamp Current to Min..Max before
        /// assigning it to a ProgressBar, which throws ArgumentOutOfRangeException for a Value
        /// outside that range.
        /// </summary>
        public ProgressEventArgs(int min, int max, int current)
        { 
            Min = min;
            Max = max;
            Current = current;
        }

        /// <summary>
        /// Minimum value for progress bar.
        /// </summary>
        public int Min
        {
            get { return _min; }
            set { _min = value; }
        }

        /// <summary>
        /// Maximum value for progress bar.
        /// </summary>
        public int Max
        {
            get { return _max; }
            set { _max = value; }
        }

        /// <summary>
        /// Current progress position.
        /// </summary>
        public int Current
        {
            get { return _current; }
            set { _current = value; }
        }
    }
}
