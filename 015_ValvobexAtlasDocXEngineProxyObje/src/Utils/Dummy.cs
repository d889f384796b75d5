/*
 * Builds Photo and IR image objects filled entirely from literal values, taking no input and
 * keeping no state between calls. CreatePhoto sets camera, unit, file, GPS and pixel-size data on
 * a Photo and returns it with nothing attached. CreateThermal sets the same kinds of data plus
 * measurement parameters on an IR image, then attaches analysis tools, alarms and sensor readings.
 * Both methods are static and independent, so they can be called in any order, and each call
 * returns new objects. Within CreateThermal the image is initialized first, because its units and
 * object parameters are then copied into every attached tool and alarm.
 */
using System;

using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Utils
{
    /// <summary>
    /// Dummy helper containing functions for debugging purpose to create pre-populated instances
    /// </summary>
    public class Dummy
    {
        /// <summary>
        /// Pre-populated Photo instance
        /// </summary>
        /// <returns>The dummy Photo instance</returns>
        public static Photo CreatePhoto()
        {
            // Location is stored twice: as display strings (Longitude, Latitude) and as the
            // numbers lon and lat, and GpsForSearch is lat then lon joined by a comma with '.'
            // decimals. Keep all three in step when editing coordinates. DateTime.Now makes the
            // timestamp differ on every call. Path comes from the current user's Personal folder,
            // so it changes with the account and OS. PixelWidth 640 by PixelHeight 480 matches the
            // IR image built below.
            Photo photo = new Photo
            {
                // Image specific
                CameraType = "ThermaCam SC660 WES",
                CameraLens = "FOL38",
                CameraFilter = "F007",
                SerialNumber = "404000102",
                DateTime = DateTime.Now,
                Description = "???",

                // Units
                TemperatureUnitEnum = TemperatureUnit.Celsius,
                DistanceUnitEnum = DistanceUnit.Meter,

                // File
                FileName = "Dummy_Photo_0002.jpg",

                // GPS
                GpsForSearch = "48.8757366666667,2.796",
                HasGps = true,
                Longitude = "E 2° 47' 45.60",
                lon = 2.796,
                Latitude = "N 48° 52' 32.65",
                lat = 48.8757366666667,

                // Photo stuff //
                ImageNumber = 2,
                Path = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                PixelWidth = 640,
                PixelHeight = 480,
                Title = "IMG0002"
            };
            // A new Photo is created on each call and nothing is cached, so a caller may change
            // the returned object without affecting later calls.
            return photo;
        }

        /// <summary>
        /// Pre-populated IR instance
        /// </summary>
        /// <returns>The dummy IR instance</returns>
        public static IR CreateThermal()
        {
            // The object parameters set here (Emissivity 0.95, Distance 2, ReflectedTemperature 25
            // and the unit enums) are read back by the loops below and copied into every tool, so
            // changing them here changes all tools too. MinTemperature -10 and MaxTemperature 80
            // lie inside RangeMin -100 to RangeMax 200. As with GPS, altitude and compass are each
            // stored as a string and a number (Altitude/alt, Compass/compass), and both forms must
            // be kept in agreement.
            IR thermal = new IR
            {
                DateTime = DateTime.Now,
                FileName = "Dummy_IR_0001.jpg",
                Path = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                Title = "Dummy IR 0001",

                // Units
                TemperatureUnitEnum = TemperatureUnit.Celsius,
                DistanceUnitEnum = DistanceUnit.Meter,

                MaxTemperature = 80,
                MinTemperature = -10,

                // Camera specific
                CameraType = "ThermaCam SC660 WES",
                CameraLens = "FOL38",
                CameraFilter = "F007",
                SerialNumber = "404000102",

                RangeMin = -100,
                RangeMax = 200,
                ZoomFactor = 1,

                // GPS
                GpsForSearch = "48.8757366666667,2.796",
                HasGps = true,
                Longitude = "E 2° 47' 45.60",
                lon = 2.796,
                Latitude = "N 48° 52' 32.65",
                lat = 48.8757366666667,

                // Elevation
                Altitude = "47.2999992",
                alt = 47.2999992,
                ChartDatum = "WGS84",

                // Compass
                Compass = "33° NE",
                compass = 33,

                // Parameters
                Note = "Image notes",
                Distance = 2,
                Emissivity = 0.95,
                ReferenceTemperature = 25,
                ReflectedTemperature = 25,
                AtmosphericTransmission = 0.99,
                AtmosphericTemperature = 20,
                ExternalOpticsTemperature = 25,
                ExternalOpticsTransmission = 1.0,
                RelativeHumidity = 0.6,
                
                // File stuff //
                PixelWidth = 640,
                PixelHeight = 480,
                ImageNumber = 1
            };

            // Add some analysys tools
            for (int i = 0; i < 5; i++)
            {
                // Adds five spots named Sp1 to Sp5. Temperature 25 + i gives 25, 26, 27, 28 and
                // 29, so each spot shows a different reading even though all share position (30,
                // 30) and overlap. The parameter and unit values are copied from thermal once, at
                // creation; later changes to thermal are not passed on. DistanceUnit and
                // TemperatureUnit are not set in the initializer above, so they take whatever
                // values thermal already holds at this point.
                thermal.Spots.Add(new Spot
                {
                    Name = "Sp" + (i + 1),
                    Emissivity = thermal.Emissivity,
                    Distance = thermal.Distance,
                    DistanceUnit = thermal.DistanceUnit,
                    DistanceUnitEnum = thermal.DistanceUnitEnum,
                    ReflectedTemperature = thermal.ReflectedTemperature,
                    Temperature = 25 + i,
                    TemperatureUnit = thermal.TemperatureUnit,
                    TemperatureUnitEnum = thermal.TemperatureUnitEnum,
                    UseCustomObjectParameters = false,
                    X = 30,
                    Y = 30
                });
            }
            // Adds five lines named Li1 to Li5, each running from (30, 30) to (30, 60): a vertical
            // segment 30 pixels long, the same for all five. Min 20, Average 25 and Max 30 keep
            // the order min ≤ average ≤ max. The object parameters are copied from thermal in the
            // same way as for the spots.
            for (int i = 0; i < 5; i++)
            {
                thermal.Lines.Add(new Line
                {
                    Name = "Li" + (i + 1),
                    Emissivity = thermal.Emissivity,
                    Distance = thermal.Distance,
                    DistanceUnit = thermal.DistanceUnit,
                    DistanceUnitEnum = thermal.DistanceUnitEnum,
                    ReflectedTemperature = thermal.ReflectedTemperature,
                    Min = 20,
                    Average = 25,
                    Max = 30,
                    TemperatureUnit = thermal.TemperatureUnit,
                    TemperatureUnitEnum = thermal.TemperatureUnitEnum,
                    UseCustomObjectParameters = false,
                    X1 = 30,
                    Y1 = 30,
                    X2 = 30,
                    Y2 = 60
                });
            }
            // Adds five boxes named Bx1 to Bx5. Left 30, Top 30, Width 30 and Height 30 give each
            // box the area x 30–60, y 30–60, well inside the 640 by 480 image. All five are
            // identical apart from their names.
            for (int i = 0; i < 5; i++)
            {
                thermal.Rectangles.Add(new Rectangle
                {
                    Name = "Bx" + (i + 1),
                    Emissivity = thermal.Emissivity,
                    Distance = thermal.Distance,
                    DistanceUnit = thermal.DistanceUnit,
                    DistanceUnitEnum = thermal.DistanceUnitEnum,
                    ReflectedTemperature = thermal.ReflectedTemperature,
                    Min = 20,
                    Average = 25,
                    Max = 30,
                    TemperatureUnit = thermal.TemperatureUnit,
                    TemperatureUnitEnum = thermal.TemperatureUnitEnum,
                    UseCustomObjectParameters = false,
                    Left = 30,
                    Top = 30,
                    Width = 30,
                    Height = 30
                });
            }
            // Adds five ellipses named El1 to El5. They use the same bounding area and the same
            // 20/25/30 statistics as the boxes, so they overlap the boxes and each other exactly.
            for (int i = 0; i < 5; i++)
            {
                thermal.Ellipses.Add(new Ellipse
                {
                    Name = "El" + (i + 1),
                    Emissivity = thermal.Emissivity,
                    Distance = thermal.Distance,
                    DistanceUnit = thermal.DistanceUnit,
                    DistanceUnitEnum = thermal.DistanceUnitEnum,
                    ReflectedTemperature = thermal.ReflectedTemperature,
                    Min = 20,
                    Average = 25,
                    Max = 30,
                    TemperatureUnit = thermal.TemperatureUnit,
                    TemperatureUnitEnum = thermal.TemperatureUnitEnum,
                    UseCustomObjectParameters = false,
                    Left = 30,
                    Top = 30,
                    Width = 30,
                    Height = 30
                });
            }
            // Adds five deltas named Dt1 to Dt5. InternalName is set to the same text as Name. A
            // delta carries one Temperature of 15 instead of the min/average/max set used by lines
            // and areas, and it has no coordinates.
            for (int i = 0; i < 5; i++)
            {
                thermal.Deltas.Add(new Delta
                {
                    Name = "Dt" + (i + 1),
                    InternalName = "Dt" + (i + 1),
                    Emissivity = thermal.Emissivity,
                    Distance = thermal.Distance,
                    DistanceUnit = thermal.DistanceUnit,
                    DistanceUnitEnum = thermal.DistanceUnitEnum,
                    ReflectedTemperature = thermal.ReflectedTemperature,
                    TemperatureUnit = thermal.TemperatureUnit,
                    TemperatureUnitEnum = thermal.TemperatureUnitEnum,
                    UseCustomObjectParameters = false,
                    Temperature = 15
                });
            }

            // Alarms //
            Alarm[] alarms = new Alarm[]
            {
                new Alarm() { Name = Alarm.AlarmAboveLimitTitle, Value = 30 },
                new Alarm() { Name = Alarm.AlarmBelowLimitTitle, Value = 10 },
                new Alarm() { Name = Alarm.AlarmIntervalBelowLimitTitle, Value = 15 },
                new Alarm() { Name = Alarm.AlarmIntervalUpperLimitTitle, Value = 25 },
                new Alarm() { Name = Alarm.CalculatedHumidityLimitAlarmTitle, Value = 7 },
                new RelativeHumidityAlarm() { Name = Alarm.RelativeHumidityAlarmTitle, Value = 0.5},
                new RelativeHumidityAlarm() { Name = Alarm.RelativeHumidityLimitAlarmTitle, Value = 0.8 },
                new Alarm() { Name = Alarm.AtmosphericTemperatureAlarmTitle, Value = 21 },
                new Alarm() { Name = Alarm.CalculatedInsulationLimitAlarmTitle, Value = 22 },
                new Alarm() { Name = Alarm.IndoorTemperatureInsulationAlarmTitle, Value = 16 },
                new Alarm() { Name = Alarm.OutdoorTemperatureInsulationAlarmTitle, Value = 13 },
                new InsultionFactorAlarm() { Name = Alarm.InsulationFactorInsulationAlarmTitle, Value = 0.5 }
            };
            // The array is typed Alarm[] but also holds RelativeHumidityAlarm and
            // InsultionFactorAlarm instances, which is why they can all share one loop. The twelve
            // entries each set only Name and Value. The interval pair 15/25 lies between the below
            // limit 10 and the above limit 30. The relative humidity values 0.5 and 0.8 are
            // fractions, on the same scale as the image's RelativeHumidity of 0.6.
            for (int i = 0; i < alarms.Length; i++)
            {
                // Units are set here, after the image exists, instead of in each initializer, so
                // all twelve alarms get thermal's current distance and temperature units. Name and
                // Value keep what the array entries set.
                alarms[i].DistanceUnit = thermal.DistanceUnit;
                alarms[i].DistanceUnitEnum = thermal.DistanceUnitEnum;
                alarms[i].TemperatureUnit = thermal.TemperatureUnit;
                alarms[i].TemperatureUnitEnum = thermal.TemperatureUnitEnum;
                // Alarms are added in array order, so thermal.Alarms lists them in the order
                // written above.
                thermal.Alarms.Add(alarms[i]);
            }

            // Sensors //
            SensorReading[] sensorReadings = new SensorReading[]
            {
                new SensorReading() { Name = "AC 1", SensorName = "EX845", Value = 100, Precision = 1, Unit = "mA min", ScaleFactor = 0.001 },
                new SensorReading() { Name = "AC 2", SensorName = "EX845", Value = 24.6, Precision = 3, Unit = "mV", ScaleFactor = 0.001 },
                new SensorReading() { Name = "AC 3", SensorName = "EX845", Value = 3.6, Precision = 2, Unit = "A", ScaleFactor = 1 },
                new SensorReading() { Name = "AC 4", SensorName = "EX845", Value = 1.5, Precision = 2, Unit = "A", ScaleFactor = 1 },
                new SensorReading() { Name = "AC 5", SensorName = "EX845", Value = 200, Precision = 1, Unit = "mA max", ScaleFactor = 0.001 },
                new SensorReading() { Name = "Air 1", SensorName = "VALVOBEX MR77", Value = 24.2, Precision = 3, Unit = "°C", ScaleFactor = 1 },
                new SensorReading() { Name = "Air 2", SensorName = "MO297", Value = 25.8, Precision = 3, Unit = "°C", ScaleFactor = 1 },
                new SensorReading() { Name = "Air 3", SensorName = "MO297", Value = 26.0, Precision = 3, Unit = "°C", ScaleFactor = 1 },
                new SensorReading() { Name = "Air 4", SensorName = "MO297", Value = 25.8, Precision = 3, Unit = "°C", ScaleFactor = 1 },
                new SensorReading() { Name = "Cap. 1", SensorName = "EX845", Value = 0.153, Precision = 3, Unit = "nF", ScaleFactor = 1e-9 },
                new SensorReading() { Name = "Cap. 2", SensorName = "EX845", Value = 0.153, Precision = 3, Unit = "nF", ScaleFactor = 1e-9 },
                new SensorReading() { Name = "Cap. 3", SensorName = "EX845", Value = 11, Precision = 2, Unit = "pF", ScaleFactor = 1e-12 },
                new SensorReading() { Name = "Cap. 4", SensorName = "EX845", Value = 14, Precision = 2, Unit = "pF max", ScaleFactor = 1e-12 },
                new SensorReading() { Name = "Cap. 5", SensorName = "EX845", Value = 10, Precision = 2, Unit = "pF min", ScaleFactor = 1e-12 },
                new SensorReading() { Name = "DC 1", SensorName = "VALVOBEX CM83", Value = -120, Precision = 2, Unit = "mA", ScaleFactor = 0.001 },
                new SensorReading() { Name = "DC 2", SensorName = "EX845", Value = 0.30, Precision = 1, Unit = "mV", ScaleFactor = 0.001 },
                new SensorReading() { Name = "DC 3", SensorName = "EX845", Value = 100, Precision = 1, Unit = "mA", ScaleFactor = 0.001 },
                new SensorReading() { Name = "DC 4", SensorName = "EX845", Value = 0.8, Precision = 1, Unit = "mV max", ScaleFactor = 0.001 },
                new SensorReading() { Name = "DC 5", SensorName = "EX845", Value = 2.3, Precision = 2, Unit = "mV max", ScaleFactor = 0.001 },
                new SensorReading() { Name = "Dew 1", SensorName = "MO297", Value = 7.61, Precision = 3, Unit = "°C", ScaleFactor = 1 },
                new SensorReading() { Name = "Dew 2", SensorName = "MO297", Value = 8.00, Precision = 3, Unit = "°C", ScaleFactor = 1 },
                new SensorReading() { Name = "Dew 3", SensorName = "MO297", Value = 7.80, Precision = 3, Unit = "°C", ScaleFactor = 1 },
                new SensorReading() { Name = "Dew 4", SensorName = "MO297", Value = 7.50, Precision = 3, Unit = "°C", ScaleFactor = 1 },
                new SensorReading() { Name = "Diff. 1", SensorName = "MO297", Value = -11.1, Precision = 3, Unit = "?°C", ScaleFactor = 1 },
                new SensorReading() { Name = "Diff. 2", SensorName = "MO297", Value = 10.7, Precision = 3, Unit = "?°C", ScaleFactor = 1 },
                new SensorReading() { Name = "Diff. 3", SensorName = "MO297", Value = 21.1, Precision = 3, Unit = "?°C", ScaleFactor = 1 },
                new SensorReading() { Name = "Diff. 4", SensorName = "MO297", Value = 16.8, Precision = 3, Unit = "?°C", ScaleFactor = 1 },
                new SensorReading() { Name = "EXT 1", SensorName = "MO297", Value = 30, Precision = 3, Unit = "%", ScaleFactor = 1 },
                new SensorReading() { Name = "EXT 2", SensorName = "MO297", Value = 50, Precision = 3, Unit = "%", ScaleFactor = 1 },
                new SensorReading() { Name = "Freq. 1", SensorName = "EX845", Value = 12, Precision = 1, Unit = "Hz", ScaleFactor = 1 },
                new SensorReading() { Name = "Freq. 2", SensorName = "EX845", Value = 13, Precision = 1, Unit = "Hz", ScaleFactor = 1 },
                new SensorReading() { Name = "Freq. 3", SensorName = "EX845", Value = 25, Precision = 1, Unit = "Hz", ScaleFactor = 1 },
                new SensorReading() { Name = "Freq. 4", SensorName = "EX845", Value = 30, Precision = 1, Unit = "Hz", ScaleFactor = 1 },
                new SensorReading() { Name = "Freq. 5", SensorName = "EX845", Value = 66, Precision = 1, Unit = "Hz", ScaleFactor = 1 },
                new SensorReading() { Name = "Hum. 1", SensorName = "MO297", Value = 7.7, Precision = 3, Unit = "g/kg", ScaleFactor = 1 },
                new SensorReading() { Name = "Hum. 2", SensorName = "MO297", Value = 8.71, Precision = 3, Unit = "g/kg", ScaleFactor = 1 },
                new SensorReading() { Name = "Hum. 3", SensorName = "MO297", Value = 9.04, Precision = 3, Unit = "g/kg", ScaleFactor = 1 },
                new SensorReading() { Name = "Hum. 4", SensorName = "MO297", Value = 8.30, Precision = 3, Unit = "g/kg", ScaleFactor = 1 },
                new SensorReading() { Name = "Hum. 5", SensorName = "MO297", Value = 8.86, Precision = 3, Unit = "g/kg", ScaleFactor = 1 },
                new SensorReading() { Name = "INT 3", SensorName = "MO297", Value = 7, Precision = 3, Unit = "%", ScaleFactor = 1 },
                new SensorReading() { Name = "IR 1", SensorName = "EX845", Value = 26, Precision = 2, Unit = "°C", ScaleFactor = 1 },
                new SensorReading() { Name = "IR 2", SensorName = "MO297", Value = 28.9, Precision = 3, Unit = "°C", ScaleFactor = 1 },
                new SensorReading() { Name = "IR 3", SensorName = "MO297", Value = 33.3, Precision = 3, Unit = "°C", ScaleFactor = 1 },
                new SensorReading() { Name = "IR 4", SensorName = "MO297", Value = 33.3, Precision = 3, Unit = "°C", ScaleFactor = 1 },
                new SensorReading() { Name = "IR 5", SensorName = "EX845", Value = 25, Precision = 2, Unit = "°C", ScaleFactor = 1 },
                new SensorReading() { Name = "K T 2", SensorName = "EX845", Value = 1, Precision = 4, Unit = "°C", ScaleFactor = 1 },
                new SensorReading() { Name = "K T 6", SensorName = "EX845", Value = 2, Precision = 4, Unit = "°C", ScaleFactor = 1 },
                new SensorReading() { Name = "K T 7", SensorName = "EX845", Value = 3, Precision = 4, Unit = "°C", ScaleFactor = 1 },
                new SensorReading() { Name = "P 1", SensorName = "VALVOBEX MR77", Value = 1.25, Precision = 3, Unit = "kPa", ScaleFactor = 1000 },
                new SensorReading() { Name = "P 2", SensorName = "MO297", Value = 1.11, Precision = 3, Unit = "kPa", ScaleFactor = 1000 },
                new SensorReading() { Name = "P 3", SensorName = "MO297", Value = 1.10, Precision = 3, Unit = "kPa", ScaleFactor = 1000 },
                new SensorReading() { Name = "P 4", SensorName = "MO297", Value = 1.07, Precision = 3, Unit = "kPa", ScaleFactor = 1000 },
                new SensorReading() { Name = "R 1", SensorName = "EX845", Value = 1, Precision = 4, Unit = "MΩ", ScaleFactor = 1e6 },
                new SensorReading() { Name = "R 2", SensorName = "EX845", Value = 2, Precision = 4, Unit = "MΩ", ScaleFactor = 1e6 },
                new SensorReading() { Name = "R 3", SensorName = "EX845", Value = 3, Precision = 4, Unit = "MΩ", ScaleFactor = 1e6 },
                new SensorReading() { Name = "R 4", SensorName = "EX845", Value = 4, Precision = 4, Unit = "MΩ", ScaleFactor = 1e6 },
                new SensorReading() { Name = "R 5", SensorName = "EX845", Value = 5, Precision = 4, Unit = "MΩ", ScaleFactor = 1e6 },
                new SensorReading() { Name = "RH 1", SensorName = "VALVOBEX MR77", Value = 40.5, Precision = 3, Unit = "%", ScaleFactor = 1 },
                new SensorReading() { Name = "RH 2", SensorName = "MO297", Value = 37.9, Precision = 3, Unit = "%", ScaleFactor = 1 },
                new SensorReading() { Name = "RH 3", SensorName = "MO297", Value = 40.7, Precision = 3, Unit = "%", ScaleFactor = 1 },
                new SensorReading() { Name = "RH 4", SensorName = "MO297", Value = 40.6, Precision = 3, Unit = "%", ScaleFactor = 1 },
                new SensorReading() { Name = "RH 5", SensorName = "MO297", Value = 40.4, Precision = 3, Unit = "%", ScaleFactor = 1 },
            };
            // The 62 readings are appended without any unit copying, because each one carries its
            // own Unit string rather than the image's units. Each ScaleFactor matches the prefix
            // of its Unit: kPa has 1000, mA and mV have 0.001, nF has 1e-9, pF has 1e-12, MΩ has
            // 1e6, and plain units such as °C, %, Hz, A and g/kg have 1. A new entry should follow
            // the same pairing. Precision ranges from 1 to 4 across entries.
            for (int i = 0; i < sensorReadings.Length; i++)
            {
                // Add keeps array order, so the readings stay grouped by Name prefix (AC, Air,
                // Cap., DC and so on) in thermal.SensorReadings.
                thermal.SensorReadings.Add(sensorReadings[i]);
            }
            // The returned image has five each of spots, lines, boxes, ellipses and deltas, twelve
            // alarms and 62 sensor readings added to its collections. It is a new object on every
            // call.
            return thermal;
        }
    }
}
