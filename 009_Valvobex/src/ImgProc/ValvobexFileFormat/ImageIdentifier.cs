namespace ImgProc.ValvobexFileFormat
{
    using System.IO;
    using ImgProc.Helpers;

    /// <summary>
    /// Tells the kind of an image stream from its first bytes: an FFF file, a JPEG carrying a
    /// complete FFF payload (radiometric JPEG) or a plain JPEG. The stream is read from its start
    /// and left at the position it had.
    /// </summary>
    public static class ImageIdentifier
    {
        public static ThermalImageType GetImageType(Stream stream)
        {
            if (stream == null || !stream.CanSeek || stream.Length < 2)
            {
                return ThermalImageType.Unknown;
            }

            long position = stream.Position;
            try
            {
                stream.Position = 0;
                if (stream.Length >= StructSize<ValvobexFileHeader>.Size)
                {
                    var header = StructReader<ValvobexFileHeader>.FromBinaryReaderBlock(new BinaryReader(stream));
                    if (header.CheckIdentifier())
                    {
                        return ThermalImageType.Fff;
                    }
                    stream.Position = 0;
                }

                if (JpgUtility.IsJpg(stream))
                {
                    return JpgUtility.IsRadiometricJpg(stream) == ThermalImageType.JpgFff
                        ? ThermalImageType.JpgFff
                        : ThermalImageType.Jpg;
                }

                return ThermalImageType.Unknown;
            }
            finally
            {
                stream.Position = position;
            }
        }

        public static bool IsRadiometricImage(Stream stream)
        {
            ThermalImageType type = GetImageType(stream);
            return type == ThermalImageType.Fff || type == ThermalImageType.JpgFff;
        }
    }
}
