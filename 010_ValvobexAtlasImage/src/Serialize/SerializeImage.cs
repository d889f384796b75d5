/*
 * Copies image-level settings between a ThermalImage and attributes of a parent element:
 * description, sketch flag, colour distribution and the thermometric parameters. When the image is
 * a ThermalImageFile, it also copies the file name, extension and text annotations in a nested
 * file-info element. Both directions run their steps in a fixed order inside a try block that
 * swallows every exception, so a failure at any step silently skips all later steps and keeps the
 * ones already done. Values are written with XElement.SetAttributeValue and read back with
 * XAttribute's explicit conversions or Enum.Parse, which accept the same string forms.
 */
using System;
using System.Xml.Linq;

namespace Valvobex.Atlas.Image.Serialize
{
    internal static class SerializeImage
    {
        /// <summary>
        /// Reads file info first, then colour distribution, description and sketch flag, then the
        /// nine thermal parameters. The three image attributes are optional and keep their current
        /// values when absent, but each thermal parameter is required. For example, if Distance is
        /// missing its conversion throws; Emissivity has already been set, and the seven parameters
        /// after Distance keep their previous values.
        /// </summary>
        internal static void Deserialize(ThermalImage image, XElement parent)
        {
            try
            {
                if (image is ThermalImageFile)
                {
                    DeSerializeFileInfo(image as ThermalImageFile, parent);
                }

                var colorDistributionAttr = parent.Attribute(XmlNames.ImageProcessor.ColorDistributionXName);
                if (null != colorDistributionAttr)
                {
                    // Enum.Parse accepts the member name that Serialize writes and throws on an
                    // unknown name, which ends the method at this point through the catch.
                    image.ColorDistribution = (ColorDistribution)Enum.Parse(typeof(ColorDistribution), colorDistributionAttr.Value);
                }

                var descriptionAttr = parent.Attribute(XmlNames.ImageProcessor.DescriptionXName);
                if (null != descriptionAttr)
                {
                    image.Description = (string)descriptionAttr;
                }

                var edgeEnabledAttr = parent.Attribute(XmlNames.ImageProcessor.SketchEnabledXName);
                if (null != edgeEnabledAttr)
                {
                    // The explicit bool conversion accepts the true or false text that
                    // SetAttributeValue writes for a bool.
                    image.SetSketch((bool)edgeEnabledAttr);
                }

                // Deserialize termometric measurement settings
                image.ThermalParameters.Emissivity = (double)parent.Attribute(XmlNames.ImageProcessor.EmissivityXName);
                image.ThermalParameters.Distance = (double)parent.Attribute(XmlNames.ImageProcessor.DistanceXName);
                image.ThermalParameters.ReflectedTemperature = (double)parent.Attribute(XmlNames.ImageProcessor.ReflectedTemperatureXName);
                image.ThermalParameters.Transmission = (double)parent.Attribute(XmlNames.ImageProcessor.TransmissionXName);
                image.ThermalParameters.ExternalOpticsTemperature = (double)parent.Attribute(XmlNames.ImageProcessor.ExternalOpticsTemperatureXName);
                image.ThermalParameters.ExternalOpticsTransmission = (double)parent.Attribute(XmlNames.ImageProcessor.ExternalOpticsTransmissionXName);
                image.ThermalParameters.ReferenceTemperature = (double)parent.Attribute(XmlNames.ImageProcessor.ReferenceTemperatureXName);
                image.ThermalParameters.RelativeHumidity = (double)parent.Attribute(XmlNames.ImageProcessor.RelativeHumidityXName);
                image.ThermalParameters.AtmosphericTemperature = (double)parent.Attribute(XmlNames.ImageProcessor.AtmosphericTemperatureXName);

            }
            catch (Exception) { /* continue */ }

        }

        /// <summary>
        /// Writes file info, description, sketch flag, colour distribution, then the thermal
        /// parameters; any exception is swallowed, so the attributes after the failing step are
        /// simply not written.
        /// </summary>
        internal static void Serialize(ThermalImage image, XElement parent)
        {
            try
            {
                if (image is ThermalImageFile)
                {
                    SerializeFileInfo(image as ThermalImageFile, parent);
                }

                // A null description makes SetAttributeValue remove the attribute instead of
                // writing it, and Deserialize then keeps the image's existing description.
                parent.SetAttributeValue(XmlNames.ImageProcessor.DescriptionXName, image.Description);

                // The sketch flag is written only when the image has a sketch, so for images
                // without one Deserialize never calls SetSketch.
                if (image.HasSketch())
                {
                    parent.SetAttributeValue(XmlNames.ImageProcessor.SketchEnabledXName, image.IsSketchEnabled());
                }

                parent.SetAttributeValue(XmlNames.ImageProcessor.ColorDistributionXName, image.ColorDistribution);

                // Serialize thermal parameters
                parent.SetAttributeValue(XmlNames.ImageProcessor.EmissivityXName, image.ThermalParameters.Emissivity);
                parent.SetAttributeValue(XmlNames.ImageProcessor.ReflectedTemperatureXName, image.ThermalParameters.ReflectedTemperature);
                parent.SetAttributeValue(XmlNames.ImageProcessor.DistanceXName, image.ThermalParameters.Distance);
                parent.SetAttributeValue(XmlNames.ImageProcessor.TransmissionXName, image.ThermalParameters.Transmission);
                parent.SetAttributeValue(XmlNames.ImageProcessor.ExternalOpticsTemperatureXName, image.ThermalParameters.ExternalOpticsTemperature);
                parent.SetAttributeValue(XmlNames.ImageProcessor.ExternalOpticsTransmissionXName, image.ThermalParameters.ExternalOpticsTransmission);
                parent.SetAttributeValue(XmlNames.ImageProcessor.ReferenceTemperatureXName, image.ThermalParameters.ReferenceTemperature);
                parent.SetAttributeValue(XmlNames.ImageProcessor.RelativeHumidityXName, image.ThermalParameters.RelativeHumidity);
                parent.SetAttributeValue(XmlNames.ImageProcessor.AtmosphericTemperatureXName, image.ThermalParameters.AtmosphericTemperature);

            }
            catch (Exception) { /* continue */ }
        }

        /// <summary>
        /// Clears the existing text annotations before adding those found in the XML, so the result
        /// mirrors the stored list. File name and extension are read after the annotations and must
        /// both be present, since Value is read directly. A missing one throws, and the catch in
        /// Deserialize then skips every image attribute and thermal parameter that follows the file
        /// info.
        /// </summary>
        private static void DeSerializeFileInfo(ThermalImageFile thermalImageFile, XElement parent)
        {
            thermalImageFile.TextAnnotations.Clear();

            var imageAttributesXml = XmlHelper.GetElement(parent, XmlNames.ImageProcessor.FileInfoXName);

            var textAnnotationsXML = XmlHelper.GetElement(imageAttributesXml, XmlNames.ImageProcessor.TextAnnotationsXName);
            foreach (
                var textAnnotationXML in
                    textAnnotationsXML.DescendantsAndSelf(XmlNames.ImageProcessor.TextAnnotationXName))
            {
                string key = textAnnotationXML.Attribute(XmlNames.ImageProcessor.KeyXName).Value;
                string value = textAnnotationXML.Attribute(XmlNames.ImageProcessor.ValueAttributeXName).Value;
                thermalImageFile.TextAnnotations.Add(key, value);
            }

            thermalImageFile.FileName = imageAttributesXml.Attribute(XmlNames.ImageProcessor.FileNameXName).Value;
            thermalImageFile.FileExtension = imageAttributesXml.Attribute(XmlNames.ImageProcessor.FileExtXName).Value;

        }

        /// <summary>
        /// No annotation elements are added when the collection is null. A null file name or
        /// extension leaves its attribute unwritten, so the reader's direct Value access throws for
        /// it.
        /// </summary>
        private static void SerializeFileInfo(ThermalImageFile image, XElement parent)
        {
            var imageAttributesXml = XmlHelper.GetElement(parent, XmlNames.ImageProcessor.FileInfoXName);

            var textAnnotations = XmlHelper.GetElement(imageAttributesXml, XmlNames.ImageProcessor.TextAnnotationsXName);
            if (image.TextAnnotations != null)
            {
                foreach (var textAnnotation in image.TextAnnotations)
                {
                    var textAnnotationXml = XmlHelper.AddElement(textAnnotations, XmlNames.ImageProcessor.TextAnnotationXName);
                    textAnnotationXml.SetAttributeValue(XmlNames.ImageProcessor.KeyXName, textAnnotation.Key);
                    textAnnotationXml.SetAttributeValue(XmlNames.ImageProcessor.ValueAttributeXName, textAnnotation.Value);
                }
            }

            imageAttributesXml.SetAttributeValue(XmlNames.ImageProcessor.FileNameXName, image.FileName);
            imageAttributesXml.SetAttributeValue(XmlNames.ImageProcessor.FileExtXName, image.FileExtension);

        }

    }
}
