namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Describes flags used for trigger status.
    /// </summary>
    [System.Flags]
    public enum TriggerFlags
    {
        /// <summary>
        /// Indicates if information is valid.
        /// </summary>
        Valid	= 1 << 15,	

        /// <summary>
        /// Indicates if the source is triggered.
        /// </summary>
        Triggered = 1 << 0,		

        /// <summary>
        /// Indicates if the slope is rising or falling.
        /// </summary>
        Slope	= 1 << 1,

        /// <summary>
        /// Indicates if it is a external or internal trigger.
        /// </summary>
        Type	= 1 << 2,

        /// <summary>
        /// Indicates if a trigger signal was connected to SerPort.
        /// </summary>
        SerPort	= 1 << 3,

        /// <summary>
        /// Indicates if the recording is on or off.
        /// </summary>
        Start	= 1 << 4,

        /// <summary>
        /// Indicates the the last trigger was a stopping trigger.
        /// </summary>
        Stop	= 1 << 5
    }
}
