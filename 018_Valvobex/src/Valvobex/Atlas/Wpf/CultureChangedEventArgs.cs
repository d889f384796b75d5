using System;
using System.Globalization;

namespace Valvobex.Atlas.Wpf
{
    /// <summary>
    /// Provides data for an event that is raised when the culture changes.
    /// </summary>
    public class CultureChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the culture that was previous in use.
        /// </summary>
        public CultureInfo OldCulture { get; private set; }

        /// <summary>
        /// Gets the culture that is now in use.
        /// </summary>
        public CultureInfo NewCulture { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CultureChangedEventArgs"/>
        /// class.
        /// </summary>
        /// <param name="oldCulture">The culture that was previous in use.</param>
        /// <param name="newCulture">The culture that is now in use.</param>
        public CultureChangedEventArgs(CultureInfo oldCulture,
            CultureInfo newCulture)
        {
            // Both cultures are stored as passed, with no null check. The private setters keep the
            // pair fixed after construction, so every handler sees the same values.
            this.OldCulture = oldCulture;
            this.NewCulture = newCulture;
        }
    }
}
