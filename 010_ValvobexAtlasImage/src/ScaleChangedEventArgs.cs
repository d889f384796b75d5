namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// The event arguments that is given when the scale is changed.
    /// </summary>
    public class ScaleChangedEventArgs : System.EventArgs
    {
        internal ScaleChangedEventArgs()
        {
            
        }

        /// <summary>
        /// One shared instance is enough, because the arguments carry no data.
        /// </summary>
        internal static readonly ScaleChangedEventArgs Empty = new ScaleChangedEventArgs();
    }
}
