/*
 * Stores isotherms as isotherm elements and rebuilds them, both for the image's own isotherm list
 * and, through the shared DeserializeIso and SerializeIso, for the isotherm nested in each alarm.
 * SerializeIso writes a type attribute, the appearance, the contrast colour, the RGB colour and
 * the min/max pair for every isotherm. DeserializeIso reads back only the values the stored
 * appearance needs and ignores the type, so the caller must already have created an isotherm of
 * the right kind. Deserialize does that by choosing AddAbove, AddBelow or AddInterval from the
 * type attribute.
 */
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using Valvobex.Atlas.Image.Isotherms;

namespace Valvobex.Atlas.Image.Serialize
{
    internal static class SerializeIsotherms
    {
        /// <summary>
        /// Clears the image's isotherms first, so only those found in the XML remain. An element
        /// with an unrecognised type is skipped by the continue, and one with no type attribute
        /// leaves iso null and is skipped as well.
        /// </summary>
        internal static void Deserialize(ThermalImage image, XElement parent)
        {
            image.Isotherms.Clear();

            foreach (XElement isosXml1 in XmlHelper.GetElement(parent, XmlNames.ImageProcessor.IsothermsXName).DescendantsAndSelf(XmlNames.ImageProcessor.IsothermXName))
            {

                // DescendantsAndSelf yields the element itself first, so this is the loop's own
                // isotherm element.
                XElement isoXml = isosXml1.DescendantsAndSelf(XmlNames.ImageProcessor.IsothermXName).FirstOrDefault();

                if (isoXml != null)
                {
                    Isotherm iso = null;

                    var typeAttr = isoXml.Attribute(XmlNames.ImageProcessor.TypeAttributeXName);

                    if (typeAttr != null)
                    {

                        if (typeAttr.Value == XmlNames.ImageProcessor.IsothermAboveAttributXName)
                        {
                            iso = image.Isotherms.AddAbove();
                        }
                        else if (typeAttr.Value == XmlNames.ImageProcessor.IsothermBelowAttributXName)
                        {
                            iso = image.Isotherms.AddBelow();
                        }
                        else if (typeAttr.Value == XmlNames.ImageProcessor.IsothermIntervalAttributXName)
                        {
                            iso = image.Isotherms.AddInterval();
                        }
                        else
                        {
                            continue;
                        }
                    }

                    if (iso != null)
                    {
                        DeserializeIso(isoXml, iso);
                    }
                }
            }
        }

        /// <summary>
        /// Fills an existing isotherm in place. When the appearance attribute is missing, the
        /// isotherm's current appearance decides which colour values are read. Solid reads the
        /// three required RGB attributes, Contrast and FollowY read an optional contrast colour,
        /// and any other appearance reads neither; min and max are always required.
        /// </summary>
        internal static void DeserializeIso(XElement isoXml, Isotherm iso)
        {
            // Deserialize settings connected to the appearance of the Isotherms (the ColorContrast setting)
            var appearanceAttrib = isoXml.Attribute(XmlNames.ImageProcessor.AppearanceAttributeXName);
            if (appearanceAttrib != null)
            {
                // Enum.Parse needs the member name, which is the form SetAttributeValue writes for
                // the enum in SerializeIso; an unknown name throws.
                iso.Appearance = (Appearance)System.Enum.Parse(typeof(Appearance), appearanceAttrib.Value);
            }

            if (iso.Appearance == Appearance.Solid)
            {
                int red = (int)isoXml.Attribute(XmlNames.ImageProcessor.ColorRXName);
                int green = (int)isoXml.Attribute(XmlNames.ImageProcessor.ColorGXName);
                int blue = (int)isoXml.Attribute(XmlNames.ImageProcessor.ColorBXName);
                // FromArgb with three components gives an opaque colour, so no alpha is stored; a
                // component outside 0 to 255 throws.
                iso.Color = Color.FromArgb(red, green, blue);
            }
            else if (iso.Appearance == Appearance.Contrast || iso.Appearance == Appearance.FollowY)
            {
                appearanceAttrib = isoXml.Attribute(XmlNames.ImageProcessor.ContrastColorAttributeXName);
                if (appearanceAttrib != null)
                {
                    iso.ContrastColor = (ContrastColor)System.Enum.Parse(typeof(ContrastColor), appearanceAttrib.Value);
                }
            }

            // Set min/max for isotherm above and below, or the interval for isotherm interval
            var min = (double)isoXml.Attribute(XmlNames.ImageProcessor.MinAttributeXName);
            var max = (double)isoXml.Attribute(XmlNames.ImageProcessor.MaxAttributeXName);
            iso.SetIntervalMinMaxValues(min, max);
        }


        /// <summary>
        /// Appends one element per isotherm, in list order, under the isotherms element.
        /// </summary>
        internal static void Serialize(ThermalImage image, XElement parent)
        {
            XElement isos = XmlHelper.GetElement(parent, XmlNames.ImageProcessor.IsothermsXName);

            // Loop through all isotherms, and create xml data for each one
            foreach (Isotherm isotherm in image.Isotherms)
            {
                SerializeIso(isos, isotherm);
            }
        }

        /// <summary>
        /// Adds a new isotherm element to the given parent: the isotherms element here, or an alarm
        /// element when called from SerializeAlarms. An isotherm of none of the three known kinds
        /// gets no type attribute. The top-level Deserialize then skips it, while DeserializeIso,
        /// which ignores the type, can still read it inside an alarm.
        /// </summary>
        internal static void SerializeIso(XElement isos, Isotherm isotherm)
        {
            // Create and add a new isotherm element
            var isoXml = XmlHelper.AddElement(isos, XmlNames.ImageProcessor.IsothermXName);

            if (isotherm is IsothermAbove)
            {
                isoXml.SetAttributeValue(XmlNames.ImageProcessor.TypeAttributeXName, XmlNames.ImageProcessor.IsothermAboveAttributXName);
            }
            else if (isotherm is IsothermBelow)
            {
                isoXml.SetAttributeValue(XmlNames.ImageProcessor.TypeAttributeXName, XmlNames.ImageProcessor.IsothermBelowAttributXName);
            }
            else if (isotherm is IsothermInterval)
            {
                isoXml.SetAttributeValue(XmlNames.ImageProcessor.TypeAttributeXName, XmlNames.ImageProcessor.IsothermIntervalAttributXName);
            }

            // Serialize appearance setting
            isoXml.SetAttributeValue(XmlNames.ImageProcessor.AppearanceAttributeXName, isotherm.Appearance);

            // Serialize settings connected to the appearance of the Isotherms (the ColorContrast setting)
            isoXml.SetAttributeValue(XmlNames.ImageProcessor.ContrastColorAttributeXName, isotherm.ContrastColor);

            // Serialize isotherm color

            isoXml.SetAttributeValue(XmlNames.ImageProcessor.ColorRXName, isotherm.Color.R);
            isoXml.SetAttributeValue(XmlNames.ImageProcessor.ColorGXName, isotherm.Color.G);
            isoXml.SetAttributeValue(XmlNames.ImageProcessor.ColorBXName, isotherm.Color.B);

            // Serialize min/max for isotherm above and below, or the interval for isotherm interval
            double min = 0, max = 0;
            // Min and max are filled through ref parameters, and the pair is written for every
            // kind of isotherm, matching DeserializeIso, which requires both.
            isotherm.GetIntervalMinMaxValues(ref min, ref max);
            isoXml.SetAttributeValue(XmlNames.ImageProcessor.MinAttributeXName, min);
            isoXml.SetAttributeValue(XmlNames.ImageProcessor.MaxAttributeXName, max);
        }
    }
}
