/*
 * Converts the image's fusion settings to a fusion element holding one mode element, and restores
 * them from it. The mode element's unique-id attribute, one of the six string constants below,
 * selects which fusion mode object is updated and made current. Each mode stores only its own
 * parameters as further attributes. A colour mode attribute can sit on both the fusion element and
 * the mode element: Serialize always writes the fusion-level one from VisualOnly, and Deserialize
 * starts from it but lets a mode-level value override it. Modes the XML does not describe keep
 * their current settings.
 */
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using Valvobex.Atlas.Image.Fusion;

namespace Valvobex.Atlas.Image.Serialize
{
    internal static class SerializeFusion
    {
        /// <summary>
        /// These identifiers are written to the mode element's unique-id attribute and compared
        /// against it with Equals, which is case-sensitive, so both directions must use exactly
        /// these strings.
        /// </summary>
        private const string ThermalOnlyId = "ThermalOnly";
        private const string DcOnlyId = "DcOnly";
        private const string BlendingId = "Blending";
        private const string MsxId = "MSX";
        private const string ThermalFusionId = "ThermalFusion";
        private const string PipId = "Pip";

        /// <summary>
        /// Leaves the fusion untouched when there is no mode element or its unique id matches none
        /// of the constants; otherwise it updates only the selected mode object and then assigns it
        /// to Mode. The unique-id attribute must exist, because its Value is read directly. Each
        /// mode's numeric attributes are required, because the explicit conversions throw when an
        /// attribute is missing.
        /// </summary>
        internal static void Deserialize(ThermalImage image, XElement parent)
        {
            var fusionXml = XmlHelper.GetElement(parent, XmlNames.ImageProcessor.FusionXName);
            var bwAttr = fusionXml.Attribute(XmlNames.ImageProcessor.VisualImageBlackAndWhiteAttributeXName);

            var colorMode = VisualColorMode.Color;
            if (bwAttr != null)
            {
                // The attribute holds the enum's integer value, matching the int cast used by
                // Serialize; text that is not an integer makes the conversion throw.
                colorMode = (VisualColorMode)(int)bwAttr;
            }

            // The fusion-level colour attribute is used unless the mode element carries its own
            // colour attribute, which then takes precedence.
            var modeXml = fusionXml.DescendantsAndSelf(XmlNames.ImageProcessor.FusionModeXName).FirstOrDefault();
            if (null == modeXml)
            {
                return;
            }

            var modeBwAttr = modeXml.Attribute(XmlNames.ImageProcessor.VisualImageBlackAndWhiteAttributeXName);
            if (modeBwAttr != null)
            {
                colorMode = (VisualColorMode)(int)modeBwAttr;
            }

            var fusion = image.Fusion;

            if (modeXml.Attribute(XmlNames.ImageProcessor.FusionModeUniqueIdAttributeXName).Value.Equals(ThermalOnlyId))
            {
                // ThermalOnly stores no parameters, so only the mode switch is applied.
                fusion.Mode = fusion.ThermalOnly;
            }
            else if (modeXml.Attribute(XmlNames.ImageProcessor.FusionModeUniqueIdAttributeXName).Value.Equals(DcOnlyId))
            {
                fusion.VisualOnly.Color = colorMode;
                fusion.Mode = fusion.VisualOnly;
            }
            else if (modeXml.Attribute(XmlNames.ImageProcessor.FusionModeUniqueIdAttributeXName).Value.Equals(BlendingId))
            {
                var level = (double)modeXml.Attribute(XmlNames.ImageProcessor.BlendingAttributeXName);

                fusion.Blending.Color = colorMode;
                fusion.Blending.Level = level;
                fusion.Mode = fusion.Blending;

            }
            else if (modeXml.Attribute(XmlNames.ImageProcessor.FusionModeUniqueIdAttributeXName).Value.Equals(MsxId))
            {
                // Msx stores only its alpha and receives no colour here, matching Serialize, which
                // writes no mode-level colour for Msx.
                var hcfAlpha = (double)modeXml.Attribute(XmlNames.ImageProcessor.HCFAlphaAttributeXName);

                fusion.Msx.Alpha = hcfAlpha;
                fusion.Mode = fusion.Msx;

            }
            else if (modeXml.Attribute(XmlNames.ImageProcessor.FusionModeUniqueIdAttributeXName).Value.Equals(ThermalFusionId))
            {
                // The attribute holds the enum member's name, because SetAttributeValue writes the
                // enum in its string form; if TryParse does not recognise the name, the fusion is
                // left unchanged.
                var fusionMode = modeXml.Attribute(XmlNames.ImageProcessor.FusionLevelSpanModeAttributeXName).Value.ToString();
                Cronos.IR.Formats.FusionLevelSpanMode levelSpanMode;
                if (System.Enum.TryParse(fusionMode, out levelSpanMode))
                {
                    // Min and max are read before the switch, so they must be present even for the
                    // Thermal and Visual span modes, which do not use them.
                    var max = (double)modeXml.Attribute(XmlNames.ImageProcessor.FusionLevelMaxAttributeXName);
                    var min = (double)modeXml.Attribute(XmlNames.ImageProcessor.FusionLevelMinAttributeXName);

                    switch (levelSpanMode)
                    {
                        case Cronos.IR.Formats.FusionLevelSpanMode.Above:

                            fusion.ThermalFusionAbove.Max = max;
                            fusion.ThermalFusionAbove.Min = min;
                            // Serialize writes no mode-level colour for ThermalFusion, so after a
                            // round trip this colour is the fusion-level value, VisualOnly's. For
                            // example, if VisualOnly's colour mode differs from
                            // ThermalFusionAbove's, ThermalFusionAbove comes back with
                            // VisualOnly's.
                            fusion.ThermalFusionAbove.Color = colorMode;
                            fusion.Mode = fusion.ThermalFusionAbove;

                            break;
                        case Cronos.IR.Formats.FusionLevelSpanMode.Below:

                            fusion.ThermalFusionBelow.Max = max;
                            fusion.ThermalFusionBelow.Min = min;
                            fusion.ThermalFusionBelow.Color = colorMode;
                            fusion.Mode = fusion.ThermalFusionBelow;

                            break;
                        case Cronos.IR.Formats.FusionLevelSpanMode.Interval:

                            fusion.ThermalFusionInterval.Max = max;
                            fusion.ThermalFusionInterval.Min = min;
                            fusion.ThermalFusionInterval.Color = colorMode;
                            fusion.Mode = fusion.ThermalFusionInterval;

                            break;
                        // These span modes select the plain ThermalOnly or VisualOnly mode instead
                        // of a ThermalFusion variant, and min and max are not applied.
                        case Cronos.IR.Formats.FusionLevelSpanMode.Thermal:
                            fusion.Mode = fusion.ThermalOnly;
                            break;
                        case Cronos.IR.Formats.FusionLevelSpanMode.Visual:
                            fusion.Mode = fusion.VisualOnly;
                            break;
                    }
                }
            }
            else if (modeXml.Attribute(XmlNames.ImageProcessor.FusionModeUniqueIdAttributeXName).Value.Equals(PipId))
            {
                var x = ((int)modeXml.Attribute(XmlNames.ImageProcessor.FusionROIXAttributeXName));
                var y = ((int)modeXml.Attribute(XmlNames.ImageProcessor.FusionROIYAttributeXName));
                var w = ((int)modeXml.Attribute(XmlNames.ImageProcessor.FusionROIWidthAttributeXName));
                var h = ((int)modeXml.Attribute(XmlNames.ImageProcessor.FusionROIHeightAttributeXName));
                // Flags are stored as integers, and Convert.ToBoolean maps any non-zero value to
                // true, so the 1 and 0 written by Serialize come back as true and false.
                var doSetRectangle = System.Convert.ToBoolean(((int)modeXml.Attribute(XmlNames.ImageProcessor.FusionSetPipRectangleAttributeXName)));
                var doBlending = System.Convert.ToBoolean(((int)modeXml.Attribute(XmlNames.ImageProcessor.FusionSetPipBlendingAttributeXName)));

                var blending = (double)modeXml.Attribute(XmlNames.ImageProcessor.BlendingAttributeXName);

                fusion.PictureInPicture.Color = colorMode;        
                // The area is rebuilt from x, y, width and height, the same four values Serialize
                // takes from Area.
                fusion.PictureInPicture.Area = new Rectangle(x, y, w, h);
                fusion.PictureInPicture.UseBlending = doBlending;
                fusion.PictureInPicture.Blending = blending;
                fusion.PictureInPicture.SetRectangle = doSetRectangle;
                fusion.Mode = fusion.PictureInPicture;
            }
        }

        /// <summary>
        /// Writes nothing when the image has no fusion object. The mode element is built detached
        /// and appended only after its attributes are set. An unrecognised mode type therefore
        /// throws before any mode element is added, though the fusion-level colour attribute has
        /// already been written by then.
        /// </summary>
        internal static void Serialize(ThermalImage image, XElement parent)
        {
            var fusion = image.Fusion;
            if (null == fusion)
            {
                return;
            }

            var fusionXml = XmlHelper.GetElement(parent, XmlNames.ImageProcessor.FusionXName);

            // The fusion-level colour always comes from VisualOnly, whichever mode is active; the
            // reader prefers a mode's own colour attribute when one is present.
            fusionXml.SetAttributeValue(XmlNames.ImageProcessor.VisualImageBlackAndWhiteAttributeXName, (int)fusion.VisualOnly.Color);

            var modeXml = new XElement(XmlNames.ImageProcessor.FusionModeXName);
            // Each branch writes the unique id that Deserialize matches, plus only the attributes
            // that the matching read branch needs.
            if (fusion.Mode is Fusion.ThermalOnly)
            {
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.FusionModeUniqueIdAttributeXName, ThermalOnlyId);
            }
            else if (fusion.Mode is VisualOnly)
            {
                var mode = fusion.Mode as VisualOnly;
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.FusionModeUniqueIdAttributeXName, DcOnlyId);
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.VisualImageBlackAndWhiteAttributeXName, (int)mode.Color);
            }
            else if (fusion.Mode is Blending)
            {
                var mode = fusion.Mode as Blending;
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.FusionModeUniqueIdAttributeXName, BlendingId);
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.VisualImageBlackAndWhiteAttributeXName, (int)mode.Color);
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.BlendingAttributeXName, mode.Level);
            }
            else if (fusion.Mode is Msx)
            {
                var mode = fusion.Mode as Msx;
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.FusionModeUniqueIdAttributeXName, MsxId);
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.HCFAlphaAttributeXName, mode.Alpha);

            }
            else if (fusion.Mode is ThermalFusion)
            {
                var mode = fusion.Mode as ThermalFusion;
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.FusionModeUniqueIdAttributeXName, ThermalFusionId);
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.FusionLevelSpanModeAttributeXName, mode.LevelSpanMode);
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.FusionLevelMinAttributeXName, mode.Min);
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.FusionLevelMaxAttributeXName, mode.Max);
            }
            else if (fusion.Mode is PictureInPicture)
            {
                var mode = fusion.Mode as PictureInPicture;
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.FusionModeUniqueIdAttributeXName, PipId);
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.VisualImageBlackAndWhiteAttributeXName, (int)mode.Color);
                // Booleans are written as 1 or 0 because the reader converts these attributes
                // through int.
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.FusionSetPipRectangleAttributeXName, mode.SetRectangle ? 1 : 0);


                modeXml.SetAttributeValue(XmlNames.ImageProcessor.FusionROIXAttributeXName, mode.Area.X);
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.FusionROIYAttributeXName, mode.Area.Y);
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.FusionROIWidthAttributeXName, mode.Area.Width);
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.FusionROIHeightAttributeXName, mode.Area.Height);
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.FusionSetPipBlendingAttributeXName, mode.UseBlending ? 1 : 0);
                modeXml.SetAttributeValue(XmlNames.ImageProcessor.BlendingAttributeXName, mode.Blending);
            }
            else
            {
                throw new System.InvalidOperationException("Unknown Fusion mode.");
            }

            // Add appends, and the reader takes the first mode element it finds, so it sees this
            // one only when the fusion element held no mode element before.
            fusionXml.Add(modeXml);
        }
    }
}
