/*
 * Converts a thermal image's measurement shapes to and from attributes of Measurement elements
 * under a parent element. Deserialize empties the image's measurement collection. It then rebuilds
 * the collection from each Measurement element, using the type attribute to choose spot, line,
 * rectangle, ellipse, delta or polygon, and rescaling coordinates from the stored reference size
 * to the image's current size. Serialize writes the current width and height as that reference
 * size. It then appends one Measurement element per shape, holding the common name and object
 * parameters followed by the type-specific attributes. Both methods must use the same attribute
 * names and type values for a round trip to restore the same shapes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using Valvobex.Atlas.Image.Measurements;

namespace Valvobex.Atlas.Image.Serialize
{
	internal static class SerializeMeasurements
	{
		/// <summary>
		/// Replaces the image's measurements with those described under the parent element.
		/// Attributes read with an explicit cast such as (int), (bool) or (double) are required,
		/// because a missing attribute makes the cast throw. The object length and area flags are
		/// checked for null first and are left unset when absent. An element whose type matches
		/// none of the known shape names creates no shape and is passed over, name and object
		/// parameters included.
		/// </summary>
		internal static void Deserialize(ThermalImage image, XElement parent)
		{
			// Clearing first means the result holds only the shapes found in the XML, with none
			// left from before.
			image.Measurements.Clear();
			int referenceWidth = image.Width;
			int referenceHeight = image.Height;
			// With no reference size element the factor stays 1.0, and stored coordinates are used
			// unchanged.
			double scaleFactor = 1.0;
			XElement element = parent.GetElement(XmlNames.ImageProcessor.ImageSizeReferenceXName);
			if (element != null)
			{
				referenceWidth = (int)element.Attribute(XmlNames.ImageProcessor.ImageSizeWidthXName);
				referenceHeight = (int)element.Attribute(XmlNames.ImageProcessor.ImageSizeHeightXName);
				// The factor compares the longer side of each size, so one factor scales both
				// axes. Example: a 640 x 480 image with a stored reference of 320 x 240 gives 640
				// / 320 = 2.0, so a stored spot at (100, 50) becomes (200, 100). If the two aspect
				// ratios differ, only the longer sides correspond exactly.
				scaleFactor = (double)Math.Max(image.Width, image.Height) / (double)Math.Max(referenceWidth, referenceHeight);
			}
			// Takes every Measurement element at or below the Measurements element. The select
			// maps each one to the first Measurement element in its own descendant-or-self
			// sequence, which is that element itself, because DescendantsAndSelf yields the
			// element before its descendants.
			IEnumerable<XElement> measurementElements = from e in parent.GetElement(XmlNames.ImageProcessor.MeasurementsXName).DescendantsAndSelf(XmlNames.ImageProcessor.MeasurementXName)
			select e.DescendantsAndSelf(XmlNames.ImageProcessor.MeasurementXName).FirstOrDefault();
			foreach (XElement item in measurementElements)
			{
				MeasurementShape measurementShape = null;
				// The type attribute holds the string form of an XName written by Serialize.
				// Converting it back to XName lets it be compared with the known shape names, and
				// the comparison works because XName instances are atomized. A missing type
				// attribute makes .Value throw.
				if ((XName)item.Attribute(XmlNames.ImageProcessor.TypeAttributeXName).Value == XmlNames.ImageProcessor.MeasurementSpotXName)
				{
					// Each coordinate is read as int, multiplied by the factor, then truncated
					// toward zero by the int cast. With a factor of 0.5, for example, a stored 101
					// becomes 50.
					int spotX = (int)((double)(int)item.Attribute(XmlNames.ImageProcessor.XAttributeXName) * scaleFactor);
					int spotY = (int)((double)(int)item.Attribute(XmlNames.ImageProcessor.YAttributeXName) * scaleFactor);
					measurementShape = image.Measurements.AddSpot(spotX, spotY);
				}
				else if ((XName)item.Attribute(XmlNames.ImageProcessor.TypeAttributeXName).Value == XmlNames.ImageProcessor.MeasurementLineXName)
				{
					int startX = (int)((double)(int)item.Attribute(XmlNames.ImageProcessor.XAttributeXName) * scaleFactor);
					int startY = (int)((double)(int)item.Attribute(XmlNames.ImageProcessor.YAttributeXName) * scaleFactor);
					int endX = (int)((double)(int)item.Attribute(XmlNames.ImageProcessor.X2AttributeXName) * scaleFactor);
					int endY = (int)((double)(int)item.Attribute(XmlNames.ImageProcessor.Y2AttributeXName) * scaleFactor);
					MeasurementLine measurementLine = image.Measurements.AddLine(startX, startY, endX, endY);
					// The line's statistics and marker flags are required attributes, and
					// Serialize always writes them for lines.
					measurementLine.IsAverageEnabled = (bool)item.Attribute(XmlNames.ImageProcessor.IsAvgEnabledXName);
					measurementLine.IsColdSpotEnabled = (bool)item.Attribute(XmlNames.ImageProcessor.IsColdSpotEnabledXName);
					measurementLine.IsColdSpotMarkerVisible = (bool)item.Attribute(XmlNames.ImageProcessor.IsColdSpotMarkerVisibleXName);
					measurementLine.IsHotSpotEnabled = (bool)item.Attribute(XmlNames.ImageProcessor.IsHotSpotEnabledXName);
					measurementLine.IsHotSpotMarkerVisible = (bool)item.Attribute(XmlNames.ImageProcessor.IsHotSpotMarkerVisibleXName);
					// The length flag is optional, so XML without it still loads, and the line
					// keeps the value it had after AddLine.
					if (item.Attribute(XmlNames.ImageProcessor.IsObjectLengthEnabledXName) != null)
					{
						measurementLine.IsLengthEnabled = (bool)item.Attribute(XmlNames.ImageProcessor.IsObjectLengthEnabledXName);
					}
					measurementShape = measurementLine;
				}
				else if ((XName)item.Attribute(XmlNames.ImageProcessor.TypeAttributeXName).Value == XmlNames.ImageProcessor.MeasurementRectangleXName)
				{
					int left = (int)((double)(int)item.Attribute(XmlNames.ImageProcessor.LocationXAttributeName) * scaleFactor);
					int top = (int)((double)(int)item.Attribute(XmlNames.ImageProcessor.LocationYAttributeName) * scaleFactor);
					// Width and height are scaled by the same factor as the corner, so the
					// rectangle keeps its place and proportions relative to the image, apart from
					// truncation.
					int width = (int)((double)(int)item.Attribute(XmlNames.ImageProcessor.WidthAttributeXName) * scaleFactor);
					int height = (int)((double)(int)item.Attribute(XmlNames.ImageProcessor.HeightAttributeXName) * scaleFactor);
					MeasurementRectangle measurementRectangle = image.Measurements.AddRectangle(left, top, width, height);
					measurementRectangle.IsAverageEnabled = (bool)item.Attribute(XmlNames.ImageProcessor.IsAvgEnabledXName);
					measurementRectangle.IsColdSpotEnabled = (bool)item.Attribute(XmlNames.ImageProcessor.IsColdSpotEnabledXName);
					measurementRectangle.IsColdSpotMarkerVisible = (bool)item.Attribute(XmlNames.ImageProcessor.IsColdSpotMarkerVisibleXName);
					measurementRectangle.IsHotSpotEnabled = (bool)item.Attribute(XmlNames.ImageProcessor.IsHotSpotEnabledXName);
					measurementRectangle.IsHotSpotMarkerVisible = (bool)item.Attribute(XmlNames.ImageProcessor.IsHotSpotMarkerVisibleXName);
					// The area flag is optional in the same way as the line's length flag.
					if (item.Attribute(XmlNames.ImageProcessor.IsObjectAreaEnabledXName) != null)
					{
						measurementRectangle.IsAreaEnabled = (bool)item.Attribute(XmlNames.ImageProcessor.IsObjectAreaEnabledXName);
					}
					measurementShape = measurementRectangle;
				}
				else if ((XName)item.Attribute(XmlNames.ImageProcessor.TypeAttributeXName).Value == XmlNames.ImageProcessor.MeasurementEllipseXName)
				{
					// An ellipse uses the same location, width and height attributes as a
					// rectangle and is scaled the same way.
					int left = (int)((double)(int)item.Attribute(XmlNames.ImageProcessor.LocationXAttributeName) * scaleFactor);
					int top = (int)((double)(int)item.Attribute(XmlNames.ImageProcessor.LocationYAttributeName) * scaleFactor);
					int width = (int)((double)(int)item.Attribute(XmlNames.ImageProcessor.WidthAttributeXName) * scaleFactor);
					int height = (int)((double)(int)item.Attribute(XmlNames.ImageProcessor.HeightAttributeXName) * scaleFactor);
					MeasurementEllipse measurementEllipse = image.Measurements.AddEllipse(left, top, width, height);
					measurementEllipse.IsAverageEnabled = (bool)item.Attribute(XmlNames.ImageProcessor.IsAvgEnabledXName);
					measurementEllipse.IsColdSpotEnabled = (bool)item.Attribute(XmlNames.ImageProcessor.IsColdSpotEnabledXName);
					measurementEllipse.IsColdSpotMarkerVisible = (bool)item.Attribute(XmlNames.ImageProcessor.IsColdSpotMarkerVisibleXName);
					measurementEllipse.IsHotSpotEnabled = (bool)item.Attribute(XmlNames.ImageProcessor.IsHotSpotEnabledXName);
					measurementEllipse.IsHotSpotMarkerVisible = (bool)item.Attribute(XmlNames.ImageProcessor.IsHotSpotMarkerVisibleXName);
					if (item.Attribute(XmlNames.ImageProcessor.IsObjectAreaEnabledXName) != null)
					{
						measurementEllipse.IsAreaEnabled = (bool)item.Attribute(XmlNames.ImageProcessor.IsObjectAreaEnabledXName);
					}
					measurementShape = measurementEllipse;
				}
				else if ((XName)item.Attribute(XmlNames.ImageProcessor.TypeAttributeXName).Value == XmlNames.ImageProcessor.MeasurementDeltaXElement)
				{
					// A delta has no coordinates, so nothing is scaled. Its two value members are
					// enum names that Enum.Parse turns back into ValueMember values, and
					// Enum.Parse throws if a text matches no member.
					ValueMember valueMember1 = (ValueMember)Enum.Parse(typeof(ValueMember), item.Attribute(XmlNames.ImageProcessor.ValueMemberAttributeXName).Value);
					ValueMember valueMember2 = (ValueMember)Enum.Parse(typeof(ValueMember), item.Attribute(XmlNames.ImageProcessor.ValueMember2AttributeXName).Value);
					// The two measurement references are passed on as the plain attribute text
					// that Serialize wrote.
					measurementShape = image.Measurements.Add(item.Attribute(XmlNames.ImageProcessor.MeasurementAXElement).Value, valueMember1, item.Attribute(XmlNames.ImageProcessor.MeasurementBXElement).Value, valueMember2);
				}
				else if ((XName)item.Attribute(XmlNames.ImageProcessor.TypeAttributeXName).Value == XmlNames.ImageProcessor.MeasurementPolygonXName)
				{
					// Points are found through any Points descendant of the measurement and then
					// each Point beneath it. An element with no Points or Point elements gives
					// AddPolygon an empty list.
					IEnumerable<XElement> pointsElements = item.Descendants(XmlNames.ImageProcessor.PointsXName);
					if (pointsElements == null)
					{
						continue;
					}
					// Points keep document order, which is the order Serialize wrote them from the
					// polygon's Points.
					List<Point> points = new List<Point>();
					foreach (XElement pointElement in pointsElements.Descendants(XmlNames.ImageProcessor.PointXName))
					{
						// Like the other shapes, polygon points are multiplied by the scale factor.
						int pointX = (int)((double)(int)pointElement.Attribute(XmlNames.ImageProcessor.XAttributeXName) * scaleFactor);
						int pointY = (int)((double)(int)pointElement.Attribute(XmlNames.ImageProcessor.YAttributeXName) * scaleFactor);
						points.Add(new Point(pointX, pointY));
					}
					MeasurementPolygon measurementPolygon = image.Measurements.AddPolygon(points);
					measurementPolygon.IsAverageEnabled = (bool)item.Attribute(XmlNames.ImageProcessor.IsAvgEnabledXName);
					measurementPolygon.IsColdSpotEnabled = (bool)item.Attribute(XmlNames.ImageProcessor.IsColdSpotEnabledXName);
					measurementPolygon.IsColdSpotMarkerVisible = (bool)item.Attribute(XmlNames.ImageProcessor.IsColdSpotMarkerVisibleXName);
					measurementPolygon.IsHotSpotEnabled = (bool)item.Attribute(XmlNames.ImageProcessor.IsHotSpotEnabledXName);
					measurementPolygon.IsHotSpotMarkerVisible = (bool)item.Attribute(XmlNames.ImageProcessor.IsHotSpotMarkerVisibleXName);
					if (item.Attribute(XmlNames.ImageProcessor.IsObjectAreaEnabledXName) != null)
					{
						measurementPolygon.IsAreaEnabled = (bool)item.Attribute(XmlNames.ImageProcessor.IsObjectAreaEnabledXName);
					}
					measurementShape = measurementPolygon;
				}
				// Name and object parameters are common to every shape type and are applied only
				// when a shape was created.
				if (measurementShape != null)
				{
					measurementShape.Name = item.Attribute(XmlNames.ImageProcessor.NameAttributeXName).Value;
					// Emissivity, distance and reflected temperature are read only when this
					// required flag is true, matching Serialize, which writes them only in that
					// case.
					if ((bool)item.Attribute(XmlNames.ImageProcessor.UseCustomObjectParametersAttributeXName))
					{
						measurementShape.Emissivity = (double)item.Attribute(XmlNames.ImageProcessor.EmissivityXName);
						measurementShape.Distance = (double)item.Attribute(XmlNames.ImageProcessor.DistanceXName);
						measurementShape.ReflectedTemperature = (double)item.Attribute(XmlNames.ImageProcessor.ReflectedTemperatureXName);
					}
				}
			}
		}

		/// <summary>
		/// Writes the image's current size as the reference size, then appends one Measurement
		/// element per shape in collection order. Coordinates are stored unscaled, and Deserialize
		/// rescales them if the image it loads into has a different size.
		/// </summary>
		internal static void Serialize(ThermalImage image, XElement parent)
		{
			XElement element = parent.GetElement(XmlNames.ImageProcessor.ImageSizeReferenceXName);
			// Recording the size here lets Deserialize compute its scale factor later.
			element.SetAttributeValue(XmlNames.ImageProcessor.ImageSizeWidthXName, image.Width);
			element.SetAttributeValue(XmlNames.ImageProcessor.ImageSizeHeightXName, image.Height);
			XElement measurementsElement = parent.GetElement(XmlNames.ImageProcessor.MeasurementsXName);
			foreach (MeasurementShape measurement in image.Measurements)
			{
				XElement measurementElement = new XElement(XmlNames.ImageProcessor.MeasurementXName);
				// The flag is always written because Deserialize reads it with a required cast for
				// every shape type.
				measurementElement.SetAttributeValue(XmlNames.ImageProcessor.UseCustomObjectParametersAttributeXName, measurement.UseCustomObjectParameters);
				if (measurement.UseCustomObjectParameters)
				{
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.EmissivityXName, measurement.Emissivity);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.ReflectedTemperatureXName, measurement.ReflectedTemperature);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.DistanceXName, measurement.Distance);
				}
				// The name is written for every shape, deltas included, since Deserialize assigns
				// it to whichever shape it creates.
				measurementElement.SetAttributeValue(XmlNames.ImageProcessor.NameAttributeXName, measurement.Name);
				// Each branch writes the attribute names that the matching branch of Deserialize
				// reads; a spot needs only its X and Y.
				if (measurement is MeasurementSpot)
				{
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.TypeAttributeXName, XmlNames.ImageProcessor.MeasurementSpotXName);
					MeasurementSpot measurementSpot = measurement as MeasurementSpot;
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.XAttributeXName, measurementSpot.X);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.YAttributeXName, measurementSpot.Y);
				}
				else if (measurement is MeasurementLine)
				{
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.TypeAttributeXName, XmlNames.ImageProcessor.MeasurementLineXName);
					MeasurementLine measurementLine = measurement as MeasurementLine;
					// A line stores its start in the X and Y attributes and its end in X2 and Y2,
					// so the start point reuses the spot's attribute names.
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.XAttributeXName, measurementLine.Start.X);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.YAttributeXName, measurementLine.Start.Y);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.X2AttributeXName, measurementLine.End.X);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.Y2AttributeXName, measurementLine.End.Y);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsColdSpotMarkerVisibleXName, measurementLine.IsColdSpotMarkerVisible);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsColdSpotEnabledXName, measurementLine.IsColdSpotEnabled);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsHotSpotEnabledXName, measurementLine.IsHotSpotEnabled);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsHotSpotMarkerVisibleXName, measurementLine.IsHotSpotMarkerVisible);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsAvgEnabledXName, measurementLine.IsAverageEnabled);
					// The length flag is always written here, although Deserialize treats it as
					// optional.
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsObjectLengthEnabledXName, measurementLine.IsLengthEnabled);
				}
				else if (measurement is MeasurementRectangle)
				{
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.TypeAttributeXName, XmlNames.ImageProcessor.MeasurementRectangleXName);
					MeasurementRectangle measurementRectangle = measurement as MeasurementRectangle;
					// Rectangles are stored as a top-left location plus width and height rather
					// than as two corners.
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.LocationXAttributeName, measurementRectangle.Location.X);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.LocationYAttributeName, measurementRectangle.Location.Y);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.WidthAttributeXName, measurementRectangle.Width);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.HeightAttributeXName, measurementRectangle.Height);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsColdSpotMarkerVisibleXName, measurementRectangle.IsColdSpotMarkerVisible);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsColdSpotEnabledXName, measurementRectangle.IsColdSpotEnabled);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsHotSpotEnabledXName, measurementRectangle.IsHotSpotEnabled);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsHotSpotMarkerVisibleXName, measurementRectangle.IsHotSpotMarkerVisible);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsAvgEnabledXName, measurementRectangle.IsAverageEnabled);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsObjectAreaEnabledXName, measurementRectangle.IsAreaEnabled);
				}
				else if (measurement is MeasurementEllipse)
				{
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.TypeAttributeXName, XmlNames.ImageProcessor.MeasurementEllipseXName);
					MeasurementEllipse measurementEllipse = measurement as MeasurementEllipse;
					// The ellipse is stored through the same location, width and height attributes
					// as a rectangle.
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.LocationXAttributeName, measurementEllipse.Location.X);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.LocationYAttributeName, measurementEllipse.Location.Y);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.WidthAttributeXName, measurementEllipse.Width);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.HeightAttributeXName, measurementEllipse.Height);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsColdSpotMarkerVisibleXName, measurementEllipse.IsColdSpotMarkerVisible);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsColdSpotEnabledXName, measurementEllipse.IsColdSpotEnabled);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsHotSpotEnabledXName, measurementEllipse.IsHotSpotEnabled);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsHotSpotMarkerVisibleXName, measurementEllipse.IsHotSpotMarkerVisible);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsAvgEnabledXName, measurementEllipse.IsAverageEnabled);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsObjectAreaEnabledXName, measurementEllipse.IsAreaEnabled);
				}
				else if (measurement is MeasurementDelta)
				{
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.TypeAttributeXName, XmlNames.ImageProcessor.MeasurementDeltaXElement);
					MeasurementDelta measurementDelta = measurement as MeasurementDelta;
					// SetAttributeValue stores the two measurement references in their string form
					// and the enum value members by their names, which is the form Enum.Parse
					// reads back.
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.MeasurementAXElement, measurementDelta.Measurement1);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.ValueMemberAttributeXName, measurementDelta.ValueMember1);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.MeasurementBXElement, measurementDelta.Measurement2);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.ValueMember2AttributeXName, measurementDelta.ValueMember2);
				}
				else if (measurement is MeasurementPolygon)
				{
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.TypeAttributeXName, XmlNames.ImageProcessor.MeasurementPolygonXName);
					MeasurementPolygon measurementPolygon = measurement as MeasurementPolygon;
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsColdSpotMarkerVisibleXName, measurementPolygon.IsColdSpotMarkerVisible);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsColdSpotEnabledXName, measurementPolygon.IsColdSpotEnabled);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsHotSpotEnabledXName, measurementPolygon.IsHotSpotEnabled);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsHotSpotMarkerVisibleXName, measurementPolygon.IsHotSpotMarkerVisible);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsAvgEnabledXName, measurementPolygon.IsAverageEnabled);
					measurementElement.SetAttributeValue(XmlNames.ImageProcessor.IsObjectAreaEnabledXName, measurementPolygon.IsAreaEnabled);
					// Polygon points are nested as child elements because their count varies; the
					// measurement element itself carries no coordinates, unlike the other shapes.
					XElement pointsElement = new XElement(XmlNames.ImageProcessor.PointsXName);
					foreach (Point point in measurementPolygon.Points)
					{
						XElement pointElement = new XElement(XmlNames.ImageProcessor.PointXName);
						pointElement.SetAttributeValue(XmlNames.ImageProcessor.XAttributeXName, point.X);
						pointElement.SetAttributeValue(XmlNames.ImageProcessor.YAttributeXName, point.Y);
						pointsElement.Add(pointElement);
					}
					measurementElement.Add(pointsElement);
				}
				measurementsElement.Add(measurementElement);
			}
		}
	}
}
