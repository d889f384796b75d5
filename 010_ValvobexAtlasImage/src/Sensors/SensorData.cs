using System;
using System.Xml.Linq;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image.Sensors
{
    /// <summary>
    /// This class represents the sensor data.
    /// </summary>
    public class SensorData
    {
        internal readonly XElement Sensor;

        internal SensorData(XElement sensor)
        {
            Sensor = sensor;
        }

        /// <summary>
        /// Gets the label of the sensor.
        /// </summary>
        public string Label
        {
            get
            {
                // Label and Name throw NullReferenceException when their attribute is missing. The
                // explicit string casts used elsewhere give null instead.
                return Sensor.Attribute(XNames.LabelAttributeXName).Value;
            }
        }

        /// <summary>
        /// Gets the resource of the label for of the sensor.
        /// </summary>
        public string LabelResource
        {
            get
            {
                return (string)(Sensor.Attribute(XNames.LabelResourceIdAttributeXName));
            }
        }

        /// <summary>
        /// Gets the timespan of the sensor.
        /// </summary>
        public TimeSpan Time
        {
            get
            {
                // The attribute is read as ticks of 100 ns, so 10000000 means one second. A
                // missing attribute throws from the long cast.
                return new TimeSpan((long)(Sensor.Attribute(XNames.TimeSpanAttributeXName)));
            }
        }

        /// <summary>
        /// Gets the name of the sensor.
        /// </summary>
        public string Name
        {
            get
            {
                return Sensor.Attribute(XNames.NameAttributeXName).Value;
            }
        }

        /// <summary>
        /// Gets the unique id of the sensor.
        /// </summary>
        public ulong Id
        {
            get
            {
                // A negative value throws OverflowException from Convert.ToUInt64.
                return Convert.ToUInt64((long)(Sensor.Attribute(XNames.UniqueidAttributeXName)));
            }
        }

        /// <summary>
        /// Gets the value of the sensor.
        /// </summary>
        public string Value
        {
            get
            {
                return (string)(Sensor.Attribute(XNames.ValueXName));
            }
        }

        /// <summary>
        /// Gets the unit of the value of the sensor.
        /// </summary>
        public string OutputUnit
        {
            get
            {
                return (string)(Sensor.Attribute(XNames.UnitXName));
            }
        }
        /// <summary>
        /// Gets the precision of the value of the sensor.
        /// </summary>
        public int Precision
        {
            get
            {
                // A missing attribute gives 0, because Convert.ToInt32 of a null string returns 0.
                // Non-numeric text throws FormatException.
                return Convert.ToInt32((string)(Sensor.Attribute(XNames.PrecisionAttributeXName)));
            }
        }

        /// <summary>
        /// Gets the scale factor of the value of the sensor.
        /// </summary>
        public string ScaleFactor
        {
            get
            {
                return (string)(Sensor.Attribute(XNames.ValueScaleFactorXName));
            }
        }
    }
}
