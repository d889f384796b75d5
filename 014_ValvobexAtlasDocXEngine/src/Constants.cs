/*
 * Holds the shared constants for marker names, the characters that split them and the names of the
 * report state folder and files. The two arrays list the default sections and their borders. The
 * border names are written out in full, so each must equal its section name followed by BeginPart
 * or EndPart.
 */
namespace Valvobex.Atlas.DocXEngine
{
    public static class Constants
    {
        /// <summary>
        /// Separates the parts of a marker name, so "VALVOBEX_SECTION_FIRST_BEGIN" splits into five
        /// tokens on this character.
        /// </summary>
        public const char ValvobexSplitSeparator = '_';
        public const char ValvobexSplitSecondarySeparator = '|';
        public const char ValvobexSplitLevelSeparator = '.';
        public const string VALVOBEXDocumentID = "VALVOBEX_DOCUMENT_ID";
        public const string VALVOBEXDisabledSections = "VALVOBEX_DISABLED_SECTIONS";
        public const string VALVOBEXTemplateCategories = "VALVOBEX_TEMPLATE_CATEGORIES";
        /// <summary>
        /// Appending this suffix to a section name gives its begin border, as in
        /// VALVOBEXSectionFirst plus "_BEGIN"; the literal border names below must keep agreeing
        /// with it.
        /// </summary>
        public const string BeginPart = "_BEGIN";
        /// <summary>
        /// Pairs with BeginPart: VALVOBEXSectionRepeat plus this suffix gives
        /// "VALVOBEX_SECTION_REPEAT_END", the value of VALVOBEXSectionRepeatEndBorder.
        /// </summary>
        public const string EndPart = "_END";
        public const string VALVOBEXSectionFirst = "VALVOBEX_SECTION_FIRST";
        /// <summary>
        /// Split on ValvobexSplitSeparator, this name yields the tokens VALVOBEX, SECTION, FIRST
        /// and BEGIN.
        /// </summary>
        public const string VALVOBEXSectionFirstBeginBorder = "VALVOBEX_SECTION_FIRST_BEGIN";
        public const string VALVOBEXSectionFirstEndBorder = "VALVOBEX_SECTION_FIRST_END";
        public const string VALVOBEXSectionRepeat = "VALVOBEX_SECTION_REPEAT";
        public const string VALVOBEXSectionRepeatBeginBorder = "VALVOBEX_SECTION_REPEAT_BEGIN";
        public const string VALVOBEXSectionRepeatEndBorder = "VALVOBEX_SECTION_REPEAT_END";
        public const string VALVOBEXSectionLast = "VALVOBEX_SECTION_LAST";
        public const string VALVOBEXSectionLastBeginBorder = "VALVOBEX_SECTION_LAST_BEGIN";
        public const string VALVOBEXSectionLastEndBorder = "VALVOBEX_SECTION_LAST_END";
        public const string VALVOBEXEngineVersionVariable = "VALVOBEX_ENGINEVERSION";
        public const string VALVOBEXTemperatureUnit = "VALVOBEX_TEMPERATURE_UNIT";
        public const string VALVOBEXDistanceUnit = "VALVOBEX_DISTANCE_UNIT";
        public const string VALVOBEXReportStateId = "VALVOBEX_REPORTSTATE";
        public const string VALVOBEXReportStateSubFolder = "ReportStates";
        public const string VALVOBEXReportStateFileName = "Report.json";
        public const string VALVOBEXContainerFileName = "Container.json";
        public const string VALVOBEXNewGeneratedReport = "VALVOBEX_NEW_GENERATED_REPORT";
        public const string VALVOBEXFieldsUpdateRequired = "VALVOBEX_FIELDS_UPDATE_REQUIRED";
        public const string VALVOBEXPreviewPageNumber = "VALVOBEX_PREVIEW_PAGE_NUMBER";

        /// <summary>
        /// Lists the three default sections in first, repeat, last order. Being static readonly
        /// fixes only the array reference, so its elements can still be reassigned and any change
        /// is seen by every user.
        /// </summary>
        public static readonly string[] DefaultSectionNames =
        {
            VALVOBEXSectionFirst,
            VALVOBEXSectionRepeat,
            VALVOBEXSectionLast
        };

        /// <summary>
        /// Holds a begin and an end border for each entry of DefaultSectionNames, in the same
        /// order. Index 2*i is the begin border of section i and 2*i+1 its end; for example, i = 1
        /// gives the repeat borders at indexes 2 and 3.
        /// </summary>
        public static readonly string[] DefaultSectionBorders =
        {
            VALVOBEXSectionFirstBeginBorder,
            VALVOBEXSectionFirstEndBorder,
            VALVOBEXSectionRepeatBeginBorder,
            VALVOBEXSectionRepeatEndBorder,
            VALVOBEXSectionLastBeginBorder,
            VALVOBEXSectionLastEndBorder
        };
    }
}
