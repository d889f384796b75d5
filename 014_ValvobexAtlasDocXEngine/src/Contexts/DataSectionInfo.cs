using Valvobex.Atlas.DocXEngine.TemplateParts;

namespace Valvobex.Atlas.DocXEngine.Contexts
{

    /// <summary>
    /// Holds where one data section stands and how many placeholders remain. Only SectionsCount can
    /// be set from outside this assembly; the other setters are internal.
    /// </summary>
    public class DataSectionInfo
    {
        /// <summary>Order of placeholders inside a section</summary>
        public int Order { get; internal set; }

        /// <summary>a reference of type RepeatableSection representing a data section</summary>
        public RepeatableSection DataSection { get; internal set; }

        /// <summary>the type of the placeholder leading a section, for example RepeatableBoundaryData </summary>
        public string LeadingObjectType { get; internal set; }

        /// <summary>Placeholders not just the remaining ones should be processed</summary>
        public int PlaceholdersLeft { get; internal set; }

        /// <summary>Total sections count</summary>
        public int SectionsCount { get; set; }

    }
}
