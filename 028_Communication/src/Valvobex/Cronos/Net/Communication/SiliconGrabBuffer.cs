namespace Valvobex.Cronos.Net.Communication
{
    /// <summary>
    /// A simple class for keeping a data buffer in which the Packets can be collected.
    /// </summary>
    public class SiliconGrabBuffer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SiliconGrabBuffer"/> class.
        /// </summary>
        public SiliconGrabBuffer()
        {
            // A new buffer starts Free with no offset and no outstanding packets, so it can be
            // claimed at once.
            nFrameIndex = 0;
            // Free marks the buffer as overwritable; a complete frame must reach Filled before it
            // is read.
            status = GrabBufferStatus.Free;
            nPacketOffset = 0;
            nPacketAvailable = 0;
        }

        /// <summary>
        /// The number of bytes that has been received.
        /// </summary>
        public int nFrameIndex;

        /// <summary>
        /// The status of the buffer. Free = can be overwritten, Waiting = trying to collect the packets, Filled = a complete frame has been received.
        /// </summary>
        public GrabBufferStatus status;
        /// <summary>
        /// The index for where the packets should be placed in the buffer.
        /// </summary>
        public int nPacketOffset;
        /// <summary>
        /// The number of packets still to be received.
        /// </summary>
        public int nPacketAvailable;

    };

}
