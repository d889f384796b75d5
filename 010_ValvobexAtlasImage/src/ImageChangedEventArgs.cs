using System;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Supplied as parameter in <c>ImageBase.Changed</c> events.
    /// </summary>
    public class ImageChangedEventArgs : EventArgs
    {
        internal ImageChangedEventArgs()
        { }

        /// <summary>
        /// At present,equal to calling default constructor. Might provide more utility in the future.
        /// </summary>
        internal static readonly ImageChangedEventArgs Empty = new ImageChangedEventArgs();
    }
}
