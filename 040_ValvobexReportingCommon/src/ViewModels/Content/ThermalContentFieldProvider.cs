/*
 * Builds the fixed list of content-field groups for IR data. CreateAll assembles eleven groups:
 * four of single IR properties through Plain and seven of IR collections through List. Each helper
 * hands its names to ContentFieldsFactory.CreateAll and then stamps a Predefined_ identifier on
 * the result. FormulasContentFieldProvider offers the same set for formulas by delegating to the
 * outer CreateAll.
 */
using System;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Reporting.Common.Helpers;

namespace Valvobex.Reporting.Common.ViewModels.Content
{
    /// <summary>
    /// Class to create content fields for all thermal image content
    /// </summary>
    public static class ThermalContentFieldProvider
    {
        /// <summary>
        /// The thermal content fields a formula can refer to.
        /// </summary>
        public static class FormulasContentFieldProvider
        {
            /// <summary>
            /// Returns the groups the outer provider builds, so formulas and tables offer the same
            /// fields.
            /// </summary>
            public static ContentFieldsGroup[] CreateAll()
            {
                // The call is qualified with the outer class because an unqualified CreateAll here
                // would bind to this nested method and recurse without end.
                return ThermalContentFieldProvider.CreateAll();
            }
        }

        /// <summary>
        /// Creates the groups in the order of ContentFieldsFactory.GetIdentifiers(typeof(IR)).
        /// </summary>
        public static ContentFieldsGroup[] CreateAll()
        {
            // Property names come from lambdas over IR and the entry types rather than string
            // literals, so removing one of those properties stops this code from compiling instead
            // of producing a field that names nothing. For a List group the first name is the IR
            // collection, the typeof is its entry type and the remaining names are properties of
            // one entry, e.g. Spots with Spot.Temperature, Emissivity and Distance.
            return new[]
            {
                Plain("Addin_Tables_FileInfo", "Predefined_FileInfo",
                    StaticReflection.GetMemberName<IR>(x => x.DateTime),
                    StaticReflection.GetMemberName<IR>(x => x.FileName),
                    StaticReflection.GetMemberName<IR>(x => x.Path),
                    StaticReflection.GetMemberName<IR>(x => x.Title),
                    StaticReflection.GetMemberName<IR>(x => x.PageNumber),
                    StaticReflection.GetMemberName<IR>(x => x.CameraType),
                    StaticReflection.GetMemberName<IR>(x => x.CameraLens),
                    StaticReflection.GetMemberName<IR>(x => x.CameraFilter),
                    StaticReflection.GetMemberName<IR>(x => x.SerialNumber),
                    StaticReflection.GetMemberName<IR>(x => x.PixelWidth),
                    StaticReflection.GetMemberName<IR>(x => x.PixelHeight)),
                Plain("Addin_Tables_Parameters", "Predefined_Parameters",
                    StaticReflection.GetMemberName<IR>(x => x.MaxTemperature),
                    StaticReflection.GetMemberName<IR>(x => x.MinTemperature),
                    StaticReflection.GetMemberName<IR>(x => x.Emissivity),
                    StaticReflection.GetMemberName<IR>(x => x.Distance),
                    StaticReflection.GetMemberName<IR>(x => x.ReflectedTemperature),
                    StaticReflection.GetMemberName<IR>(x => x.AtmosphericTemperature),
                    StaticReflection.GetMemberName<IR>(x => x.AtmosphericTransmission),
                    StaticReflection.GetMemberName<IR>(x => x.RelativeHumidity),
                    StaticReflection.GetMemberName<IR>(x => x.ExternalOpticsTemperature),
                    StaticReflection.GetMemberName<IR>(x => x.ExternalOpticsTransmission)),
                Plain("Addin_Tables_Geolocation", "Predefined_Geolocation",
                    StaticReflection.GetMemberName<IR>(x => x.Gps),
                    StaticReflection.GetMemberName<IR>(x => x.GpsForSearch),
                    StaticReflection.GetMemberName<IR>(x => x.Longitude),
                    StaticReflection.GetMemberName<IR>(x => x.Latitude)),
                List("Addin_Tables_TextAnnotations", "Addin_Tables_TextAnnotation", "Predefined_TextAnnotations",
                    StaticReflection.GetMemberName<IR>(x => x.TextAnnotations), typeof(TextAnnotation),
                    StaticReflection.GetMemberName<TextAnnotation>(x => x.Value)),
                Plain("Addin_Tables_Notes", "Predefined_Notes",
                    StaticReflection.GetMemberName<IR>(x => x.Note)),
                List("Addin_Tables_Meterlinks", "Addin_Tables_Meterlink", "Predefined_Meterlinks",
                    StaticReflection.GetMemberName<IR>(x => x.SensorReadings), typeof(SensorReading),
                    StaticReflection.GetMemberName<SensorReading>(x => x.ValueWithUnit)),
                List("Addin_Tables_Spotmeters", "Addin_Tables_Spotmeter", "Predefined_Spotmeters",
                    StaticReflection.GetMemberName<IR>(x => x.Spots), typeof(Spot),
                    StaticReflection.GetMemberName<Spot>(x => x.Temperature),
                    StaticReflection.GetMemberName<Spot>(x => x.Emissivity),
                    StaticReflection.GetMemberName<Spot>(x => x.Distance)),
                List("Addin_Tables_Lines", "Addin_Tables_Line", "Predefined_Lines",
                    StaticReflection.GetMemberName<IR>(x => x.Lines), typeof(Line),
                    StaticReflection.GetMemberName<Line>(x => x.Max),
                    StaticReflection.GetMemberName<Line>(x => x.Min),
                    StaticReflection.GetMemberName<Line>(x => x.Average)),
                List("Addin_Tables_Areas", "Addin_Tables_Area", "Predefined_Areas",
                    StaticReflection.GetMemberName<IR>(x => x.Rectangles), typeof(Rectangle),
                    StaticReflection.GetMemberName<Rectangle>(x => x.Max),
                    StaticReflection.GetMemberName<Rectangle>(x => x.Min),
                    StaticReflection.GetMemberName<Rectangle>(x => x.Average)),
                List("Addin_Tables_Ellipses", "Addin_Tables_Ellipse", "Predefined_Ellipses",
                    StaticReflection.GetMemberName<IR>(x => x.Ellipses), typeof(Ellipse),
                    StaticReflection.GetMemberName<Ellipse>(x => x.Max),
                    StaticReflection.GetMemberName<Ellipse>(x => x.Min),
                    StaticReflection.GetMemberName<Ellipse>(x => x.Average)),
                List("Addin_Tables_Deltas", "Addin_Tables_Delta", "Predefined_Deltas",
                    StaticReflection.GetMemberName<IR>(x => x.Deltas), typeof(Delta),
                    StaticReflection.GetMemberName<Delta>(x => x.Temperature))
            };
        }

        /// <summary>
        /// Builds a group of single-valued IR properties. The title goes through LT.T first. The
        /// identifier is not passed to the factory but assigned afterwards, replacing whatever
        /// Identifier the factory set.
        /// </summary>
        private static ContentFieldsGroup Plain(string title, string identifier, params string[] propertyNames)
        {
            var group = ContentFieldsFactory.CreateAll(LT.T(title), typeof(IR), propertyNames);
            group.Identifier = identifier;
            return group;
        }

        /// <summary>
        /// Builds a group for one IR collection. listPropertyName names the collection on IR,
        /// entryType is its element type and entryPropertyNames are properties of that element.
        /// Both the group title and the per-entry title go through LT.T.
        /// </summary>
        private static ContentFieldsGroup List(string title, string entryTitle, string identifier, string listPropertyName, Type entryType, params string[] entryPropertyNames)
        {
            var group = ContentFieldsFactory.CreateAll(LT.T(title), LT.T(entryTitle), typeof(IR), listPropertyName, entryType, entryPropertyNames);
            // As in Plain, the Predefined_ string is set last, so it is the identifier the group
            // carries whatever the factory assigned.
            group.Identifier = identifier;
            return group;
        }
    }
}
