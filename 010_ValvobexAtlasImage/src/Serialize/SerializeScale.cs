/*
 * Reads and writes a thermal image's color scale settings as attributes of one Scale element: the
 * temperature range, the auto adjust, GF scale and span color flags, and auto gain control. The
 * auto gain control rectangle and thresholds are written and read only when auto gain control is
 * enabled, so both methods must keep that condition in step.
 */
using System.Drawing;
using System.Xml.Linq;

namespace Valvobex.Atlas.Image.Serialize
{
	internal class SerializeScale
	{
		/// <summary>
		/// Every attribute read with an explicit cast is required, because a missing one makes the
		/// cast throw. The auto gain control rectangle and threshold attributes are required only
		/// when the auto gain control flag is true.
		/// </summary>
		internal static void Deserialize(ThermalImage image, XElement parent)
		{
			XElement element = parent.GetElement(XmlNames.ImageProcessor.ScaleXName);
			double minimum = (double)element.Attribute(XmlNames.ImageProcessor.MinAttributeXName);
			double maximum = (double)element.Attribute(XmlNames.ImageProcessor.MaxAttributeXName);
			image.Scale.Range = new Range<double>(minimum, maximum);
			// Auto adjust is switched on or off to match the stored attribute.
			if ((bool)element.Attribute(XmlNames.ImageProcessor.IsAutoAdjustEnabledXName))
			{
				image.Scale.IsAutoAdjustEnabled = true;
			}
			else
			{
				image.Scale.IsAutoAdjustEnabled = false;
			}
			// The GF scale flag is stored under the IsGFScaleEnabled attribute and applied to the
			// SetGFScale property.
			if ((bool)element.Attribute(XmlNames.ImageProcessor.IsGFScaleEnabledXName))
			{
				image.Scale.SetGFScale = true;
			}
			else
			{
				image.Scale.SetGFScale = false;
			}
			image.Scale.UseUnderflowAndOverflowColors = (bool)element.Attribute(XmlNames.ImageProcessor.UseUnderflowAndOverflowColorsXName);
			image.Scale.UseBelowAndAboveSpanColors = (bool)element.Attribute(XmlNames.ImageProcessor.UseBelowAndAboveSpanColorsXName);
			if ((bool)element.Attribute(XmlNames.ImageProcessor.IsAGCEnabledXName))
			{
				image.Scale.AutoGainControl.IsEnabled = true;
				// The rectangle is rebuilt from location X and Y plus width and height, the four
				// values Serialize takes from the stored rectangle.
				Rectangle rectangle = new Rectangle((int)element.Attribute(XmlNames.ImageProcessor.LocationXAttributeName), (int)element.Attribute(XmlNames.ImageProcessor.LocationYAttributeName), (int)element.Attribute(XmlNames.ImageProcessor.WidthAttributeXName), (int)element.Attribute(XmlNames.ImageProcessor.HeightAttributeXName));
				image.Scale.AutoGainControl.Rectangle = rectangle;
				image.Scale.AutoGainControl.UpperThreshold = (float)element.Attribute(XmlNames.ImageProcessor.UpperThresholdXName);
				image.Scale.AutoGainControl.LowerThreshold = (float)element.Attribute(XmlNames.ImageProcessor.LowerThresholdXName);
			}
			else
			{
				// When auto gain control is disabled, only the flag changes, and the rectangle and
				// thresholds already on the image are left as they were.
				image.Scale.AutoGainControl.IsEnabled = false;
			}
		}

		/// <summary>
		/// Sets attributes on the Scale element found through GetElement. SetAttributeValue
		/// replaces any attribute of the same name.
		/// </summary>
		internal static void Serialize(ThermalImage image, XElement parent)
		{
			XElement element = parent.GetElement(XmlNames.ImageProcessor.ScaleXName);
			element.SetAttributeValue(XmlNames.ImageProcessor.IsAutoAdjustEnabledXName, image.Scale.IsAutoAdjustEnabled);
			element.SetAttributeValue(XmlNames.ImageProcessor.MinAttributeXName, image.Scale.Range.Minimum);
			element.SetAttributeValue(XmlNames.ImageProcessor.MaxAttributeXName, image.Scale.Range.Maximum);
			element.SetAttributeValue(XmlNames.ImageProcessor.IsGFScaleEnabledXName, image.Scale.SetGFScale);
			element.SetAttributeValue(XmlNames.ImageProcessor.UseUnderflowAndOverflowColorsXName, image.Scale.UseUnderflowAndOverflowColors);
			element.SetAttributeValue(XmlNames.ImageProcessor.UseBelowAndAboveSpanColorsXName, image.Scale.UseBelowAndAboveSpanColors);
			element.SetAttributeValue(XmlNames.ImageProcessor.IsAGCEnabledXName, image.Scale.AutoGainControl.IsEnabled);
			// The geometry and thresholds are written only when auto gain control is enabled,
			// matching the condition Deserialize checks before reading them. When it is off,
			// attributes left by an earlier save are not removed.
			if (image.Scale.AutoGainControl.IsEnabled)
			{
				element.SetAttributeValue(XmlNames.ImageProcessor.LocationXAttributeName, image.Scale.AutoGainControl.Rectangle.Location.X);
				element.SetAttributeValue(XmlNames.ImageProcessor.LocationYAttributeName, image.Scale.AutoGainControl.Rectangle.Location.Y);
				element.SetAttributeValue(XmlNames.ImageProcessor.WidthAttributeXName, image.Scale.AutoGainControl.Rectangle.Width);
				element.SetAttributeValue(XmlNames.ImageProcessor.HeightAttributeXName, image.Scale.AutoGainControl.Rectangle.Height);
				element.SetAttributeValue(XmlNames.ImageProcessor.LowerThresholdXName, image.Scale.AutoGainControl.LowerThreshold);
				element.SetAttributeValue(XmlNames.ImageProcessor.UpperThresholdXName, image.Scale.AutoGainControl.UpperThreshold);
			}
		}
	}
}
