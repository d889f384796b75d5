/*
 * Adds optional capabilities to one thermal image by checking which interfaces its underlying
 * format object implements. Storing and fetching application data are forwarded to the format when
 * it supports ISerializeApplicationData, and otherwise fail with NotImplementedException. The
 * rotation helper is exposed only when the format supports IRotate2.
 */
namespace Valvobex.Atlas.Image.Internal
{
    using System;
    using System.IO;
    using Cronos.IR.Formats;
    using Valvobex.Atlas.Image.Interfaces;

    class ThermalImageExt : IThermalImageExt
    {
        ThermalImage thermalImage;
        ThermalImageRotate thermalImageRotate;

        public ThermalImageExt(ThermalImage thermalImage)
        {
            this.thermalImage = thermalImage;
        }

        public void AddApplicationData(byte[] data, short identifier)
        {
            // The capability check runs on every call and nothing is cached, so storing and
            // fetching each test the format object independently.
            ISerializeApplicationData serializeApplicationData = thermalImage.IrsdkWrapper.Format as ISerializeApplicationData;
            if (serializeApplicationData != null)
            {
                serializeApplicationData.Store(data, identifier);
            }
            else
            {
                throw new NotImplementedException("AddApplicationData not supported by the file format.");
            }
        }

        public byte[] GetApplicationData(short identifier)
        {
            ISerializeApplicationData serializeApplicationData = thermalImage.IrsdkWrapper.Format as ISerializeApplicationData;
            if (serializeApplicationData != null)
            {
                return serializeApplicationData.Fetch(identifier);
            }
            else
            {
                throw new NotImplementedException("GetApplicationData not supported by the file format.");
            }
        }

        public IRotateImage RotateImage
        {
            get
            {
                // Returns null rather than throwing when the format cannot rotate. Otherwise one
                // ThermalImageRotate is created on first access, and the same instance is returned
                // afterwards.
                if (thermalImage.IrsdkWrapper.Format as IRotate2 == null)
                    return null;

                if (thermalImageRotate == null)
                    thermalImageRotate = new ThermalImageRotate(thermalImage);

                return thermalImageRotate;
            }
        }


        public void UpdateBackBuffer(byte[] image)
        {
            throw new NotImplementedException();
        }

        public void SwapBackBuffer()
        {
            throw new NotImplementedException();
        }
    }
}
