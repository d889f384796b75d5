/*
 * Picks a format id for a stream by its content, trying thermal types first, then PPM, then YUY2.
 */
using System.IO;
using ImgProc;
using ImgProc.ValvobexFileFormat;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class IRSDKFactory
    {
        /// <summary>
        /// Gives the id of the format that reads the stream, or an empty string.
        /// </summary>
        public virtual string IdentifyFormat(Stream stream)
        {
            // Each matched type maps to a fixed _ID index, e.g. JpgFff gives _ID[1]; any other
            // thermal type falls through to the raster checks.
            switch (ImageIdentifier.GetImageType(stream))
            {
                case ThermalImageType.Fff:
                    return _ID[0];
                case ThermalImageType.JpgFff:
                    return _ID[1];
                case ThermalImageType.Jpg:
                    return _ID[8];
            }
            if (CheckFormat.IsPPM(stream))
                return _ID[9];
            if (CheckFormat.IsYUY2(stream))
                return _ID[10];
            // An empty string means no format matched.
            return string.Empty;
        }

        protected void Clear(bool disposing)
        {
            _disposed = true;
        }
    }
}
