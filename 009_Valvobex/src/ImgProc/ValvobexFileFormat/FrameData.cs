/*
 * Holds a reusable byte buffer whose valid length is tracked separately, and pairs such a buffer
 * with an index entry in FffTag.
 */
namespace ImgProc.ValvobexFileFormat
{
    using System;

    public class FrameData
    {
        public FrameData(byte[] data)
        {
            this.Set(data);
        }

        public FrameData()
        {
        }

        public void Set(byte[] data)
        {
            // The buffer is reallocated only when the new data is longer, so Data can be larger
            // than Length. Setting 100 bytes and then 60 keeps the 100-byte array and sets Length
            // to 60.
            if (this.Data == null || data.Length > this.Data.Length)
            {
                this.Data = new byte[data.Length];
            }

            Buffer.BlockCopy(data, 0, this.Data, 0, data.Length);
            this.Length = data.Length;
        }

        public byte[] Data { get; private set; }

        public int Length { get; set; }

        public void Reset()
        {
            this.Data = null;
            this.Length = 0;
        }
    }

    internal class FffTag
    {
        public FrameData FrameData;

        public ValvobexFileIndex ValvobexFileIndex;

        public FffTag(ValvobexFileIndex valvobexFileIndex, byte[] data)
        {
            // The data is copied into a new FrameData, so later changes to the caller's array do
            // not reach the tag.
            this.FrameData = new FrameData(data);
            this.ValvobexFileIndex = valvobexFileIndex;
        }
    }
}
