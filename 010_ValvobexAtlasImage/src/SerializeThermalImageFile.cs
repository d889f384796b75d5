/*
 * Converts a ThermalImage's settings to and from a "ThermalImage" XML element. Serialize builds a
 * new root and passes it to every section writer. DeSerialize reads the same sections back onto an
 * existing image. Units, palette, rotation and camera are handled here, while image data,
 * measurements, isotherms, alarms, fusion and scale go to their own Serialize classes that share
 * the parent element. The read order differs from the write order: units are read first, and
 * fusion is read only when the image already has a Fusion object.
 */
using System;
using System.Drawing;
using System.Xml.Linq;
using Valvobex.Atlas.Image.Palettes;
using Valvobex.Atlas.Image.Serialize;

namespace Valvobex.Atlas.Image
{
    internal static class SerializeThermalImageFile
    {
        #region Serialize
        public static XElement Serialize(ThermalImage image)
        {
            // Each call starts a new root element, and every section writer below adds its part to
            // that same parent.
            XElement parent = new XElement("ThermalImage");

            SerializeImage.Serialize(image, parent);

            SerializeCamera(image, parent);

            SerializeUnits(image, parent);
            SerializePalette(image, parent);

            SerializeRotation(image, parent);

            SerializeMeasurements.Serialize(image, parent);
            SerializeIsotherms.Serialize(image, parent);
            SerializeAlarms.Serialize(image, parent);
            SerializeFusion.Serialize(image, parent);
            SerializeScale.Serialize(image, parent);

            return parent;
        }

        public static void DeSerialize(ThermalImage image, XElement parent)
        {
            // Units are applied before the image data and every later section, so those steps run
            // with the stored temperature and distance units already set on the image.
            DeSerializeUnits(image, parent);

            SerializeImage.Deserialize(image, parent);

            DeSerializeCamera(image, parent);

            DeSerializePalette(image, parent);
            DeSerializeRotation(image, parent);

            SerializeMeasurements.Deserialize(image, parent);
            SerializeIsotherms.Deserialize(image, parent);
            SerializeAlarms.Deserialize(image, parent);

            // When the image has no Fusion object, any fusion section in the XML is left unread.
            if (null != image.Fusion)
            {
                SerializeFusion.Deserialize(image, parent);
            }

            SerializeScale.Deserialize(image, parent);
        }

        #region Units
        /// <summary>
        /// Each unit attribute is optional. If an attribute is missing, or holds text that
        /// Enum.TryParse rejects such as "Kelvinx", the image keeps its current unit.
        /// </summary>
        private static void DeSerializeUnits(ThermalImage image, XElement parent)
        {
            XElement unitElement = XmlHelper.GetElement(parent, XmlNames.ImageProcessor.UnitsXName);

            // temperature
            if (unitElement.Attribute(XmlNames.ImageProcessor.TemperatureUnitAttributeXName) != null)
            {
                TemperatureUnit tempUnit = TemperatureUnit.Celsius;

                if (Enum.TryParse(unitElement.Attribute(XmlNames.ImageProcessor.TemperatureUnitAttributeXName).Value, out tempUnit))  // Parse isn't supported in CE
                {
                    image.TemperatureUnit = tempUnit;
                }
            }

            // distance
            if (unitElement.Attribute(XmlNames.ImageProcessor.DistanceUnitAttributeXName) != null)
            {
                DistanceUnit distanceUnit = DistanceUnit.Meter;

                if (Enum.TryParse(unitElement.Attribute(XmlNames.ImageProcessor.DistanceUnitAttributeXName).Value, out distanceUnit))  // Parse isn't supported in CE
                {
                    image.DistanceUnit = distanceUnit;
                }
            }
        }

        private static void SerializeUnits(ThermalImage image, XElement parent)
        {
            XElement unitElement = XmlHelper.GetElement(parent, XmlNames.ImageProcessor.UnitsXName);
            // Units are written as the enum's ToString name, such as Celsius, which is the text
            // DeSerializeUnits parses back.
            unitElement.SetAttributeValue(XmlNames.ImageProcessor.TemperatureUnitAttributeXName, image.TemperatureUnit.ToString());
            unitElement.SetAttributeValue(XmlNames.ImageProcessor.DistanceUnitAttributeXName, image.DistanceUnit.ToString());
        }
        #endregion

        #region Rotate/Flip
        private static void DeSerializeRotation(ThermalImage image, XElement parent)
        {
            XElement rotationElement = XmlHelper.GetElement(parent, XmlNames.ImageProcessor.RotationXName);

            // Only a present Angle attribute triggers a rotation. The (int) conversion throws a
            // FormatException on text that is not an integer.
            if (rotationElement.Attribute(XmlNames.ImageProcessor.AngleAttributeXName) != null)
            {
                image.RotateImageWithUpdate((int)rotationElement.Attribute(XmlNames.ImageProcessor.AngleAttributeXName));
            }
        }
        #endregion

        #region CameraInformation
        private static void DeSerializeCamera(ThermalImage image, XElement parent)
        {
            XElement cameraInformation = XmlHelper.GetElement(parent, XmlNames.ImageProcessor.CameraInformationXName);

            if (cameraInformation.Attribute(XmlNames.ImageProcessor.CameraFieldOfViewXName) != null)
            {
                image.CameraInformation.Fov = (double)cameraInformation.Attribute(XmlNames.ImageProcessor.CameraFieldOfViewXName);
            }

            // After reading, the current Fov is written back onto the element, so the element
            // passed in always ends up with a field-of-view attribute.
            cameraInformation.SetAttributeValue(XmlNames.ImageProcessor.CameraFieldOfViewXName, image.CameraInformation.Fov);
        }

        private static void DeSerializePalette(ThermalImage image, XElement parent)
        {
            XElement palette = XmlHelper.GetElement(parent, XmlNames.ImageProcessor.PaletteXName);

            // The stored name is compared exactly, and case-sensitively, against the shared
            // PaletteManager.Palettes list, and the first match wins. With no match, the image
            // falls back to its own PaletteManager.FromImage palette.
            foreach (Palette existingPalette in PaletteManager.Palettes)
            {
                if (palette.Attribute(XmlNames.ImageProcessor.PaletteIdentifierAttributeXName).Value == existingPalette.Name)
                {
                    image.Palette = existingPalette;
                    return;
                }
            }

            image.Palette = image.PaletteManager.FromImage;
        }

        private static void SerializeRotation(ThermalImage image, XElement parent)
        {
            XElement rotation = XmlHelper.GetElement(parent, XmlNames.ImageProcessor.RotationXName);

            int angle = image.GetRotationAngle();

            // A zero angle writes no Angle attribute, which DeSerializeRotation treats as no
            // rotation. For example, 90 is stored as Angle="90" and replayed through
            // RotateImageWithUpdate(90).
            if (angle != 0)
            {
                rotation.SetAttributeValue(XmlNames.ImageProcessor.AngleAttributeXName, angle);
            }
        }

        private static void SerializePalette(ThermalImage image, XElement parent)
        {
            XElement color = XmlHelper.GetElement(parent, XmlNames.ImageProcessor.PaletteXName);
            // The palette is stored by Name only, which is the key that DeSerializePalette looks
            // up.
            color.SetAttributeValue(XmlNames.ImageProcessor.PaletteIdentifierAttributeXName, image.Palette.Name);
        }

        private static void SerializeCamera(ThermalImage image, XElement parent)
        {
            XElement cameraInformation = XmlHelper.GetElement(parent, XmlNames.ImageProcessor.CameraInformationXName);
            cameraInformation.SetAttributeValue(XmlNames.ImageProcessor.CameraFieldOfViewXName, image.CameraInformation.Fov);
        }
        #endregion
        #endregion
    }
}
