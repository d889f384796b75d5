/*
 * Moves a ThermalImage through a stream. SplitImage writes the image's data bytes into a stream
 * and stores its format id in the static ID field. GetImage reads a stream's full length into a
 * buffer, creates a new ThermalImage with the stored id, loads the bytes and calls Swap. ID is one
 * shared static value, so GetImage uses the id from the latest SplitImage call.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Valvobex.Atlas.Image
{
    internal class MetaDataImageBase
    {        
        public string Note { get; set; }
        public DateTime CreatedDate { get; set; }
    }

    internal static class ImageBaseFactory
    {
        static string ID;        
        public static ThermalImage GetImage(Stream stream, Stream streamHeader = null, MetaDataImageBase metaData = null)
        {          
            ThermalImage infraredImage = new ThermalImage();            
            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, (int)stream.Length);
            infraredImage.Create(ID, true);

            infraredImage.Load(data);
            infraredImage.Swap();

            return infraredImage;            
        }

        public static void SplitImage(ThermalImage thermalImage, Stream fullImage, Stream headers = null, MetaDataImageBase metaData = null)
        {                                    
             byte[] data = thermalImage.GetData();
             fullImage.Write(data, 0, data.Length);
             // Rewinds the stream so that GetImage, which reads Length bytes from the current
             // position, gets the data from its start.
             fullImage.Seek(0, SeekOrigin.Begin);
             ID = thermalImage.GetFormatId();
        }


        public static PixelFormat GetImagePixels(ThermalImage thermalImage, Stream streamPixels)
        {
            return PixelFormat.Format16bppArgb1555;
        }

        public static void SetImagePixels(ThermalImage thermalImage, Stream streamPixels, PixelFormat format = PixelFormat.Format16bppGrayScale)
        {
            
        }

        public static void GetImageHeaders(ThermalImage thermalImage, Stream streamHeaders)
        {
            
        }
    }
}
