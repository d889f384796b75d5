/*
 * Pairs a byte payload with a 16-bit identifier; the array is stored as given, not copied.
 */
namespace ImgProc.ValvobexFileFormat
{
    public class ApplicationData
    {
        public ApplicationData(byte[] data, ushort identifier)
        {
            this.Data = data;
            this.Identifier = identifier;
        }

        public ushort Identifier { get; }

        public byte[] Data { get; }
    }
}
