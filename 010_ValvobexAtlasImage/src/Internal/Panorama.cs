/*
 * Collects per-image data for a panorama and passes it to the image-processing panorama for
 * registration. Each added thermal image contributes an ImageData built from its format object.
 * Create then passes the whole accumulated list to RegisterImages in one call.
 */
using System.Collections.Generic;

namespace Valvobex.Atlas.Image.Internal
{
    using Valvobex.Atlas.Image.Measurements;
    using Valvobex.Cronos.ImageProcessing;

    class Panorama
    {
        Valvobex.Cronos.ImageProcessing.Panorama panorama;
        List<Valvobex.Cronos.ImageProcessing.ImageData> imageDatas;

        public Panorama()
        {
            panorama = new Valvobex.Cronos.ImageProcessing.Panorama();
            imageDatas = new List<Valvobex.Cronos.ImageProcessing.ImageData>();
        }

        private void Add(ThermalImage image)
        {
            ImageData imageData = new ImageData(image.IrsdkWrapper.Format);
            imageDatas.Add(imageData);
        }

        void Create()
        {
            panorama.RegisterImages(imageDatas);
        }
    }
}
