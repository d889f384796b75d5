using System;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Supplied as parameter in <c>ImageParameters.ImageParametersChanged</c> events.
    /// </summary>
    public class ImageParametersChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Carries no data; it only signals that a parameter changed.
        /// </summary>
        internal ImageParametersChangedEventArgs()
        { }
    }   
}
