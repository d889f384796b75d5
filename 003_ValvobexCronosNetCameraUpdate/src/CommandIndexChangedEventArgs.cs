using System;
 
 
 
namespace Valvobex.Cronos.Net.CameraUpdate
{
    /// <summary>
    ///   Use for tracking the progress of a update.
    /// </summary>
    public class CommandIndexChangedEventArgs : EventArgs
    {
        private int _max;
        private int _current;
 
 
        /// <summary>
        ///   Creates a new instance of the CommandIndexChangedEventArgs.
        /// </summary>
        /// <param name="max"> Max value of the event. </param>
        /// <param name="current"> Current value of the event. </param>
        public CommandIndexChangedEventArgs(int max, int current)
        {
            // Neither value is checked, so Current may be above Max or negative.
            Max = max;
            Current = current;
        }
 
 
        /// <summary>
        ///   The max value of the event.
        /// </summary>
        public int Max
        {
            // Max together with Current gives the progress fraction, for example Max 40 and
            // Current 10 means a quarter done.
            get { return _max; }
            set { _max = value; }
        }
 
 
        /// <summary>
        ///   The current value of the event.
        /// </summary>
        public int Current
        {
            get { return _current; }
            set { _current = value; }
        }
    }
}
