/*
 * Writes each alarm of a ThermalImage as an alarm element under the alarms element of a parent
 * node, and rebuilds the alarm collection from that XML. Serialize tags each element with a type
 * attribute and writes that type's values and name. It then nests the alarm's isotherm through
 * SerializeIsotherms.SerializeIso. Deserialize clears all alarms and recreates each one through
 * the image's alarm factory method chosen by the type attribute. It then hands the nested isotherm
 * element to SerializeIsotherms.DeserializeIso, which fills the new alarm's own Isotherm in place.
 */
using System.Linq;
using System.Xml.Linq;
using Valvobex.Atlas.Image.Alarms;
using Valvobex.Atlas.Image.Isotherms;

namespace Valvobex.Atlas.Image.Serialize
{
    internal static class SerializeAlarms
    {
        /// <summary>
        /// Existing alarms are removed first, so the result holds only the alarms found in the XML.
        /// Elements with no type attribute, or with a type other than insulation or humidity,
        /// produce no alarm and are skipped. For a known type, the name and every numeric attribute
        /// must be present: reading Value on a missing name fails, and the explicit double
        /// conversion throws on a missing attribute.
        /// </summary>
        internal static void Deserialize(ThermalImage image, XElement parent)
        {

            image.Alarms.ClearAll();

            // Visits every alarm element at any depth under the alarms element, in document order.
            foreach (XElement alarmsXml1 in XmlHelper.GetElement(parent, XmlNames.ImageProcessor.AlarmsXName).DescendantsAndSelf(XmlNames.ImageProcessor.AlarmXName))
            {

                // DescendantsAndSelf yields the element itself first, so this resolves to the
                // loop's own alarm element.
                XElement alarmXml = alarmsXml1.DescendantsAndSelf(XmlNames.ImageProcessor.AlarmXName).FirstOrDefault();

                if (alarmXml != null)
                {
                    Alarm alarm = null;

                    var typeAttr = alarmXml.Attribute(XmlNames.ImageProcessor.TypeAttributeXName);

                    if (typeAttr != null)
                    {

                        var name = alarmXml.Attribute(XmlNames.ImageProcessor.NameAttributeXName).Value;

                        if (typeAttr.Value == XmlNames.ImageProcessor.InsulationAlarmXName)
                        {
                            var indoorAir = (double)alarmXml.Attribute(XmlNames.ImageProcessor.IndoorAirTemperatureAttributeXName);
                            var insulation = (double)alarmXml.Attribute(XmlNames.ImageProcessor.InsulationFactorAttributeXName);
                            var outdoor = (double)alarmXml.Attribute(XmlNames.ImageProcessor.OutdoorAirTemperatureAttributeXName);
                            // The attributes are read as indoor, insulation, outdoor, but the
                            // factory takes indoor, outdoor, then the insulation factor.
                            alarm = image.Alarms.AddInsulationAlarm(name, indoorAir, outdoor, insulation);
                        }
                        else if (typeAttr.Value == XmlNames.ImageProcessor.HumidityAlarmXName)
                        {
                            var atmosphericTemperature = (double)alarmXml.Attribute(XmlNames.ImageProcessor.AtmosphericTemperatureXName);
                            var isoMax = (double)alarmXml.Attribute(XmlNames.ImageProcessor.RelativeHumidityAlarmLevelAttributeXName);
                            var humidity = (double)alarmXml.Attribute(XmlNames.ImageProcessor.RelativeHumidityXName);
                            var isoCoverage = (double)alarmXml.Attribute(XmlNames.ImageProcessor.IsoCoverageAttributeXName);

                            // Create humidity alarm
                            alarm = image.Alarms.AddHumidityAlarms(name, atmosphericTemperature, humidity, isoMax);
                            // The coverage threshold is not a factory argument, so it is assigned
                            // on the returned alarm afterwards; the type test skips this step if
                            // the factory returns some other alarm type.
                            var humidityAlarm = alarm as HumidityAlarm;
                            if (humidityAlarm != null)
                            {
                                humidityAlarm.IsoCoverageThreshold = isoCoverage;
                            }
                        }

                        if (alarm != null)
                        {

                            // Deserialize isotherm settings
                            var isoXml = alarmXml.DescendantsAndSelf(XmlNames.ImageProcessor.IsothermXName).FirstOrDefault();
                            // Serialize writes the isotherm inside the alarm element; if none is
                            // found, null is passed on and DeserializeIso fails when it reads the
                            // first attribute.
                            SerializeIsotherms.DeserializeIso(isoXml, alarm.Isotherm);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one alarm element per alarm, in collection order. An alarm that is neither a
        /// humidity nor an insulation alarm still gets an element with its isotherm, but no type
        /// attribute, so Deserialize skips it.
        /// </summary>
        internal static void Serialize(ThermalImage image, XElement parent)
        {
            XElement alarms = XmlHelper.GetElement(parent, XmlNames.ImageProcessor.AlarmsXName);

            foreach (Alarm alrm in image.Alarms)
            {

                // Each alarm gets its own element.
                XElement alarm = XmlHelper.AddElement(alarms, XmlNames.ImageProcessor.AlarmXName);

                if (alrm is HumidityAlarm)
                {

                    var hAlarm = alrm as HumidityAlarm;

                    alarm.SetAttributeValue(XmlNames.ImageProcessor.TypeAttributeXName, XmlNames.ImageProcessor.HumidityAlarmXName);
                    alarm.SetAttributeValue(XmlNames.ImageProcessor.AtmosphericTemperatureXName, hAlarm.AtmosphericTemperature);
                    // This level is what Deserialize passes as the last argument of
                    // AddHumidityAlarms.
                    alarm.SetAttributeValue(XmlNames.ImageProcessor.RelativeHumidityAlarmLevelAttributeXName, hAlarm.RelativeHumidityAlarmLevel);
                    alarm.SetAttributeValue(XmlNames.ImageProcessor.RelativeHumidityXName, hAlarm.RelativeAirHumidity);
                    // The measurement rectangle is written only when it is set; Deserialize reads
                    // none of these four location and size attributes.
                    if (hAlarm.MeasurementRectangle != null)
                    {
                        alarm.SetAttributeValue(XmlNames.ImageProcessor.LocationXAttributeName, hAlarm.MeasurementRectangle.Location.X);
                        alarm.SetAttributeValue(XmlNames.ImageProcessor.LocationYAttributeName, hAlarm.MeasurementRectangle.Location.Y);
                        alarm.SetAttributeValue(XmlNames.ImageProcessor.WidthAttributeXName, hAlarm.MeasurementRectangle.Width);
                        alarm.SetAttributeValue(XmlNames.ImageProcessor.HeightAttributeXName, hAlarm.MeasurementRectangle.Height);
                    }
                    alarm.SetAttributeValue(XmlNames.ImageProcessor.IsoCoverageAttributeXName, hAlarm.IsoCoverageThreshold);
                    alarm.SetAttributeValue(XmlNames.ImageProcessor.NameAttributeXName, hAlarm.Name);
                }
                else if (alrm is InsulationAlarm)
                {
                    var iAlarm = alrm as InsulationAlarm;

                    alarm.SetAttributeValue(XmlNames.ImageProcessor.TypeAttributeXName, XmlNames.ImageProcessor.InsulationAlarmXName);
                    alarm.SetAttributeValue(XmlNames.ImageProcessor.IndoorAirTemperatureAttributeXName, iAlarm.IndoorAirTemperature);
                    alarm.SetAttributeValue(XmlNames.ImageProcessor.InsulationFactorAttributeXName, iAlarm.InsulationFactor);
                    alarm.SetAttributeValue(XmlNames.ImageProcessor.OutdoorAirTemperatureAttributeXName, iAlarm.OutdoorAirTemperature);
                    if (iAlarm.MeasurementRectangle != null)
                    {
                        alarm.SetAttributeValue(XmlNames.ImageProcessor.LocationXAttributeName, iAlarm.MeasurementRectangle.Location.X);
                        alarm.SetAttributeValue(XmlNames.ImageProcessor.LocationYAttributeName, iAlarm.MeasurementRectangle.Location.Y);
                        alarm.SetAttributeValue(XmlNames.ImageProcessor.WidthAttributeXName, iAlarm.MeasurementRectangle.Width);
                        alarm.SetAttributeValue(XmlNames.ImageProcessor.HeightAttributeXName, iAlarm.MeasurementRectangle.Height);
                    }

                    alarm.SetAttributeValue(XmlNames.ImageProcessor.NameAttributeXName, iAlarm.Name);
                }

                // Serialize isotherm settings
                SerializeIsotherms.SerializeIso(alarm, alrm.Isotherm);
            }
        }
    }
}
