namespace Valvobex.Atlas.Localization {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class AtlasLocalization {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal AtlasLocalization() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Valvobex.Atlas.Localization.AtlasLocalization", typeof(AtlasLocalization).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string About_View_ShowLicense {
            get {
                return ResourceManager.GetString("About_View_ShowLicense", resourceCulture);
            }
        }
        
        public static string Addin_AddEditTable {
            get {
                return ResourceManager.GetString("Addin_AddEditTable", resourceCulture);
            }
        }
        
        public static string Addin_Collection {
            get {
                return ResourceManager.GetString("Addin_Collection", resourceCulture);
            }
        }
        
        public static string Addin_DocProps_Add {
            get {
                return ResourceManager.GetString("Addin_DocProps_Add", resourceCulture);
            }
        }
        
        public static string Addin_DocProps_Name {
            get {
                return ResourceManager.GetString("Addin_DocProps_Name", resourceCulture);
            }
        }
        
        public static string Addin_DocProps_Remove {
            get {
                return ResourceManager.GetString("Addin_DocProps_Remove", resourceCulture);
            }
        }
        
        public static string Addin_DocProps_Save {
            get {
                return ResourceManager.GetString("Addin_DocProps_Save", resourceCulture);
            }
        }
        
        public static string Addin_DocProps_Search {
            get {
                return ResourceManager.GetString("Addin_DocProps_Search", resourceCulture);
            }
        }
        
        public static string Addin_DocProps_Value {
            get {
                return ResourceManager.GetString("Addin_DocProps_Value", resourceCulture);
            }
        }
        
        public static string Addin_DocProps_WindowTitle {
            get {
                return ResourceManager.GetString("Addin_DocProps_WindowTitle", resourceCulture);
            }
        }
        
        public static string Addin_Export_FlatReportDefaultFileName {
            get {
                return ResourceManager.GetString("Addin_Export_FlatReportDefaultFileName", resourceCulture);
            }
        }
        
        public static string Addin_Export_PDFReportDefaultFileName {
            get {
                return ResourceManager.GetString("Addin_Export_PDFReportDefaultFileName", resourceCulture);
            }
        }
        
        public static string Addin_Fields {
            get {
                return ResourceManager.GetString("Addin_Fields", resourceCulture);
            }
        }
        
        public static string Addin_FieldSelection_Field {
            get {
                return ResourceManager.GetString("Addin_FieldSelection_Field", resourceCulture);
            }
        }
        
        public static string Addin_FormulaEditor_Color {
            get {
                return ResourceManager.GetString("Addin_FormulaEditor_Color", resourceCulture);
            }
        }
        
        public static string Addin_FormulaEditor_SelectField {
            get {
                return ResourceManager.GetString("Addin_FormulaEditor_SelectField", resourceCulture);
            }
        }
        
        public static string Addin_InsertField_FieldPreview {
            get {
                return ResourceManager.GetString("Addin_InsertField_FieldPreview", resourceCulture);
            }
        }
        
        public static string Addin_InsertField_ItemKey {
            get {
                return ResourceManager.GetString("Addin_InsertField_ItemKey", resourceCulture);
            }
        }
        
        public static string Addin_InsertField_SelectFieldAndEntry {
            get {
                return ResourceManager.GetString("Addin_InsertField_SelectFieldAndEntry", resourceCulture);
            }
        }
        
        public static string Addin_InsertField_WindowTitle {
            get {
                return ResourceManager.GetString("Addin_InsertField_WindowTitle", resourceCulture);
            }
        }
        
        public static string Addin_InsertTable_Create {
            get {
                return ResourceManager.GetString("Addin_InsertTable_Create", resourceCulture);
            }
        }
        
        public static string Addin_InsertTable_CreateTable {
            get {
                return ResourceManager.GetString("Addin_InsertTable_CreateTable", resourceCulture);
            }
        }
        
        public static string Addin_InsertTable_Edit {
            get {
                return ResourceManager.GetString("Addin_InsertTable_Edit", resourceCulture);
            }
        }
        
        public static string Addin_InsertTable_EditSelectedTable {
            get {
                return ResourceManager.GetString("Addin_InsertTable_EditSelectedTable", resourceCulture);
            }
        }
        
        public static string Addin_InsertTable_Export {
            get {
                return ResourceManager.GetString("Addin_InsertTable_Export", resourceCulture);
            }
        }
        
        public static string Addin_InsertTable_ExportTableToFile {
            get {
                return ResourceManager.GetString("Addin_InsertTable_ExportTableToFile", resourceCulture);
            }
        }
        
        public static string Addin_InsertTable_Import {
            get {
                return ResourceManager.GetString("Addin_InsertTable_Import", resourceCulture);
            }
        }
        
        public static string Addin_InsertTable_ImportTableFromFile {
            get {
                return ResourceManager.GetString("Addin_InsertTable_ImportTableFromFile", resourceCulture);
            }
        }
        
        public static string Addin_InsertTable_InsertHeader {
            get {
                return ResourceManager.GetString("Addin_InsertTable_InsertHeader", resourceCulture);
            }
        }
        
        public static string Addin_InsertTable_Remove {
            get {
                return ResourceManager.GetString("Addin_InsertTable_Remove", resourceCulture);
            }
        }
        
        public static string Addin_InsertTable_RemoveTable {
            get {
                return ResourceManager.GetString("Addin_InsertTable_RemoveTable", resourceCulture);
            }
        }
        
        public static string Addin_InsertTable_Table {
            get {
                return ResourceManager.GetString("Addin_InsertTable_Table", resourceCulture);
            }
        }
        
        public static string Addin_InsertTable_TableItems {
            get {
                return ResourceManager.GetString("Addin_InsertTable_TableItems", resourceCulture);
            }
        }
        
        public static string Addin_InsertTable_WindowTitle {
            get {
                return ResourceManager.GetString("Addin_InsertTable_WindowTitle", resourceCulture);
            }
        }
        
        public static string Addin_ProvideTemplatePartName {
            get {
                return ResourceManager.GetString("Addin_ProvideTemplatePartName", resourceCulture);
            }
        }
        
        public static string Addin_ReportProperties_EditValueHint {
            get {
                return ResourceManager.GetString("Addin_ReportProperties_EditValueHint", resourceCulture);
            }
        }
        
        public static string Addin_Selection_All {
            get {
                return ResourceManager.GetString("Addin_Selection_All", resourceCulture);
            }
        }
        
        public static string Addin_Selection_CollectionHint {
            get {
                return ResourceManager.GetString("Addin_Selection_CollectionHint", resourceCulture);
            }
        }
        
        public static string Addin_Selection_Selection {
            get {
                return ResourceManager.GetString("Addin_Selection_Selection", resourceCulture);
            }
        }
        
        public static string Addin_SelectTemplatePartType {
            get {
                return ResourceManager.GetString("Addin_SelectTemplatePartType", resourceCulture);
            }
        }
        
        public static string Addin_TableEditor_Add {
            get {
                return ResourceManager.GetString("Addin_TableEditor_Add", resourceCulture);
            }
        }
        
        public static string Addin_TableEditor_AddEntry {
            get {
                return ResourceManager.GetString("Addin_TableEditor_AddEntry", resourceCulture);
            }
        }
        
        public static string Addin_TableEditor_AddFormula {
            get {
                return ResourceManager.GetString("Addin_TableEditor_AddFormula", resourceCulture);
            }
        }
        
        public static string Addin_TableEditor_AddToTable {
            get {
                return ResourceManager.GetString("Addin_TableEditor_AddToTable", resourceCulture);
            }
        }
        
        public static string Addin_TableEditor_EditFormula {
            get {
                return ResourceManager.GetString("Addin_TableEditor_EditFormula", resourceCulture);
            }
        }
        
        public static string Addin_TableEditor_Entry {
            get {
                return ResourceManager.GetString("Addin_TableEditor_Entry", resourceCulture);
            }
        }
        
        public static string Addin_TableEditor_Field {
            get {
                return ResourceManager.GetString("Addin_TableEditor_Field", resourceCulture);
            }
        }
        
        public static string Addin_TableEditor_Group {
            get {
                return ResourceManager.GetString("Addin_TableEditor_Group", resourceCulture);
            }
        }
        
        public static string Addin_TableEditor_PreviewTitle {
            get {
                return ResourceManager.GetString("Addin_TableEditor_PreviewTitle", resourceCulture);
            }
        }
        
        public static string Addin_TableEditor_PreviewValue {
            get {
                return ResourceManager.GetString("Addin_TableEditor_PreviewValue", resourceCulture);
            }
        }
        
        public static string Addin_TableEditor_Remove {
            get {
                return ResourceManager.GetString("Addin_TableEditor_Remove", resourceCulture);
            }
        }
        
        public static string Addin_TableEditor_RemoveEntry {
            get {
                return ResourceManager.GetString("Addin_TableEditor_RemoveEntry", resourceCulture);
            }
        }
        
        public static string Addin_TableEditor_RemoveField {
            get {
                return ResourceManager.GetString("Addin_TableEditor_RemoveField", resourceCulture);
            }
        }
        
        public static string Addin_TableEditor_RemoveFormula {
            get {
                return ResourceManager.GetString("Addin_TableEditor_RemoveFormula", resourceCulture);
            }
        }
        
        public static string Addin_TableEditor_RemoveFromTable {
            get {
                return ResourceManager.GetString("Addin_TableEditor_RemoveFromTable", resourceCulture);
            }
        }
        
        public static string Addin_TableEditor_TableName {
            get {
                return ResourceManager.GetString("Addin_TableEditor_TableName", resourceCulture);
            }
        }
        
        public static string Addin_TableEditor_TablePreview {
            get {
                return ResourceManager.GetString("Addin_TableEditor_TablePreview", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Alarm {
            get {
                return ResourceManager.GetString("Addin_Tables_Alarm", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Alarms {
            get {
                return ResourceManager.GetString("Addin_Tables_Alarms", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Area {
            get {
                return ResourceManager.GetString("Addin_Tables_Area", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Areas {
            get {
                return ResourceManager.GetString("Addin_Tables_Areas", resourceCulture);
            }
        }
        
        public static string Addin_Tables_CameraInfo {
            get {
                return ResourceManager.GetString("Addin_Tables_CameraInfo", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Delta {
            get {
                return ResourceManager.GetString("Addin_Tables_Delta", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Deltas {
            get {
                return ResourceManager.GetString("Addin_Tables_Deltas", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Ellipse {
            get {
                return ResourceManager.GetString("Addin_Tables_Ellipse", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Ellipses {
            get {
                return ResourceManager.GetString("Addin_Tables_Ellipses", resourceCulture);
            }
        }
        
        public static string Addin_Tables_FileInfo {
            get {
                return ResourceManager.GetString("Addin_Tables_FileInfo", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Geolocation {
            get {
                return ResourceManager.GetString("Addin_Tables_Geolocation", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Line {
            get {
                return ResourceManager.GetString("Addin_Tables_Line", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Lines {
            get {
                return ResourceManager.GetString("Addin_Tables_Lines", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Measurement {
            get {
                return ResourceManager.GetString("Addin_Tables_Measurement", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Measurements {
            get {
                return ResourceManager.GetString("Addin_Tables_Measurements", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Meterlink {
            get {
                return ResourceManager.GetString("Addin_Tables_Meterlink", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Meterlinks {
            get {
                return ResourceManager.GetString("Addin_Tables_Meterlinks", resourceCulture);
            }
        }
        
        public static string Addin_Tables_NewTable {
            get {
                return ResourceManager.GetString("Addin_Tables_NewTable", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Notes {
            get {
                return ResourceManager.GetString("Addin_Tables_Notes", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Parameters {
            get {
                return ResourceManager.GetString("Addin_Tables_Parameters", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Spotmeter {
            get {
                return ResourceManager.GetString("Addin_Tables_Spotmeter", resourceCulture);
            }
        }
        
        public static string Addin_Tables_Spotmeters {
            get {
                return ResourceManager.GetString("Addin_Tables_Spotmeters", resourceCulture);
            }
        }
        
        public static string Addin_Tables_TextAnnotation {
            get {
                return ResourceManager.GetString("Addin_Tables_TextAnnotation", resourceCulture);
            }
        }
        
        public static string Addin_Tables_TextAnnotations {
            get {
                return ResourceManager.GetString("Addin_Tables_TextAnnotations", resourceCulture);
            }
        }
        
        public static string Addin_TemplateCategory_Name {
            get {
                return ResourceManager.GetString("Addin_TemplateCategory_Name", resourceCulture);
            }
        }
        
        public static string Addin_Templates_NewTemplateDefaultFileName {
            get {
                return ResourceManager.GetString("Addin_Templates_NewTemplateDefaultFileName", resourceCulture);
            }
        }
        
        public static string Addin_TextAnnotations_Name {
            get {
                return ResourceManager.GetString("Addin_TextAnnotations_Name", resourceCulture);
            }
        }
        
        public static string Alarms_AlarmAboveLimitTitle {
            get {
                return ResourceManager.GetString("Alarms_AlarmAboveLimitTitle", resourceCulture);
            }
        }
        
        public static string Alarms_AlarmBelowLimitTitle {
            get {
                return ResourceManager.GetString("Alarms_AlarmBelowLimitTitle", resourceCulture);
            }
        }
        
        public static string Alarms_AlarmIntervalBelowLimitTitle {
            get {
                return ResourceManager.GetString("Alarms_AlarmIntervalBelowLimitTitle", resourceCulture);
            }
        }
        
        public static string Alarms_AlarmIntervalUpperLimitTitle {
            get {
                return ResourceManager.GetString("Alarms_AlarmIntervalUpperLimitTitle", resourceCulture);
            }
        }
        
        public static string Alarms_AtmosphericTemperatureAlarmTitle {
            get {
                return ResourceManager.GetString("Alarms_AtmosphericTemperatureAlarmTitle", resourceCulture);
            }
        }
        
        public static string Alarms_CalculatedHumidityLimitAlarmTitle {
            get {
                return ResourceManager.GetString("Alarms_CalculatedHumidityLimitAlarmTitle", resourceCulture);
            }
        }
        
        public static string Alarms_CalculatedInsulationLimitAlarmTitle {
            get {
                return ResourceManager.GetString("Alarms_CalculatedInsulationLimitAlarmTitle", resourceCulture);
            }
        }
        
        public static string Alarms_IndoorTemperatureInsulationAlarmTitle {
            get {
                return ResourceManager.GetString("Alarms_IndoorTemperatureInsulationAlarmTitle", resourceCulture);
            }
        }
        
        public static string Alarms_InsulationFactorInsulationAlarmTitle {
            get {
                return ResourceManager.GetString("Alarms_InsulationFactorInsulationAlarmTitle", resourceCulture);
            }
        }
        
        public static string Alarms_OutdoorTemperatureInsulationAlarmTitle {
            get {
                return ResourceManager.GetString("Alarms_OutdoorTemperatureInsulationAlarmTitle", resourceCulture);
            }
        }
        
        public static string Alarms_RelativeHumidityAlarmTitle {
            get {
                return ResourceManager.GetString("Alarms_RelativeHumidityAlarmTitle", resourceCulture);
            }
        }
        
        public static string Alarms_RelativeHumidityLimitAlarmTitle {
            get {
                return ResourceManager.GetString("Alarms_RelativeHumidityLimitAlarmTitle", resourceCulture);
            }
        }
        
        public static string App_Name {
            get {
                return ResourceManager.GetString("App_Name", resourceCulture);
            }
        }
        
        public static string BrowseDialogs_AllFiles {
            get {
                return ResourceManager.GetString("BrowseDialogs_AllFiles", resourceCulture);
            }
        }
        
        public static string BrowseDialogs_Image {
            get {
                return ResourceManager.GetString("BrowseDialogs_Image", resourceCulture);
            }
        }
        
        public static string BrowseDialogs_Sequence {
            get {
                return ResourceManager.GetString("BrowseDialogs_Sequence", resourceCulture);
            }
        }
        
        public static string BrowseDialogs_Template {
            get {
                return ResourceManager.GetString("BrowseDialogs_Template", resourceCulture);
            }
        }
        
        public static string Cleanup_Failed {
            get {
                return ResourceManager.GetString("Cleanup_Failed", resourceCulture);
            }
        }
        
        public static string Cleanup_Success {
            get {
                return ResourceManager.GetString("Cleanup_Success", resourceCulture);
            }
        }
        
        public static string ColorDistribution_DigitalDetailEnhancement {
            get {
                return ResourceManager.GetString("ColorDistribution_DigitalDetailEnhancement", resourceCulture);
            }
        }
        
        public static string ColorDistribution_HistogramEqualization {
            get {
                return ResourceManager.GetString("ColorDistribution_HistogramEqualization", resourceCulture);
            }
        }
        
        public static string ColorDistribution_SignalLinear {
            get {
                return ResourceManager.GetString("ColorDistribution_SignalLinear", resourceCulture);
            }
        }
        
        public static string ColorDistribution_TemperatureLinear {
            get {
                return ResourceManager.GetString("ColorDistribution_TemperatureLinear", resourceCulture);
            }
        }
        
        public static string Common_About {
            get {
                return ResourceManager.GetString("Common_About", resourceCulture);
            }
        }
        
        public static string Common_About_LongTip {
            get {
                return ResourceManager.GetString("Common_About_LongTip", resourceCulture);
            }
        }
        
        public static string Common_Above {
            get {
                return ResourceManager.GetString("Common_Above", resourceCulture);
            }
        }
        
        public static string Common_Add {
            get {
                return ResourceManager.GetString("Common_Add", resourceCulture);
            }
        }
        
        public static string Common_Alarm {
            get {
                return ResourceManager.GetString("Common_Alarm", resourceCulture);
            }
        }
        
        public static string Common_Area {
            get {
                return ResourceManager.GetString("Common_Area", resourceCulture);
            }
        }
        
        public static string Common_Average {
            get {
                return ResourceManager.GetString("Common_Average", resourceCulture);
            }
        }
        
        public static string Common_Back {
            get {
                return ResourceManager.GetString("Common_Back", resourceCulture);
            }
        }
        
        public static string Common_Background {
            get {
                return ResourceManager.GetString("Common_Background", resourceCulture);
            }
        }
        
        public static string Common_Below {
            get {
                return ResourceManager.GetString("Common_Below", resourceCulture);
            }
        }
        
        public static string Common_Browse {
            get {
                return ResourceManager.GetString("Common_Browse", resourceCulture);
            }
        }
        
        public static string Common_BuildVersion {
            get {
                return ResourceManager.GetString("Common_BuildVersion", resourceCulture);
            }
        }
        
        public static string Common_Cancel {
            get {
                return ResourceManager.GetString("Common_Cancel", resourceCulture);
            }
        }
        
        public static string Common_CheckForUpdate {
            get {
                return ResourceManager.GetString("Common_CheckForUpdate", resourceCulture);
            }
        }
        
        public static string Common_CheckForUpdate_LongTip {
            get {
                return ResourceManager.GetString("Common_CheckForUpdate_LongTip", resourceCulture);
            }
        }
        
        public static string Common_CheckForUpdate_ShortTip {
            get {
                return ResourceManager.GetString("Common_CheckForUpdate_ShortTip", resourceCulture);
            }
        }
        
        public static string Common_CheckForUpdate_Title {
            get {
                return ResourceManager.GetString("Common_CheckForUpdate_Title", resourceCulture);
            }
        }
        
        public static string Common_Close {
            get {
                return ResourceManager.GetString("Common_Close", resourceCulture);
            }
        }
        
        public static string Common_Color {
            get {
                return ResourceManager.GetString("Common_Color", resourceCulture);
            }
        }
        
        public static string Common_ColorDistribution {
            get {
                return ResourceManager.GetString("Common_ColorDistribution", resourceCulture);
            }
        }
        
        public static string Common_Compass {
            get {
                return ResourceManager.GetString("Common_Compass", resourceCulture);
            }
        }
        
        public static string Common_Compass_East {
            get {
                return ResourceManager.GetString("Common_Compass_East", resourceCulture);
            }
        }
        
        public static string Common_Compass_North {
            get {
                return ResourceManager.GetString("Common_Compass_North", resourceCulture);
            }
        }
        
        public static string Common_Compass_NorthEast {
            get {
                return ResourceManager.GetString("Common_Compass_NorthEast", resourceCulture);
            }
        }
        
        public static string Common_Compass_NorthWest {
            get {
                return ResourceManager.GetString("Common_Compass_NorthWest", resourceCulture);
            }
        }
        
        public static string Common_Compass_South {
            get {
                return ResourceManager.GetString("Common_Compass_South", resourceCulture);
            }
        }
        
        public static string Common_Compass_SouthEast {
            get {
                return ResourceManager.GetString("Common_Compass_SouthEast", resourceCulture);
            }
        }
        
        public static string Common_Compass_SouthWest {
            get {
                return ResourceManager.GetString("Common_Compass_SouthWest", resourceCulture);
            }
        }
        
        public static string Common_Compass_West {
            get {
                return ResourceManager.GetString("Common_Compass_West", resourceCulture);
            }
        }
        
        public static string Common_Copyright {
            get {
                return ResourceManager.GetString("Common_Copyright", resourceCulture);
            }
        }
        
        public static string Common_Create_Default {
            get {
                return ResourceManager.GetString("Common_Create_Default", resourceCulture);
            }
        }
        
        public static string Common_Crop {
            get {
                return ResourceManager.GetString("Common_Crop", resourceCulture);
            }
        }
        
        public static string Common_Crop_Disabled {
            get {
                return ResourceManager.GetString("Common_Crop_Disabled", resourceCulture);
            }
        }
        
        public static string Common_Custom {
            get {
                return ResourceManager.GetString("Common_Custom", resourceCulture);
            }
        }
        
        public static string Common_DefaultMessageTitle {
            get {
                return ResourceManager.GetString("Common_DefaultMessageTitle", resourceCulture);
            }
        }
        
        public static string Common_Delete {
            get {
                return ResourceManager.GetString("Common_Delete", resourceCulture);
            }
        }
        
        public static string Common_Distance {
            get {
                return ResourceManager.GetString("Common_Distance", resourceCulture);
            }
        }
        
        public static string Common_DistanceUnit {
            get {
                return ResourceManager.GetString("Common_DistanceUnit", resourceCulture);
            }
        }
        
        public static string Common_Documentation {
            get {
                return ResourceManager.GetString("Common_Documentation", resourceCulture);
            }
        }
        
        public static string Common_Documentation_LongTip {
            get {
                return ResourceManager.GetString("Common_Documentation_LongTip", resourceCulture);
            }
        }
        
        public static string Common_Documentation_ShortTip {
            get {
                return ResourceManager.GetString("Common_Documentation_ShortTip", resourceCulture);
            }
        }
        
        public static string Common_DontSave {
            get {
                return ResourceManager.GetString("Common_DontSave", resourceCulture);
            }
        }
        
        public static string Common_Emissivity {
            get {
                return ResourceManager.GetString("Common_Emissivity", resourceCulture);
            }
        }
        
        public static string Common_ErrorOccured {
            get {
                return ResourceManager.GetString("Common_ErrorOccured", resourceCulture);
            }
        }
        
        public static string Common_Exit {
            get {
                return ResourceManager.GetString("Common_Exit", resourceCulture);
            }
        }
        
        public static string Common_Explorer_Loading {
            get {
                return ResourceManager.GetString("Common_Explorer_Loading", resourceCulture);
            }
        }
        
        public static string Common_Export {
            get {
                return ResourceManager.GetString("Common_Export", resourceCulture);
            }
        }
        
        public static string Common_File {
            get {
                return ResourceManager.GetString("Common_File", resourceCulture);
            }
        }
        
        public static string Common_FileExists {
            get {
                return ResourceManager.GetString("Common_FileExists", resourceCulture);
            }
        }
        
        public static string Common_FileXInUse {
            get {
                return ResourceManager.GetString("Common_FileXInUse", resourceCulture);
            }
        }
        
        public static string Common_Valvobex_Store {
            get {
                return ResourceManager.GetString("Common_Valvobex_Store", resourceCulture);
            }
        }
        
        public static string Common_Valvobex_Store_LongTip {
            get {
                return ResourceManager.GetString("Common_Valvobex_Store_LongTip", resourceCulture);
            }
        }
        
        public static string Common_Forward {
            get {
                return ResourceManager.GetString("Common_Forward", resourceCulture);
            }
        }
        
        public static string Common_FramesPerSecondShort {
            get {
                return ResourceManager.GetString("Common_FramesPerSecondShort", resourceCulture);
            }
        }
        
        public static string Common_FusionMode_DC {
            get {
                return ResourceManager.GetString("Common_FusionMode_DC", resourceCulture);
            }
        }
        
        public static string Common_FusionMode_MSX {
            get {
                return ResourceManager.GetString("Common_FusionMode_MSX", resourceCulture);
            }
        }
        
        public static string Common_FusionMode_PiP {
            get {
                return ResourceManager.GetString("Common_FusionMode_PiP", resourceCulture);
            }
        }
        
        public static string Common_FusionMode_Thermal {
            get {
                return ResourceManager.GetString("Common_FusionMode_Thermal", resourceCulture);
            }
        }
        
        public static string Common_FusionMode_ThermalBlending {
            get {
                return ResourceManager.GetString("Common_FusionMode_ThermalBlending", resourceCulture);
            }
        }
        
        public static string Common_FusionMode_ThermalFusion {
            get {
                return ResourceManager.GetString("Common_FusionMode_ThermalFusion", resourceCulture);
            }
        }
        
        public static string Common_Generate {
            get {
                return ResourceManager.GetString("Common_Generate", resourceCulture);
            }
        }
        
        public static string Common_Height {
            get {
                return ResourceManager.GetString("Common_Height", resourceCulture);
            }
        }
        
        public static string Common_Help {
            get {
                return ResourceManager.GetString("Common_Help", resourceCulture);
            }
        }
        
        public static string Common_Humidity {
            get {
                return ResourceManager.GetString("Common_Humidity", resourceCulture);
            }
        }
        
        public static string Common_Import {
            get {
                return ResourceManager.GetString("Common_Import", resourceCulture);
            }
        }
        
        public static string Common_IndoorTemperature {
            get {
                return ResourceManager.GetString("Common_IndoorTemperature", resourceCulture);
            }
        }
        
        public static string Common_Insulation {
            get {
                return ResourceManager.GetString("Common_Insulation", resourceCulture);
            }
        }
        
        public static string Common_InsulationFactor {
            get {
                return ResourceManager.GetString("Common_InsulationFactor", resourceCulture);
            }
        }
        
        public static string Common_Interval {
            get {
                return ResourceManager.GetString("Common_Interval", resourceCulture);
            }
        }
        
        public static string Common_InvalidImageType {
            get {
                return ResourceManager.GetString("Common_InvalidImageType", resourceCulture);
            }
        }
        
        public static string Common_InvertedInterval {
            get {
                return ResourceManager.GetString("Common_InvertedInterval", resourceCulture);
            }
        }
        
        public static string Common_Language {
            get {
                return ResourceManager.GetString("Common_Language", resourceCulture);
            }
        }
        
        public static string Common_LatestVersion {
            get {
                return ResourceManager.GetString("Common_LatestVersion", resourceCulture);
            }
        }
        
        public static string Common_Latitude {
            get {
                return ResourceManager.GetString("Common_Latitude", resourceCulture);
            }
        }
        
        public static string Common_Left {
            get {
                return ResourceManager.GetString("Common_Left", resourceCulture);
            }
        }
        
        public static string Common_Length {
            get {
                return ResourceManager.GetString("Common_Length", resourceCulture);
            }
        }
        
        public static string Common_LicenseValidation_Success {
            get {
                return ResourceManager.GetString("Common_LicenseValidation_Success", resourceCulture);
            }
        }
        
        public static string Common_Limit {
            get {
                return ResourceManager.GetString("Common_Limit", resourceCulture);
            }
        }
        
        public static string Common_Location {
            get {
                return ResourceManager.GetString("Common_Location", resourceCulture);
            }
        }
        
        public static string Common_Longitude {
            get {
                return ResourceManager.GetString("Common_Longitude", resourceCulture);
            }
        }
        
        public static string Common_LowerLimit {
            get {
                return ResourceManager.GetString("Common_LowerLimit", resourceCulture);
            }
        }
        
        public static string Common_Max {
            get {
                return ResourceManager.GetString("Common_Max", resourceCulture);
            }
        }
        
        public static string Common_Maximum {
            get {
                return ResourceManager.GetString("Common_Maximum", resourceCulture);
            }
        }
        
        public static string Common_Min {
            get {
                return ResourceManager.GetString("Common_Min", resourceCulture);
            }
        }
        
        public static string Common_Minimum {
            get {
                return ResourceManager.GetString("Common_Minimum", resourceCulture);
            }
        }
        
        public static string Common_MoreInfo {
            get {
                return ResourceManager.GetString("Common_MoreInfo", resourceCulture);
            }
        }
        
        public static string Common_NewVersionAvailable {
            get {
                return ResourceManager.GetString("Common_NewVersionAvailable", resourceCulture);
            }
        }
        
        public static string Common_NewVersionWithNumberAvailable {
            get {
                return ResourceManager.GetString("Common_NewVersionWithNumberAvailable", resourceCulture);
            }
        }
        
        public static string Common_Next {
            get {
                return ResourceManager.GetString("Common_Next", resourceCulture);
            }
        }
        
        public static string Common_NoDocumentation_Found {
            get {
                return ResourceManager.GetString("Common_NoDocumentation_Found", resourceCulture);
            }
        }
        
        public static string Common_NoLicense_Found {
            get {
                return ResourceManager.GetString("Common_NoLicense_Found", resourceCulture);
            }
        }
        
        public static string Common_Off {
            get {
                return ResourceManager.GetString("Common_Off", resourceCulture);
            }
        }
        
        public static string Common_Offline {
            get {
                return ResourceManager.GetString("Common_Offline", resourceCulture);
            }
        }
        
        public static string Common_OfflineDocumentation_LongTip {
            get {
                return ResourceManager.GetString("Common_OfflineDocumentation_LongTip", resourceCulture);
            }
        }
        
        public static string Common_OfflineDocumentation_ShortTip {
            get {
                return ResourceManager.GetString("Common_OfflineDocumentation_ShortTip", resourceCulture);
            }
        }
        
        public static string Common_OK {
            get {
                return ResourceManager.GetString("Common_OK", resourceCulture);
            }
        }
        
        public static string Common_Online {
            get {
                return ResourceManager.GetString("Common_Online", resourceCulture);
            }
        }
        
        public static string Common_OnlineDocumentation_LongTip {
            get {
                return ResourceManager.GetString("Common_OnlineDocumentation_LongTip", resourceCulture);
            }
        }
        
        public static string Common_OnlineDocumentation_ShortTip {
            get {
                return ResourceManager.GetString("Common_OnlineDocumentation_ShortTip", resourceCulture);
            }
        }
        
        public static string Common_Options {
            get {
                return ResourceManager.GetString("Common_Options", resourceCulture);
            }
        }
        
        public static string Common_OutdoorTemperature {
            get {
                return ResourceManager.GetString("Common_OutdoorTemperature", resourceCulture);
            }
        }
        
        public static string Common_OverwriteFile {
            get {
                return ResourceManager.GetString("Common_OverwriteFile", resourceCulture);
            }
        }
        
        public static string Common_Palette {
            get {
                return ResourceManager.GetString("Common_Palette", resourceCulture);
            }
        }
        
        public static string Common_Pause {
            get {
                return ResourceManager.GetString("Common_Pause", resourceCulture);
            }
        }
        
        public static string Common_PickColor {
            get {
                return ResourceManager.GetString("Common_PickColor", resourceCulture);
            }
        }
        
        public static string Common_Pixels {
            get {
                return ResourceManager.GetString("Common_Pixels", resourceCulture);
            }
        }
        
        public static string Common_Play {
            get {
                return ResourceManager.GetString("Common_Play", resourceCulture);
            }
        }
        
        public static string Common_Previous {
            get {
                return ResourceManager.GetString("Common_Previous", resourceCulture);
            }
        }
        
        public static string Common_ReferenceTemperature {
            get {
                return ResourceManager.GetString("Common_ReferenceTemperature", resourceCulture);
            }
        }
        
        public static string Common_ReferenceTemperature_Short {
            get {
                return ResourceManager.GetString("Common_ReferenceTemperature_Short", resourceCulture);
            }
        }
        
        public static string Common_ReflectedApparentTemperature {
            get {
                return ResourceManager.GetString("Common_ReflectedApparentTemperature", resourceCulture);
            }
        }
        
        public static string Common_Remove {
            get {
                return ResourceManager.GetString("Common_Remove", resourceCulture);
            }
        }
        
        public static string Common_Reset {
            get {
                return ResourceManager.GetString("Common_Reset", resourceCulture);
            }
        }
        
        public static string Common_Reset_Crop {
            get {
                return ResourceManager.GetString("Common_Reset_Crop", resourceCulture);
            }
        }
        
        public static string Common_RestartToApplySettings {
            get {
                return ResourceManager.GetString("Common_RestartToApplySettings", resourceCulture);
            }
        }
        
        public static string Common_Save {
            get {
                return ResourceManager.GetString("Common_Save", resourceCulture);
            }
        }
        
        public static string Common_Save_FileIsLockedCancelled {
            get {
                return ResourceManager.GetString("Common_Save_FileIsLockedCancelled", resourceCulture);
            }
        }
        
        public static string Common_Save_FileReadonlyCancelled {
            get {
                return ResourceManager.GetString("Common_Save_FileReadonlyCancelled", resourceCulture);
            }
        }
        
        public static string Common_SaveAndCloseAllApps {
            get {
                return ResourceManager.GetString("Common_SaveAndCloseAllApps", resourceCulture);
            }
        }
        
        public static string Common_SaveAs {
            get {
                return ResourceManager.GetString("Common_SaveAs", resourceCulture);
            }
        }
        
        public static string Common_Search {
            get {
                return ResourceManager.GetString("Common_Search", resourceCulture);
            }
        }
        
        public static string Common_SearchingForUpdates {
            get {
                return ResourceManager.GetString("Common_SearchingForUpdates", resourceCulture);
            }
        }
        
        public static string Common_SelectAll {
            get {
                return ResourceManager.GetString("Common_SelectAll", resourceCulture);
            }
        }
        
        public static string Common_Settings {
            get {
                return ResourceManager.GetString("Common_Settings", resourceCulture);
            }
        }
        
        public static string Common_Settings_LongTip {
            get {
                return ResourceManager.GetString("Common_Settings_LongTip", resourceCulture);
            }
        }
        
        public static string Common_ShowHide {
            get {
                return ResourceManager.GetString("Common_ShowHide", resourceCulture);
            }
        }
        
        public static string Common_ShowLicenseInfo {
            get {
                return ResourceManager.GetString("Common_ShowLicenseInfo", resourceCulture);
            }
        }
        
        public static string Common_ShowLicenseInfo_LongTip {
            get {
                return ResourceManager.GetString("Common_ShowLicenseInfo_LongTip", resourceCulture);
            }
        }
        
        public static string Common_ShowLicenseInfo_ShortTip {
            get {
                return ResourceManager.GetString("Common_ShowLicenseInfo_ShortTip", resourceCulture);
            }
        }
        
        public static string Common_Sketch {
            get {
                return ResourceManager.GetString("Common_Sketch", resourceCulture);
            }
        }
        
        public static string Common_SortTooltip {
            get {
                return ResourceManager.GetString("Common_SortTooltip", resourceCulture);
            }
        }
        
        public static string Common_Stop {
            get {
                return ResourceManager.GetString("Common_Stop", resourceCulture);
            }
        }
        
        public static string Common_Support_Center {
            get {
                return ResourceManager.GetString("Common_Support_Center", resourceCulture);
            }
        }
        
        public static string Common_Support_Center_LongTip {
            get {
                return ResourceManager.GetString("Common_Support_Center_LongTip", resourceCulture);
            }
        }
        
        public static string Common_Temperature {
            get {
                return ResourceManager.GetString("Common_Temperature", resourceCulture);
            }
        }
        
        public static string Common_TemperatureUnit {
            get {
                return ResourceManager.GetString("Common_TemperatureUnit", resourceCulture);
            }
        }
        
        public static string Common_Thermal_Or_Visual_Image {
            get {
                return ResourceManager.GetString("Common_Thermal_Or_Visual_Image", resourceCulture);
            }
        }
        
        public static string Common_Threshold {
            get {
                return ResourceManager.GetString("Common_Threshold", resourceCulture);
            }
        }
        
        public static string Common_Top {
            get {
                return ResourceManager.GetString("Common_Top", resourceCulture);
            }
        }
        
        public static string Common_Units_Distance {
            get {
                return ResourceManager.GetString("Common_Units_Distance", resourceCulture);
            }
        }
        
        public static string Common_Units_Temperature {
            get {
                return ResourceManager.GetString("Common_Units_Temperature", resourceCulture);
            }
        }
        
        public static string Common_UnsavedChanges_Header {
            get {
                return ResourceManager.GetString("Common_UnsavedChanges_Header", resourceCulture);
            }
        }
        
        public static string Common_UnsavedChanges_Message {
            get {
                return ResourceManager.GetString("Common_UnsavedChanges_Message", resourceCulture);
            }
        }
        
        public static string Common_Up {
            get {
                return ResourceManager.GetString("Common_Up", resourceCulture);
            }
        }
        
        public static string Common_Update {
            get {
                return ResourceManager.GetString("Common_Update", resourceCulture);
            }
        }
        
        public static string Common_UpdateAvailable {
            get {
                return ResourceManager.GetString("Common_UpdateAvailable", resourceCulture);
            }
        }
        
        public static string Common_UpdateConnectionError {
            get {
                return ResourceManager.GetString("Common_UpdateConnectionError", resourceCulture);
            }
        }
        
        public static string Common_UpdateError {
            get {
                return ResourceManager.GetString("Common_UpdateError", resourceCulture);
            }
        }
        
        public static string Common_UpperLimit {
            get {
                return ResourceManager.GetString("Common_UpperLimit", resourceCulture);
            }
        }
        
        public static string Common_ValidateLicense {
            get {
                return ResourceManager.GetString("Common_ValidateLicense", resourceCulture);
            }
        }
        
        public static string Common_ValidateLicense_LongTip {
            get {
                return ResourceManager.GetString("Common_ValidateLicense_LongTip", resourceCulture);
            }
        }
        
        public static string Common_ValidateLicense_ShortTip {
            get {
                return ResourceManager.GetString("Common_ValidateLicense_ShortTip", resourceCulture);
            }
        }
        
        public static string Common_Version {
            get {
                return ResourceManager.GetString("Common_Version", resourceCulture);
            }
        }
        
        public static string Common_Width {
            get {
                return ResourceManager.GetString("Common_Width", resourceCulture);
            }
        }
        
        public static string ContextMenu_AddImage {
            get {
                return ResourceManager.GetString("ContextMenu_AddImage", resourceCulture);
            }
        }
        
        public static string ContextMenu_DeleteImage {
            get {
                return ResourceManager.GetString("ContextMenu_DeleteImage", resourceCulture);
            }
        }
        
        public static string ContextMenu_EditImage {
            get {
                return ResourceManager.GetString("ContextMenu_EditImage", resourceCulture);
            }
        }
        
        public static string ContextMenu_ReplaceImage {
            get {
                return ResourceManager.GetString("ContextMenu_ReplaceImage", resourceCulture);
            }
        }
        
        public static string ContextMenu_ResizeImage {
            get {
                return ResourceManager.GetString("ContextMenu_ResizeImage", resourceCulture);
            }
        }
        
        public static string Data_Title_DC {
            get {
                return ResourceManager.GetString("Data_Title_DC", resourceCulture);
            }
        }
        
        public static string Data_Title_Hint {
            get {
                return ResourceManager.GetString("Data_Title_Hint", resourceCulture);
            }
        }
        
        public static string Data_Title_IR {
            get {
                return ResourceManager.GetString("Data_Title_IR", resourceCulture);
            }
        }
        
        public static string Data_Title_Label {
            get {
                return ResourceManager.GetString("Data_Title_Label", resourceCulture);
            }
        }
        
        public static string Data_Title_Summary {
            get {
                return ResourceManager.GetString("Data_Title_Summary", resourceCulture);
            }
        }
        
        public static string Data_Title_Table {
            get {
                return ResourceManager.GetString("Data_Title_Table", resourceCulture);
            }
        }
        
        public static string Data_Title_Value {
            get {
                return ResourceManager.GetString("Data_Title_Value", resourceCulture);
            }
        }
        
        public static string Dialog_About_Atlas_Version {
            get {
                return ResourceManager.GetString("Dialog_About_Atlas_Version", resourceCulture);
            }
        }
        
        public static string Dialog_About_Report_Studio {
            get {
                return ResourceManager.GetString("Dialog_About_Report_Studio", resourceCulture);
            }
        }
        
        public static string Dialog_About_WordAddIn {
            get {
                return ResourceManager.GetString("Dialog_About_WordAddIn", resourceCulture);
            }
        }
        
        public static string Dialog_Choose_Collection_Fields {
            get {
                return ResourceManager.GetString("Dialog_Choose_Collection_Fields", resourceCulture);
            }
        }
        
        public static string Dialog_Choose_Field {
            get {
                return ResourceManager.GetString("Dialog_Choose_Field", resourceCulture);
            }
        }
        
        public static string Dialog_Choose_Reference {
            get {
                return ResourceManager.GetString("Dialog_Choose_Reference", resourceCulture);
            }
        }
        
        public static string Dialog_Choose_Summary_Fields {
            get {
                return ResourceManager.GetString("Dialog_Choose_Summary_Fields", resourceCulture);
            }
        }
        
        public static string Dialog_CreateCondition_Title {
            get {
                return ResourceManager.GetString("Dialog_CreateCondition_Title", resourceCulture);
            }
        }
        
        public static string Dialog_CreateFormula_Title {
            get {
                return ResourceManager.GetString("Dialog_CreateFormula_Title", resourceCulture);
            }
        }
        
        public static string Dialog_CreateIfStatement_Title {
            get {
                return ResourceManager.GetString("Dialog_CreateIfStatement_Title", resourceCulture);
            }
        }
        
        public static string Dialog_EditFormula_Title {
            get {
                return ResourceManager.GetString("Dialog_EditFormula_Title", resourceCulture);
            }
        }
        
        public static string Dialog_ValvobexSupportCenter_Title {
            get {
                return ResourceManager.GetString("Dialog_ValvobexSupportCenter_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Insert_Report_Properties {
            get {
                return ResourceManager.GetString("Dialog_Insert_Report_Properties", resourceCulture);
            }
        }
        
        public static string Dialog_Insert_Template_Part {
            get {
                return ResourceManager.GetString("Dialog_Insert_Template_Part", resourceCulture);
            }
        }
        
        public static string Dialog_Report_Studio_Version {
            get {
                return ResourceManager.GetString("Dialog_Report_Studio_Version", resourceCulture);
            }
        }
        
        public static string Dialog_Select_Template_Categories {
            get {
                return ResourceManager.GetString("Dialog_Select_Template_Categories", resourceCulture);
            }
        }
        
        public static string Dialog_Select_Units {
            get {
                return ResourceManager.GetString("Dialog_Select_Units", resourceCulture);
            }
        }
        
        public static string Dialog_Toolbar_Version {
            get {
                return ResourceManager.GetString("Dialog_Toolbar_Version", resourceCulture);
            }
        }
        
        public static string Editing_AddBox {
            get {
                return ResourceManager.GetString("Editing_AddBox", resourceCulture);
            }
        }
        
        public static string Editing_AddDelta {
            get {
                return ResourceManager.GetString("Editing_AddDelta", resourceCulture);
            }
        }
        
        public static string Editing_AddEllipse {
            get {
                return ResourceManager.GetString("Editing_AddEllipse", resourceCulture);
            }
        }
        
        public static string Editing_AddLine {
            get {
                return ResourceManager.GetString("Editing_AddLine", resourceCulture);
            }
        }
        
        public static string Editing_AddSpot {
            get {
                return ResourceManager.GetString("Editing_AddSpot", resourceCulture);
            }
        }
        
        public static string Editing_AdjustThermalPhotoBalance {
            get {
                return ResourceManager.GetString("Editing_AdjustThermalPhotoBalance", resourceCulture);
            }
        }
        
        public static string Editing_Alpha {
            get {
                return ResourceManager.GetString("Editing_Alpha", resourceCulture);
            }
        }
        
        public static string Editing_AutoAdjustRegion_ToolTip {
            get {
                return ResourceManager.GetString("Editing_AutoAdjustRegion_ToolTip", resourceCulture);
            }
        }
        
        public static string Editing_CalculatedLimit {
            get {
                return ResourceManager.GetString("Editing_CalculatedLimit", resourceCulture);
            }
        }
        
        public static string Editing_CannotInsertAtSelection {
            get {
                return ResourceManager.GetString("Editing_CannotInsertAtSelection", resourceCulture);
            }
        }
        
        public static string Editing_CannotPasteDataIntoNonData {
            get {
                return ResourceManager.GetString("Editing_CannotPasteDataIntoNonData", resourceCulture);
            }
        }
        
        public static string Editing_CannotPasteMixDataNonData {
            get {
                return ResourceManager.GetString("Editing_CannotPasteMixDataNonData", resourceCulture);
            }
        }
        
        public static string Editing_CannotPasteSummaryIntoDataTemplatePart {
            get {
                return ResourceManager.GetString("Editing_CannotPasteSummaryIntoDataTemplatePart", resourceCulture);
            }
        }
        
        public static string Editing_CannotPasteTemplatePartsBorders {
            get {
                return ResourceManager.GetString("Editing_CannotPasteTemplatePartsBorders", resourceCulture);
            }
        }
        
        public static string Editing_Colorization_AboveAlarm {
            get {
                return ResourceManager.GetString("Editing_Colorization_AboveAlarm", resourceCulture);
            }
        }
        
        public static string Editing_Colorization_BelowAlarm {
            get {
                return ResourceManager.GetString("Editing_Colorization_BelowAlarm", resourceCulture);
            }
        }
        
        public static string Editing_Colorization_CustomAlarm {
            get {
                return ResourceManager.GetString("Editing_Colorization_CustomAlarm", resourceCulture);
            }
        }
        
        public static string Editing_Colorization_HumidityAlarm {
            get {
                return ResourceManager.GetString("Editing_Colorization_HumidityAlarm", resourceCulture);
            }
        }
        
        public static string Editing_Colorization_InsulationAlarm {
            get {
                return ResourceManager.GetString("Editing_Colorization_InsulationAlarm", resourceCulture);
            }
        }
        
        public static string Editing_Colorization_IntervalAlarm {
            get {
                return ResourceManager.GetString("Editing_Colorization_IntervalAlarm", resourceCulture);
            }
        }
        
        public static string Editing_CopyContentControlInsteadOfPicture {
            get {
                return ResourceManager.GetString("Editing_CopyContentControlInsteadOfPicture", resourceCulture);
            }
        }
        
        public static string Editing_CustomMode {
            get {
                return ResourceManager.GetString("Editing_CustomMode", resourceCulture);
            }
        }
        
        public static string Editing_ExportToCSV {
            get {
                return ResourceManager.GetString("Editing_ExportToCSV", resourceCulture);
            }
        }
        
        public static string Editing_Grayscale {
            get {
                return ResourceManager.GetString("Editing_Grayscale", resourceCulture);
            }
        }
        
        public static string Editing_HandTooltip {
            get {
                return ResourceManager.GetString("Editing_HandTooltip", resourceCulture);
            }
        }
        
        public static string Editing_Info_AtmosphericTemp {
            get {
                return ResourceManager.GetString("Editing_Info_AtmosphericTemp", resourceCulture);
            }
        }
        
        public static string Editing_Info_AverageShort {
            get {
                return ResourceManager.GetString("Editing_Info_AverageShort", resourceCulture);
            }
        }
        
        public static string Editing_Info_CameraLens {
            get {
                return ResourceManager.GetString("Editing_Info_CameraLens", resourceCulture);
            }
        }
        
        public static string Editing_Info_CameraModel {
            get {
                return ResourceManager.GetString("Editing_Info_CameraModel", resourceCulture);
            }
        }
        
        public static string Editing_Info_CameraSerialNumber {
            get {
                return ResourceManager.GetString("Editing_Info_CameraSerialNumber", resourceCulture);
            }
        }
        
        public static string Editing_Info_CloseDeltaSettings {
            get {
                return ResourceManager.GetString("Editing_Info_CloseDeltaSettings", resourceCulture);
            }
        }
        
        public static string Editing_Info_CreatedDateTime {
            get {
                return ResourceManager.GetString("Editing_Info_CreatedDateTime", resourceCulture);
            }
        }
        
        public static string Editing_Info_DeleteDelta {
            get {
                return ResourceManager.GetString("Editing_Info_DeleteDelta", resourceCulture);
            }
        }
        
        public static string Editing_Info_DeltaSettings {
            get {
                return ResourceManager.GetString("Editing_Info_DeltaSettings", resourceCulture);
            }
        }
        
        public static string Editing_Info_Distance {
            get {
                return ResourceManager.GetString("Editing_Info_Distance", resourceCulture);
            }
        }
        
        public static string Editing_Info_EditDelta {
            get {
                return ResourceManager.GetString("Editing_Info_EditDelta", resourceCulture);
            }
        }
        
        public static string Editing_Info_Emissivity {
            get {
                return ResourceManager.GetString("Editing_Info_Emissivity", resourceCulture);
            }
        }
        
        public static string Editing_Info_ExternalOpticsTemp {
            get {
                return ResourceManager.GetString("Editing_Info_ExternalOpticsTemp", resourceCulture);
            }
        }
        
        public static string Editing_Info_ExternalOpticsTransmission {
            get {
                return ResourceManager.GetString("Editing_Info_ExternalOpticsTransmission", resourceCulture);
            }
        }
        
        public static string Editing_Info_FileSize {
            get {
                return ResourceManager.GetString("Editing_Info_FileSize", resourceCulture);
            }
        }
        
        public static string Editing_Info_Geolocation {
            get {
                return ResourceManager.GetString("Editing_Info_Geolocation", resourceCulture);
            }
        }
        
        public static string Editing_Info_GeolocationCompass {
            get {
                return ResourceManager.GetString("Editing_Info_GeolocationCompass", resourceCulture);
            }
        }
        
        public static string Editing_Info_GeolocationLocation {
            get {
                return ResourceManager.GetString("Editing_Info_GeolocationLocation", resourceCulture);
            }
        }
        
        public static string Editing_Info_ImageAverage {
            get {
                return ResourceManager.GetString("Editing_Info_ImageAverage", resourceCulture);
            }
        }
        
        public static string Editing_Info_ImageInformation {
            get {
                return ResourceManager.GetString("Editing_Info_ImageInformation", resourceCulture);
            }
        }
        
        public static string Editing_Info_ImageMax {
            get {
                return ResourceManager.GetString("Editing_Info_ImageMax", resourceCulture);
            }
        }
        
        public static string Editing_Info_ImageMin {
            get {
                return ResourceManager.GetString("Editing_Info_ImageMin", resourceCulture);
            }
        }
        
        public static string Editing_Info_ImageRange {
            get {
                return ResourceManager.GetString("Editing_Info_ImageRange", resourceCulture);
            }
        }
        
        public static string Editing_Info_ImageRangeFormat {
            get {
                return ResourceManager.GetString("Editing_Info_ImageRangeFormat", resourceCulture);
            }
        }
        
        public static string Editing_Info_ImageResolution {
            get {
                return ResourceManager.GetString("Editing_Info_ImageResolution", resourceCulture);
            }
        }
        
        public static string Editing_Info_Measurements {
            get {
                return ResourceManager.GetString("Editing_Info_Measurements", resourceCulture);
            }
        }
        
        public static string Editing_Info_Meterlinks {
            get {
                return ResourceManager.GetString("Editing_Info_Meterlinks", resourceCulture);
            }
        }
        
        public static string Editing_Info_ModifiedDateTime {
            get {
                return ResourceManager.GetString("Editing_Info_ModifiedDateTime", resourceCulture);
            }
        }
        
        public static string Editing_Info_Note {
            get {
                return ResourceManager.GetString("Editing_Info_Note", resourceCulture);
            }
        }
        
        public static string Editing_Info_Parameters {
            get {
                return ResourceManager.GetString("Editing_Info_Parameters", resourceCulture);
            }
        }
        
        public static string Editing_Info_ReflectedTemp {
            get {
                return ResourceManager.GetString("Editing_Info_ReflectedTemp", resourceCulture);
            }
        }
        
        public static string Editing_Info_RelativeHumidity {
            get {
                return ResourceManager.GetString("Editing_Info_RelativeHumidity", resourceCulture);
            }
        }
        
        public static string Editing_Info_RelativeHumidityLimit {
            get {
                return ResourceManager.GetString("Editing_Info_RelativeHumidityLimit", resourceCulture);
            }
        }
        
        public static string Editing_Info_Sequence {
            get {
                return ResourceManager.GetString("Editing_Info_Sequence", resourceCulture);
            }
        }
        
        public static string Editing_Info_SequenceDuration {
            get {
                return ResourceManager.GetString("Editing_Info_SequenceDuration", resourceCulture);
            }
        }
        
        public static string Editing_Info_SequenceFps {
            get {
                return ResourceManager.GetString("Editing_Info_SequenceFps", resourceCulture);
            }
        }
        
        public static string Editing_Info_ShowAll {
            get {
                return ResourceManager.GetString("Editing_Info_ShowAll", resourceCulture);
            }
        }
        
        public static string Editing_Info_ShowLess {
            get {
                return ResourceManager.GetString("Editing_Info_ShowLess", resourceCulture);
            }
        }
        
        public static string Editing_Info_TextAnnotationLabel {
            get {
                return ResourceManager.GetString("Editing_Info_TextAnnotationLabel", resourceCulture);
            }
        }
        
        public static string Editing_Info_TextAnnotations {
            get {
                return ResourceManager.GetString("Editing_Info_TextAnnotations", resourceCulture);
            }
        }
        
        public static string Editing_Info_TextAnnotationsAdd {
            get {
                return ResourceManager.GetString("Editing_Info_TextAnnotationsAdd", resourceCulture);
            }
        }
        
        public static string Editing_Info_TextAnnotationsEdit {
            get {
                return ResourceManager.GetString("Editing_Info_TextAnnotationsEdit", resourceCulture);
            }
        }
        
        public static string Editing_Info_TextAnnotationsRemove {
            get {
                return ResourceManager.GetString("Editing_Info_TextAnnotationsRemove", resourceCulture);
            }
        }
        
        public static string Editing_Info_TextAnnotationValue {
            get {
                return ResourceManager.GetString("Editing_Info_TextAnnotationValue", resourceCulture);
            }
        }
        
        public static string Editing_Info_ThermalResolution {
            get {
                return ResourceManager.GetString("Editing_Info_ThermalResolution", resourceCulture);
            }
        }
        
        public static string Editing_Info_VoiceAnnotation {
            get {
                return ResourceManager.GetString("Editing_Info_VoiceAnnotation", resourceCulture);
            }
        }
        
        public static string Editing_LocalMinMaxMarkers {
            get {
                return ResourceManager.GetString("Editing_LocalMinMaxMarkers", resourceCulture);
            }
        }
        
        public static string Editing_LocalParameters {
            get {
                return ResourceManager.GetString("Editing_LocalParameters", resourceCulture);
            }
        }
        
        public static string Editing_Markers {
            get {
                return ResourceManager.GetString("Editing_Markers", resourceCulture);
            }
        }
        
        public static string Editing_Plot {
            get {
                return ResourceManager.GetString("Editing_Plot", resourceCulture);
            }
        }
        
        public static string Editing_Profile {
            get {
                return ResourceManager.GetString("Editing_Profile", resourceCulture);
            }
        }
        
        public static string Editing_Profile_LineLabel {
            get {
                return ResourceManager.GetString("Editing_Profile_LineLabel", resourceCulture);
            }
        }
        
        public static string Editing_Properties {
            get {
                return ResourceManager.GetString("Editing_Properties", resourceCulture);
            }
        }
        
        public static string Editing_RemovedXPastedObjectsWithoutAssignment {
            get {
                return ResourceManager.GetString("Editing_RemovedXPastedObjectsWithoutAssignment", resourceCulture);
            }
        }
        
        public static string Editing_Rotate_LeftTooltip {
            get {
                return ResourceManager.GetString("Editing_Rotate_LeftTooltip", resourceCulture);
            }
        }
        
        public static string Editing_Rotate_RightTooltip {
            get {
                return ResourceManager.GetString("Editing_Rotate_RightTooltip", resourceCulture);
            }
        }
        
        public static string Editing_Rotate_Tooltip {
            get {
                return ResourceManager.GetString("Editing_Rotate_Tooltip", resourceCulture);
            }
        }
        
        public static string Editing_Selection {
            get {
                return ResourceManager.GetString("Editing_Selection", resourceCulture);
            }
        }
        
        public static string Editing_UseLocalParameters {
            get {
                return ResourceManager.GetString("Editing_UseLocalParameters", resourceCulture);
            }
        }
        
        public static string Editing_Zoom_FitToScreen {
            get {
                return ResourceManager.GetString("Editing_Zoom_FitToScreen", resourceCulture);
            }
        }
        
        public static string Editing_Zoom_OriginalSize {
            get {
                return ResourceManager.GetString("Editing_Zoom_OriginalSize", resourceCulture);
            }
        }
        
        public static string Editing_Zoom_PresetsTooltip {
            get {
                return ResourceManager.GetString("Editing_Zoom_PresetsTooltip", resourceCulture);
            }
        }
        
        public static string Editing_Zoom_Tooltip {
            get {
                return ResourceManager.GetString("Editing_Zoom_Tooltip", resourceCulture);
            }
        }
        
        public static string Editing_Zoom_ZoomInTooltip {
            get {
                return ResourceManager.GetString("Editing_Zoom_ZoomInTooltip", resourceCulture);
            }
        }
        
        public static string Editing_Zoom_ZoomOutTooltip {
            get {
                return ResourceManager.GetString("Editing_Zoom_ZoomOutTooltip", resourceCulture);
            }
        }
        
        public static string Editor_Sequence_AdjustPlaybackSpeed {
            get {
                return ResourceManager.GetString("Editor_Sequence_AdjustPlaybackSpeed", resourceCulture);
            }
        }
        
        public static string Editor_Sequence_NextFrame {
            get {
                return ResourceManager.GetString("Editor_Sequence_NextFrame", resourceCulture);
            }
        }
        
        public static string Editor_Sequence_PreviousFrame {
            get {
                return ResourceManager.GetString("Editor_Sequence_PreviousFrame", resourceCulture);
            }
        }
        
        public static string Editor_Sequence_Repeat {
            get {
                return ResourceManager.GetString("Editor_Sequence_Repeat", resourceCulture);
            }
        }
        
        public static string Editor_Sequence_SaveSnapshot {
            get {
                return ResourceManager.GetString("Editor_Sequence_SaveSnapshot", resourceCulture);
            }
        }
        
        public static string Explorer_AddAllImages {
            get {
                return ResourceManager.GetString("Explorer_AddAllImages", resourceCulture);
            }
        }
        
        public static string Explorer_AddedXToFavorites {
            get {
                return ResourceManager.GetString("Explorer_AddedXToFavorites", resourceCulture);
            }
        }
        
        public static string Explorer_AddSelectedImages {
            get {
                return ResourceManager.GetString("Explorer_AddSelectedImages", resourceCulture);
            }
        }
        
        public static string Explorer_AddToFavorites {
            get {
                return ResourceManager.GetString("Explorer_AddToFavorites", resourceCulture);
            }
        }
        
        public static string Explorer_CannotCutXInUse {
            get {
                return ResourceManager.GetString("Explorer_CannotCutXInUse", resourceCulture);
            }
        }
        
        public static string Explorer_CannotCutXNotExisting {
            get {
                return ResourceManager.GetString("Explorer_CannotCutXNotExisting", resourceCulture);
            }
        }
        
        public static string Explorer_ContextMenu_Compress {
            get {
                return ResourceManager.GetString("Explorer_ContextMenu_Compress", resourceCulture);
            }
        }
        
        public static string Explorer_ContextMenu_Copy {
            get {
                return ResourceManager.GetString("Explorer_ContextMenu_Copy", resourceCulture);
            }
        }
        
        public static string Explorer_ContextMenu_Cut {
            get {
                return ResourceManager.GetString("Explorer_ContextMenu_Cut", resourceCulture);
            }
        }
        
        public static string Explorer_ContextMenu_Delete {
            get {
                return ResourceManager.GetString("Explorer_ContextMenu_Delete", resourceCulture);
            }
        }
        
        public static string Explorer_ContextMenu_Edit {
            get {
                return ResourceManager.GetString("Explorer_ContextMenu_Edit", resourceCulture);
            }
        }
        
        public static string Explorer_ContextMenu_Open {
            get {
                return ResourceManager.GetString("Explorer_ContextMenu_Open", resourceCulture);
            }
        }
        
        public static string Explorer_ContextMenu_OpenContainingFolder {
            get {
                return ResourceManager.GetString("Explorer_ContextMenu_OpenContainingFolder", resourceCulture);
            }
        }
        
        public static string Explorer_ContextMenu_OpenWith {
            get {
                return ResourceManager.GetString("Explorer_ContextMenu_OpenWith", resourceCulture);
            }
        }
        
        public static string Explorer_ContextMenu_Paste {
            get {
                return ResourceManager.GetString("Explorer_ContextMenu_Paste", resourceCulture);
            }
        }
        
        public static string Explorer_ContextMenu_Preview {
            get {
                return ResourceManager.GetString("Explorer_ContextMenu_Preview", resourceCulture);
            }
        }
        
        public static string Explorer_ContextMenu_Rename {
            get {
                return ResourceManager.GetString("Explorer_ContextMenu_Rename", resourceCulture);
            }
        }
        
        public static string Explorer_Delete_FailedToDeleteFileX {
            get {
                return ResourceManager.GetString("Explorer_Delete_FailedToDeleteFileX", resourceCulture);
            }
        }
        
        public static string Explorer_Delete_FailedToDeleteXFiles {
            get {
                return ResourceManager.GetString("Explorer_Delete_FailedToDeleteXFiles", resourceCulture);
            }
        }
        
        public static string Explorer_Delete_Title {
            get {
                return ResourceManager.GetString("Explorer_Delete_Title", resourceCulture);
            }
        }
        
        public static string Explorer_DeviceXNotReady {
            get {
                return ResourceManager.GetString("Explorer_DeviceXNotReady", resourceCulture);
            }
        }
        
        public static string Explorer_File_Copied {
            get {
                return ResourceManager.GetString("Explorer_File_Copied", resourceCulture);
            }
        }
        
        public static string Explorer_FolderXUnauthorized {
            get {
                return ResourceManager.GetString("Explorer_FolderXUnauthorized", resourceCulture);
            }
        }
        
        public static string Explorer_LargeIcons {
            get {
                return ResourceManager.GetString("Explorer_LargeIcons", resourceCulture);
            }
        }
        
        public static string Explorer_PredefinedFolder_Cloud {
            get {
                return ResourceManager.GetString("Explorer_PredefinedFolder_Cloud", resourceCulture);
            }
        }
        
        public static string Explorer_PredefinedFolder_Computer {
            get {
                return ResourceManager.GetString("Explorer_PredefinedFolder_Computer", resourceCulture);
            }
        }
        
        public static string Explorer_PredefinedFolder_Desktop {
            get {
                return ResourceManager.GetString("Explorer_PredefinedFolder_Desktop", resourceCulture);
            }
        }
        
        public static string Explorer_PredefinedFolder_Favorites {
            get {
                return ResourceManager.GetString("Explorer_PredefinedFolder_Favorites", resourceCulture);
            }
        }
        
        public static string Explorer_PredefinedFolder_Network {
            get {
                return ResourceManager.GetString("Explorer_PredefinedFolder_Network", resourceCulture);
            }
        }
        
        public static string Explorer_PredefinedFolder_QuickAccess {
            get {
                return ResourceManager.GetString("Explorer_PredefinedFolder_QuickAccess", resourceCulture);
            }
        }
        
        public static string Explorer_PredefinedFolder_Recent {
            get {
                return ResourceManager.GetString("Explorer_PredefinedFolder_Recent", resourceCulture);
            }
        }
        
        public static string Explorer_RemovedXFromFavorites {
            get {
                return ResourceManager.GetString("Explorer_RemovedXFromFavorites", resourceCulture);
            }
        }
        
        public static string Explorer_RemoveFromFavorites {
            get {
                return ResourceManager.GetString("Explorer_RemoveFromFavorites", resourceCulture);
            }
        }
        
        public static string Explorer_Rename_Failed {
            get {
                return ResourceManager.GetString("Explorer_Rename_Failed", resourceCulture);
            }
        }
        
        public static string Explorer_Rename_Message {
            get {
                return ResourceManager.GetString("Explorer_Rename_Message", resourceCulture);
            }
        }
        
        public static string Explorer_Rename_Title {
            get {
                return ResourceManager.GetString("Explorer_Rename_Title", resourceCulture);
            }
        }
        
        public static string Explorer_SelectAllImages {
            get {
                return ResourceManager.GetString("Explorer_SelectAllImages", resourceCulture);
            }
        }
        
        public static string Explorer_SmallIcons {
            get {
                return ResourceManager.GetString("Explorer_SmallIcons", resourceCulture);
            }
        }
        
        public static string Explorer_SortByDate {
            get {
                return ResourceManager.GetString("Explorer_SortByDate", resourceCulture);
            }
        }
        
        public static string Explorer_SortByName {
            get {
                return ResourceManager.GetString("Explorer_SortByName", resourceCulture);
            }
        }
        
        public static string ExpressReport_Title {
            get {
                return ResourceManager.GetString("ExpressReport_Title", resourceCulture);
            }
        }
        
        public static string Fields_Alarm_Name {
            get {
                return ResourceManager.GetString("Fields_Alarm_Name", resourceCulture);
            }
        }
        
        public static string Fields_Alarm_Value {
            get {
                return ResourceManager.GetString("Fields_Alarm_Value", resourceCulture);
            }
        }
        
        public static string Fields_AtmosphericTemperature {
            get {
                return ResourceManager.GetString("Fields_AtmosphericTemperature", resourceCulture);
            }
        }
        
        public static string Fields_AtmosphericTransmission {
            get {
                return ResourceManager.GetString("Fields_AtmosphericTransmission", resourceCulture);
            }
        }
        
        public static string Fields_CameraRangeMax {
            get {
                return ResourceManager.GetString("Fields_CameraRangeMax", resourceCulture);
            }
        }
        
        public static string Fields_CameraRangeMin {
            get {
                return ResourceManager.GetString("Fields_CameraRangeMin", resourceCulture);
            }
        }
        
        public static string Fields_CompassData {
            get {
                return ResourceManager.GetString("Fields_CompassData", resourceCulture);
            }
        }
        
        public static string Fields_FieldOfView {
            get {
                return ResourceManager.GetString("Fields_FieldOfView", resourceCulture);
            }
        }
        
        public static string Fields_FileName {
            get {
                return ResourceManager.GetString("Fields_FileName", resourceCulture);
            }
        }
        
        public static string Fields_GpsAltitude {
            get {
                return ResourceManager.GetString("Fields_GpsAltitude", resourceCulture);
            }
        }
        
        public static string Fields_GpsChartDatum {
            get {
                return ResourceManager.GetString("Fields_GpsChartDatum", resourceCulture);
            }
        }
        
        public static string Fields_GpsCoordinates {
            get {
                return ResourceManager.GetString("Fields_GpsCoordinates", resourceCulture);
            }
        }
        
        public static string Fields_GpsCoordinatesSearch {
            get {
                return ResourceManager.GetString("Fields_GpsCoordinatesSearch", resourceCulture);
            }
        }
        
        public static string Fields_GpsLatitude {
            get {
                return ResourceManager.GetString("Fields_GpsLatitude", resourceCulture);
            }
        }
        
        public static string Fields_GpsLongitude {
            get {
                return ResourceManager.GetString("Fields_GpsLongitude", resourceCulture);
            }
        }
        
        public static string Fields_ImageCameraFilter {
            get {
                return ResourceManager.GetString("Fields_ImageCameraFilter", resourceCulture);
            }
        }
        
        public static string Fields_ImageCameraLens {
            get {
                return ResourceManager.GetString("Fields_ImageCameraLens", resourceCulture);
            }
        }
        
        public static string Fields_ImageCameraModel {
            get {
                return ResourceManager.GetString("Fields_ImageCameraModel", resourceCulture);
            }
        }
        
        public static string Fields_ImageCameraSerialNumber {
            get {
                return ResourceManager.GetString("Fields_ImageCameraSerialNumber", resourceCulture);
            }
        }
        
        public static string Fields_ImageDate {
            get {
                return ResourceManager.GetString("Fields_ImageDate", resourceCulture);
            }
        }
        
        public static string Fields_ImageDateAndTime {
            get {
                return ResourceManager.GetString("Fields_ImageDateAndTime", resourceCulture);
            }
        }
        
        public static string Fields_ImageNumber {
            get {
                return ResourceManager.GetString("Fields_ImageNumber", resourceCulture);
            }
        }
        
        public static string Fields_ImagePath {
            get {
                return ResourceManager.GetString("Fields_ImagePath", resourceCulture);
            }
        }
        
        public static string Fields_ImageTime {
            get {
                return ResourceManager.GetString("Fields_ImageTime", resourceCulture);
            }
        }
        
        public static string Fields_ImageTitle {
            get {
                return ResourceManager.GetString("Fields_ImageTitle", resourceCulture);
            }
        }
        
        public static string Fields_Isotherm_AboveLimit {
            get {
                return ResourceManager.GetString("Fields_Isotherm_AboveLimit", resourceCulture);
            }
        }
        
        public static string Fields_Isotherm_BelowLimit {
            get {
                return ResourceManager.GetString("Fields_Isotherm_BelowLimit", resourceCulture);
            }
        }
        
        public static string Fields_Isotherm_IntervalLowerLimit {
            get {
                return ResourceManager.GetString("Fields_Isotherm_IntervalLowerLimit", resourceCulture);
            }
        }
        
        public static string Fields_Isotherm_IntervalUpperLimit {
            get {
                return ResourceManager.GetString("Fields_Isotherm_IntervalUpperLimit", resourceCulture);
            }
        }
        
        public static string Fields_Isotherms_IsothermType {
            get {
                return ResourceManager.GetString("Fields_Isotherms_IsothermType", resourceCulture);
            }
        }
        
        public static string Fields_MaxTemperature {
            get {
                return ResourceManager.GetString("Fields_MaxTemperature", resourceCulture);
            }
        }
        
        public static string Fields_Measurement_Name {
            get {
                return ResourceManager.GetString("Fields_Measurement_Name", resourceCulture);
            }
        }
        
        public static string Fields_Measurement_Temperature {
            get {
                return ResourceManager.GetString("Fields_Measurement_Temperature", resourceCulture);
            }
        }
        
        public static string Fields_Measurement_Value {
            get {
                return ResourceManager.GetString("Fields_Measurement_Value", resourceCulture);
            }
        }
        
        public static string Fields_Meterlink_Precision {
            get {
                return ResourceManager.GetString("Fields_Meterlink_Precision", resourceCulture);
            }
        }
        
        public static string Fields_Meterlink_ReadingName {
            get {
                return ResourceManager.GetString("Fields_Meterlink_ReadingName", resourceCulture);
            }
        }
        
        public static string Fields_Meterlink_ScaledValue {
            get {
                return ResourceManager.GetString("Fields_Meterlink_ScaledValue", resourceCulture);
            }
        }
        
        public static string Fields_Meterlink_ScaleFactor {
            get {
                return ResourceManager.GetString("Fields_Meterlink_ScaleFactor", resourceCulture);
            }
        }
        
        public static string Fields_Meterlink_SensorName {
            get {
                return ResourceManager.GetString("Fields_Meterlink_SensorName", resourceCulture);
            }
        }
        
        public static string Fields_Meterlink_Unit {
            get {
                return ResourceManager.GetString("Fields_Meterlink_Unit", resourceCulture);
            }
        }
        
        public static string Fields_Meterlink_Value {
            get {
                return ResourceManager.GetString("Fields_Meterlink_Value", resourceCulture);
            }
        }
        
        public static string Fields_Meterlink_ValueWithUnit {
            get {
                return ResourceManager.GetString("Fields_Meterlink_ValueWithUnit", resourceCulture);
            }
        }
        
        public static string Fields_MinTemperature {
            get {
                return ResourceManager.GetString("Fields_MinTemperature", resourceCulture);
            }
        }
        
        public static string Fields_NoInformation {
            get {
                return ResourceManager.GetString("Fields_NoInformation", resourceCulture);
            }
        }
        
        public static string Fields_Note {
            get {
                return ResourceManager.GetString("Fields_Note", resourceCulture);
            }
        }
        
        public static string Fields_ObjectDistance {
            get {
                return ResourceManager.GetString("Fields_ObjectDistance", resourceCulture);
            }
        }
        
        public static string Fields_ObjectEmissivity {
            get {
                return ResourceManager.GetString("Fields_ObjectEmissivity", resourceCulture);
            }
        }
        
        public static string Fields_PageNumber {
            get {
                return ResourceManager.GetString("Fields_PageNumber", resourceCulture);
            }
        }
        
        public static string Fields_PixelHeight {
            get {
                return ResourceManager.GetString("Fields_PixelHeight", resourceCulture);
            }
        }
        
        public static string Fields_PixelWidth {
            get {
                return ResourceManager.GetString("Fields_PixelWidth", resourceCulture);
            }
        }
        
        public static string Fields_ReflectedTemperature {
            get {
                return ResourceManager.GetString("Fields_ReflectedTemperature", resourceCulture);
            }
        }
        
        public static string Fields_Spot {
            get {
                return ResourceManager.GetString("Fields_Spot", resourceCulture);
            }
        }
        
        public static string Fields_Spots {
            get {
                return ResourceManager.GetString("Fields_Spots", resourceCulture);
            }
        }
        
        public static string Fields_TextAnnotations_Name {
            get {
                return ResourceManager.GetString("Fields_TextAnnotations_Name", resourceCulture);
            }
        }
        
        public static string Fields_TextAnnotations_Value {
            get {
                return ResourceManager.GetString("Fields_TextAnnotations_Value", resourceCulture);
            }
        }
        
        public static string Fields_TextAnnotations_ValueAsNumber {
            get {
                return ResourceManager.GetString("Fields_TextAnnotations_ValueAsNumber", resourceCulture);
            }
        }
        
        public static string Fields_TextAnnotations_ValueAsText {
            get {
                return ResourceManager.GetString("Fields_TextAnnotations_ValueAsText", resourceCulture);
            }
        }
        
        public static string Fields_ThermalImage {
            get {
                return ResourceManager.GetString("Fields_ThermalImage", resourceCulture);
            }
        }
        
        public static string Fields_UseCustomObjectParameters {
            get {
                return ResourceManager.GetString("Fields_UseCustomObjectParameters", resourceCulture);
            }
        }
        
        public static string Fields_ZoomFactor {
            get {
                return ResourceManager.GetString("Fields_ZoomFactor", resourceCulture);
            }
        }
        
        public static string Formula_FailedToEvaluateExpression {
            get {
                return ResourceManager.GetString("Formula_FailedToEvaluateExpression", resourceCulture);
            }
        }
        
        public static string Formulas_AvailableFormulas {
            get {
                return ResourceManager.GetString("Formulas_AvailableFormulas", resourceCulture);
            }
        }
        
        public static string Formulas_Condition_Color_Auto {
            get {
                return ResourceManager.GetString("Formulas_Condition_Color_Auto", resourceCulture);
            }
        }
        
        public static string Formulas_Condition_ValueIfFalse {
            get {
                return ResourceManager.GetString("Formulas_Condition_ValueIfFalse", resourceCulture);
            }
        }
        
        public static string Formulas_Condition_ValueIfTrue {
            get {
                return ResourceManager.GetString("Formulas_Condition_ValueIfTrue", resourceCulture);
            }
        }
        
        public static string Formulas_ConditionBelow {
            get {
                return ResourceManager.GetString("Formulas_ConditionBelow", resourceCulture);
            }
        }
        
        public static string Formulas_Conditions_Add {
            get {
                return ResourceManager.GetString("Formulas_Conditions_Add", resourceCulture);
            }
        }
        
        public static string Formulas_Create_Short {
            get {
                return ResourceManager.GetString("Formulas_Create_Short", resourceCulture);
            }
        }
        
        public static string Formulas_Create_Tooltip {
            get {
                return ResourceManager.GetString("Formulas_Create_Tooltip", resourceCulture);
            }
        }
        
        public static string Formulas_DefaultFileName {
            get {
                return ResourceManager.GetString("Formulas_DefaultFileName", resourceCulture);
            }
        }
        
        public static string Formulas_Edit_Short {
            get {
                return ResourceManager.GetString("Formulas_Edit_Short", resourceCulture);
            }
        }
        
        public static string Formulas_Edit_Tooltip {
            get {
                return ResourceManager.GetString("Formulas_Edit_Tooltip", resourceCulture);
            }
        }
        
        public static string Formulas_Editor_Backspace {
            get {
                return ResourceManager.GetString("Formulas_Editor_Backspace", resourceCulture);
            }
        }
        
        public static string Formulas_Editor_Expression {
            get {
                return ResourceManager.GetString("Formulas_Editor_Expression", resourceCulture);
            }
        }
        
        public static string Formulas_Editor_Field {
            get {
                return ResourceManager.GetString("Formulas_Editor_Field", resourceCulture);
            }
        }
        
        public static string Formulas_Editor_Label {
            get {
                return ResourceManager.GetString("Formulas_Editor_Label", resourceCulture);
            }
        }
        
        public static string Formulas_Editor_LeftValue {
            get {
                return ResourceManager.GetString("Formulas_Editor_LeftValue", resourceCulture);
            }
        }
        
        public static string Formulas_Editor_Operator {
            get {
                return ResourceManager.GetString("Formulas_Editor_Operator", resourceCulture);
            }
        }
        
        public static string Formulas_Editor_Precision {
            get {
                return ResourceManager.GetString("Formulas_Editor_Precision", resourceCulture);
            }
        }
        
        public static string Formulas_Editor_RightValue {
            get {
                return ResourceManager.GetString("Formulas_Editor_RightValue", resourceCulture);
            }
        }
        
        public static string Formulas_Export {
            get {
                return ResourceManager.GetString("Formulas_Export", resourceCulture);
            }
        }
        
        public static string Formulas_Export_Short {
            get {
                return ResourceManager.GetString("Formulas_Export_Short", resourceCulture);
            }
        }
        
        public static string Formulas_Export_Tooltip {
            get {
                return ResourceManager.GetString("Formulas_Export_Tooltip", resourceCulture);
            }
        }
        
        public static string Formulas_ExportFailed {
            get {
                return ResourceManager.GetString("Formulas_ExportFailed", resourceCulture);
            }
        }
        
        public static string Formulas_ExportSuccess {
            get {
                return ResourceManager.GetString("Formulas_ExportSuccess", resourceCulture);
            }
        }
        
        public static string Formulas_Expression {
            get {
                return ResourceManager.GetString("Formulas_Expression", resourceCulture);
            }
        }
        
        public static string Formulas_FormulaManager {
            get {
                return ResourceManager.GetString("Formulas_FormulaManager", resourceCulture);
            }
        }
        
        public static string Formulas_FreeTextShouldBeInQuotes {
            get {
                return ResourceManager.GetString("Formulas_FreeTextShouldBeInQuotes", resourceCulture);
            }
        }
        
        public static string Formulas_GroupTitle {
            get {
                return ResourceManager.GetString("Formulas_GroupTitle", resourceCulture);
            }
        }
        
        public static string Formulas_Import {
            get {
                return ResourceManager.GetString("Formulas_Import", resourceCulture);
            }
        }
        
        public static string Formulas_Import_Short {
            get {
                return ResourceManager.GetString("Formulas_Import_Short", resourceCulture);
            }
        }
        
        public static string Formulas_Import_Tooltip {
            get {
                return ResourceManager.GetString("Formulas_Import_Tooltip", resourceCulture);
            }
        }
        
        public static string Formulas_ImportFailed {
            get {
                return ResourceManager.GetString("Formulas_ImportFailed", resourceCulture);
            }
        }
        
        public static string Formulas_ImportSuccess {
            get {
                return ResourceManager.GetString("Formulas_ImportSuccess", resourceCulture);
            }
        }
        
        public static string Formulas_Label {
            get {
                return ResourceManager.GetString("Formulas_Label", resourceCulture);
            }
        }
        
        public static string Formulas_Remove_Short {
            get {
                return ResourceManager.GetString("Formulas_Remove_Short", resourceCulture);
            }
        }
        
        public static string Formulas_Remove_Tooltip {
            get {
                return ResourceManager.GetString("Formulas_Remove_Tooltip", resourceCulture);
            }
        }
        
        public static string Formulas_SelectAllFormulas {
            get {
                return ResourceManager.GetString("Formulas_SelectAllFormulas", resourceCulture);
            }
        }
        
        public static string Formulas_SelectField {
            get {
                return ResourceManager.GetString("Formulas_SelectField", resourceCulture);
            }
        }
        
        public static string Formulas_SelectItem {
            get {
                return ResourceManager.GetString("Formulas_SelectItem", resourceCulture);
            }
        }
        
        public static string Formulas_TrueFalseInformation {
            get {
                return ResourceManager.GetString("Formulas_TrueFalseInformation", resourceCulture);
            }
        }
        
        public static string Histogram_Histogram {
            get {
                return ResourceManager.GetString("Histogram_Histogram", resourceCulture);
            }
        }
        
        public static string Import_CreatingOutputDirectory {
            get {
                return ResourceManager.GetString("Import_CreatingOutputDirectory", resourceCulture);
            }
        }
        
        public static string Import_FailedToCreateOutputDirectory {
            get {
                return ResourceManager.GetString("Import_FailedToCreateOutputDirectory", resourceCulture);
            }
        }
        
        public static string Import_FailedToDeleteFilesAfterImportX {
            get {
                return ResourceManager.GetString("Import_FailedToDeleteFilesAfterImportX", resourceCulture);
            }
        }
        
        public static string Import_FailedToImportFile {
            get {
                return ResourceManager.GetString("Import_FailedToImportFile", resourceCulture);
            }
        }
        
        public static string Import_FailedToImportFileX {
            get {
                return ResourceManager.GetString("Import_FailedToImportFileX", resourceCulture);
            }
        }
        
        public static string Import_FilesAlreadyImported {
            get {
                return ResourceManager.GetString("Import_FilesAlreadyImported", resourceCulture);
            }
        }
        
        public static string Import_Import {
            get {
                return ResourceManager.GetString("Import_Import", resourceCulture);
            }
        }
        
        public static string Import_Import_LongTip {
            get {
                return ResourceManager.GetString("Import_Import_LongTip", resourceCulture);
            }
        }
        
        public static string Import_ImportAll {
            get {
                return ResourceManager.GetString("Import_ImportAll", resourceCulture);
            }
        }
        
        public static string Import_ImportAllFolders {
            get {
                return ResourceManager.GetString("Import_ImportAllFolders", resourceCulture);
            }
        }
        
        public static string Import_ImportFolder {
            get {
                return ResourceManager.GetString("Import_ImportFolder", resourceCulture);
            }
        }
        
        public static string Import_ImportFolders {
            get {
                return ResourceManager.GetString("Import_ImportFolders", resourceCulture);
            }
        }
        
        public static string Import_ImportFolderTitle {
            get {
                return ResourceManager.GetString("Import_ImportFolderTitle", resourceCulture);
            }
        }
        
        public static string Import_ImportingFiles {
            get {
                return ResourceManager.GetString("Import_ImportingFiles", resourceCulture);
            }
        }
        
        public static string Import_ImportItem {
            get {
                return ResourceManager.GetString("Import_ImportItem", resourceCulture);
            }
        }
        
        public static string Import_ImportItems {
            get {
                return ResourceManager.GetString("Import_ImportItems", resourceCulture);
            }
        }
        
        public static string Import_ImportSelected {
            get {
                return ResourceManager.GetString("Import_ImportSelected", resourceCulture);
            }
        }
        
        public static string Import_LookingForFilesToImport {
            get {
                return ResourceManager.GetString("Import_LookingForFilesToImport", resourceCulture);
            }
        }
        
        public static string Import_MultipleFoldersSelected {
            get {
                return ResourceManager.GetString("Import_MultipleFoldersSelected", resourceCulture);
            }
        }
        
        public static string Import_NoSourceFound {
            get {
                return ResourceManager.GetString("Import_NoSourceFound", resourceCulture);
            }
        }
        
        public static string Import_SelectImportFolder {
            get {
                return ResourceManager.GetString("Import_SelectImportFolder", resourceCulture);
            }
        }
        
        public static string Import_WindowTitle {
            get {
                return ResourceManager.GetString("Import_WindowTitle", resourceCulture);
            }
        }
        
        public static string Inserting_CameraInfoTableColumnHeader {
            get {
                return ResourceManager.GetString("Inserting_CameraInfoTableColumnHeader", resourceCulture);
            }
        }
        
        public static string Inserting_CameraInfoTableTitle {
            get {
                return ResourceManager.GetString("Inserting_CameraInfoTableTitle", resourceCulture);
            }
        }
        
        public static string Inserting_ConfirmDCInsertion {
            get {
                return ResourceManager.GetString("Inserting_ConfirmDCInsertion", resourceCulture);
            }
        }
        
        public static string Inserting_FileInfoTableColumnHeader {
            get {
                return ResourceManager.GetString("Inserting_FileInfoTableColumnHeader", resourceCulture);
            }
        }
        
        public static string Inserting_FileInfoTableTitle {
            get {
                return ResourceManager.GetString("Inserting_FileInfoTableTitle", resourceCulture);
            }
        }
        
        public static string Inserting_Formulas_AlreadyExists {
            get {
                return ResourceManager.GetString("Inserting_Formulas_AlreadyExists", resourceCulture);
            }
        }
        
        public static string Inserting_Formulas_EmptyExpressionInvalid {
            get {
                return ResourceManager.GetString("Inserting_Formulas_EmptyExpressionInvalid", resourceCulture);
            }
        }
        
        public static string Inserting_Formulas_EmptyTitleInvalid {
            get {
                return ResourceManager.GetString("Inserting_Formulas_EmptyTitleInvalid", resourceCulture);
            }
        }
        
        public static string Inserting_Formulas_ExpressionWarning {
            get {
                return ResourceManager.GetString("Inserting_Formulas_ExpressionWarning", resourceCulture);
            }
        }
        
        public static string Inserting_GeolocationTableColumnHeader {
            get {
                return ResourceManager.GetString("Inserting_GeolocationTableColumnHeader", resourceCulture);
            }
        }
        
        public static string Inserting_GeolocationTableTitle {
            get {
                return ResourceManager.GetString("Inserting_GeolocationTableTitle", resourceCulture);
            }
        }
        
        public static string Inserting_InsertImageBeforeAddingData {
            get {
                return ResourceManager.GetString("Inserting_InsertImageBeforeAddingData", resourceCulture);
            }
        }
        
        public static string Inserting_MeasurementTableColumnHeader {
            get {
                return ResourceManager.GetString("Inserting_MeasurementTableColumnHeader", resourceCulture);
            }
        }
        
        public static string Inserting_MeasurementTableTitle {
            get {
                return ResourceManager.GetString("Inserting_MeasurementTableTitle", resourceCulture);
            }
        }
        
        public static string Inserting_MeterlinksTableColumnHeader {
            get {
                return ResourceManager.GetString("Inserting_MeterlinksTableColumnHeader", resourceCulture);
            }
        }
        
        public static string Inserting_MeterlinksTableTitle {
            get {
                return ResourceManager.GetString("Inserting_MeterlinksTableTitle", resourceCulture);
            }
        }
        
        public static string Inserting_NoIRToReference {
            get {
                return ResourceManager.GetString("Inserting_NoIRToReference", resourceCulture);
            }
        }
        
        public static string Inserting_NotesTableColumnHeader {
            get {
                return ResourceManager.GetString("Inserting_NotesTableColumnHeader", resourceCulture);
            }
        }
        
        public static string Inserting_NotesTableTitle {
            get {
                return ResourceManager.GetString("Inserting_NotesTableTitle", resourceCulture);
            }
        }
        
        public static string Inserting_ParametersTableColumnHeader {
            get {
                return ResourceManager.GetString("Inserting_ParametersTableColumnHeader", resourceCulture);
            }
        }
        
        public static string Inserting_ParametersTableTitle {
            get {
                return ResourceManager.GetString("Inserting_ParametersTableTitle", resourceCulture);
            }
        }
        
        public static string Inserting_PredefinedCollectionsTableColumnHeader {
            get {
                return ResourceManager.GetString("Inserting_PredefinedCollectionsTableColumnHeader", resourceCulture);
            }
        }
        
        public static string Inserting_PredefinedCollectionTableTitle {
            get {
                return ResourceManager.GetString("Inserting_PredefinedCollectionTableTitle", resourceCulture);
            }
        }
        
        public static string Inserting_PredefinedFieldsColumnHeader {
            get {
                return ResourceManager.GetString("Inserting_PredefinedFieldsColumnHeader", resourceCulture);
            }
        }
        
        public static string Inserting_PredefinedFieldsTableTitle {
            get {
                return ResourceManager.GetString("Inserting_PredefinedFieldsTableTitle", resourceCulture);
            }
        }
        
        public static string Inserting_ReportProperties_Default_Author {
            get {
                return ResourceManager.GetString("Inserting_ReportProperties_Default_Author", resourceCulture);
            }
        }
        
        public static string Inserting_ReportProperties_Default_ContactPerson {
            get {
                return ResourceManager.GetString("Inserting_ReportProperties_Default_ContactPerson", resourceCulture);
            }
        }
        
        public static string Inserting_ReportProperties_Default_Customer {
            get {
                return ResourceManager.GetString("Inserting_ReportProperties_Default_Customer", resourceCulture);
            }
        }
        
        public static string Inserting_ReportProperties_Default_Email {
            get {
                return ResourceManager.GetString("Inserting_ReportProperties_Default_Email", resourceCulture);
            }
        }
        
        public static string Inserting_ReportProperties_Default_InspectionDate {
            get {
                return ResourceManager.GetString("Inserting_ReportProperties_Default_InspectionDate", resourceCulture);
            }
        }
        
        public static string Inserting_ReportProperties_Default_Phone {
            get {
                return ResourceManager.GetString("Inserting_ReportProperties_Default_Phone", resourceCulture);
            }
        }
        
        public static string Inserting_ReportProperties_Default_Subject {
            get {
                return ResourceManager.GetString("Inserting_ReportProperties_Default_Subject", resourceCulture);
            }
        }
        
        public static string Inserting_ReportProperties_Default_Thermographer {
            get {
                return ResourceManager.GetString("Inserting_ReportProperties_Default_Thermographer", resourceCulture);
            }
        }
        
        public static string Inserting_ReportProperties_Default_Title {
            get {
                return ResourceManager.GetString("Inserting_ReportProperties_Default_Title", resourceCulture);
            }
        }
        
        public static string Inserting_ReportProperties_NewPropertyName {
            get {
                return ResourceManager.GetString("Inserting_ReportProperties_NewPropertyName", resourceCulture);
            }
        }
        
        public static string Inserting_ReportProperties_NewPropertyValue {
            get {
                return ResourceManager.GetString("Inserting_ReportProperties_NewPropertyValue", resourceCulture);
            }
        }
        
        public static string Inserting_Table_Export_FailedToExportTable {
            get {
                return ResourceManager.GetString("Inserting_Table_Export_FailedToExportTable", resourceCulture);
            }
        }
        
        public static string Inserting_Table_Export_TableExported {
            get {
                return ResourceManager.GetString("Inserting_Table_Export_TableExported", resourceCulture);
            }
        }
        
        public static string Inserting_Table_Import_DefaultFileName {
            get {
                return ResourceManager.GetString("Inserting_Table_Import_DefaultFileName", resourceCulture);
            }
        }
        
        public static string Inserting_Table_Import_InvalidTableFile {
            get {
                return ResourceManager.GetString("Inserting_Table_Import_InvalidTableFile", resourceCulture);
            }
        }
        
        public static string Inserting_Tables_BuiltIn {
            get {
                return ResourceManager.GetString("Inserting_Tables_BuiltIn", resourceCulture);
            }
        }
        
        public static string Inserting_Tables_Custom {
            get {
                return ResourceManager.GetString("Inserting_Tables_Custom", resourceCulture);
            }
        }
        
        public static string Inserting_Tables_TableWithTheNameExists {
            get {
                return ResourceManager.GetString("Inserting_Tables_TableWithTheNameExists", resourceCulture);
            }
        }
        
        public static string Insertion_AllEntries {
            get {
                return ResourceManager.GetString("Insertion_AllEntries", resourceCulture);
            }
        }
        
        public static string Insertion_TextAnnotationsSelectAll {
            get {
                return ResourceManager.GetString("Insertion_TextAnnotationsSelectAll", resourceCulture);
            }
        }
        
        public static string Insertion_TextAnnotationsSelectionTitle {
            get {
                return ResourceManager.GetString("Insertion_TextAnnotationsSelectionTitle", resourceCulture);
            }
        }
        
        public static string Insertion_TextAnnotationsTableColumnHeader {
            get {
                return ResourceManager.GetString("Insertion_TextAnnotationsTableColumnHeader", resourceCulture);
            }
        }
        
        public static string Insertion_TextAnnotationsTableTitle {
            get {
                return ResourceManager.GetString("Insertion_TextAnnotationsTableTitle", resourceCulture);
            }
        }
        
        public static string Login_Login {
            get {
                return ResourceManager.GetString("Login_Login", resourceCulture);
            }
        }
        
        public static string Login_Logout {
            get {
                return ResourceManager.GetString("Login_Logout", resourceCulture);
            }
        }
        
        public static string Login_LogoutWarning {
            get {
                return ResourceManager.GetString("Login_LogoutWarning", resourceCulture);
            }
        }
        
        public static string Login_SignedOut {
            get {
                return ResourceManager.GetString("Login_SignedOut", resourceCulture);
            }
        }
        
        public static string Login_SignOutSuccess {
            get {
                return ResourceManager.GetString("Login_SignOutSuccess", resourceCulture);
            }
        }
        
        public static string Notifications_Information {
            get {
                return ResourceManager.GetString("Notifications_Information", resourceCulture);
            }
        }
        
        public static string Notifications_Window_Title {
            get {
                return ResourceManager.GetString("Notifications_Window_Title", resourceCulture);
            }
        }
        
        public static string Profile_AddLineToShowChart {
            get {
                return ResourceManager.GetString("Profile_AddLineToShowChart", resourceCulture);
            }
        }
        
        public static string Profile_AxesColor {
            get {
                return ResourceManager.GetString("Profile_AxesColor", resourceCulture);
            }
        }
        
        public static string Profile_CursorX {
            get {
                return ResourceManager.GetString("Profile_CursorX", resourceCulture);
            }
        }
        
        public static string Profile_CursorY {
            get {
                return ResourceManager.GetString("Profile_CursorY", resourceCulture);
            }
        }
        
        public static string Profile_EditProfile {
            get {
                return ResourceManager.GetString("Profile_EditProfile", resourceCulture);
            }
        }
        
        public static string Profile_GridColor {
            get {
                return ResourceManager.GetString("Profile_GridColor", resourceCulture);
            }
        }
        
        public static string Profile_PlotAreaColor {
            get {
                return ResourceManager.GetString("Profile_PlotAreaColor", resourceCulture);
            }
        }
        
        public static string Profile_Profile {
            get {
                return ResourceManager.GetString("Profile_Profile", resourceCulture);
            }
        }
        
        public static string Profile_RemoveProfile {
            get {
                return ResourceManager.GetString("Profile_RemoveProfile", resourceCulture);
            }
        }
        
        public static string Profile_ResetProfileSettings {
            get {
                return ResourceManager.GetString("Profile_ResetProfileSettings", resourceCulture);
            }
        }
        
        public static string Profile_ReversePoints {
            get {
                return ResourceManager.GetString("Profile_ReversePoints", resourceCulture);
            }
        }
        
        public static string Profile_Scale_Auto {
            get {
                return ResourceManager.GetString("Profile_Scale_Auto", resourceCulture);
            }
        }
        
        public static string Profile_Scale_Fixed {
            get {
                return ResourceManager.GetString("Profile_Scale_Fixed", resourceCulture);
            }
        }
        
        public static string Profile_Scale_IRScale {
            get {
                return ResourceManager.GetString("Profile_Scale_IRScale", resourceCulture);
            }
        }
        
        public static string Profile_Settings_General {
            get {
                return ResourceManager.GetString("Profile_Settings_General", resourceCulture);
            }
        }
        
        public static string Profile_Settings_Preview {
            get {
                return ResourceManager.GetString("Profile_Settings_Preview", resourceCulture);
            }
        }
        
        public static string Profile_Settings_Style {
            get {
                return ResourceManager.GetString("Profile_Settings_Style", resourceCulture);
            }
        }
        
        public static string Profile_Settings_Text {
            get {
                return ResourceManager.GetString("Profile_Settings_Text", resourceCulture);
            }
        }
        
        public static string Profile_Settings_Title {
            get {
                return ResourceManager.GetString("Profile_Settings_Title", resourceCulture);
            }
        }
        
        public static string Profile_ShowLegendInOverlay {
            get {
                return ResourceManager.GetString("Profile_ShowLegendInOverlay", resourceCulture);
            }
        }
        
        public static string Profile_ToggleGridLines {
            get {
                return ResourceManager.GetString("Profile_ToggleGridLines", resourceCulture);
            }
        }
        
        public static string Profile_ToggleLegend {
            get {
                return ResourceManager.GetString("Profile_ToggleLegend", resourceCulture);
            }
        }
        
        public static string Profile_ToggleLinePlotting {
            get {
                return ResourceManager.GetString("Profile_ToggleLinePlotting", resourceCulture);
            }
        }
        
        public static string RapidReport_NoValidFilesAdded {
            get {
                return ResourceManager.GetString("RapidReport_NoValidFilesAdded", resourceCulture);
            }
        }
        
        public static string RapidReport_Title {
            get {
                return ResourceManager.GetString("RapidReport_Title", resourceCulture);
            }
        }
        
        public static string Report_FlatSuffix {
            get {
                return ResourceManager.GetString("Report_FlatSuffix", resourceCulture);
            }
        }
        
        public static string Report_Properties_DefaultFileName {
            get {
                return ResourceManager.GetString("Report_Properties_DefaultFileName", resourceCulture);
            }
        }
        
        public static string Report_Properties_DefaultLabel {
            get {
                return ResourceManager.GetString("Report_Properties_DefaultLabel", resourceCulture);
            }
        }
        
        public static string Report_Properties_DefaultValue {
            get {
                return ResourceManager.GetString("Report_Properties_DefaultValue", resourceCulture);
            }
        }
        
        public static string Report_Properties_FailedToReadFile {
            get {
                return ResourceManager.GetString("Report_Properties_FailedToReadFile", resourceCulture);
            }
        }
        
        public static string Report_Properties_FailedToWriteFile {
            get {
                return ResourceManager.GetString("Report_Properties_FailedToWriteFile", resourceCulture);
            }
        }
        
        public static string Report_Properties_MustHaveNonEmptyLabels {
            get {
                return ResourceManager.GetString("Report_Properties_MustHaveNonEmptyLabels", resourceCulture);
            }
        }
        
        public static string Report_Properties_MustHaveUniqueLabels {
            get {
                return ResourceManager.GetString("Report_Properties_MustHaveUniqueLabels", resourceCulture);
            }
        }
        
        public static string Reporting_SelectTemplate {
            get {
                return ResourceManager.GetString("Reporting_SelectTemplate", resourceCulture);
            }
        }
        
        public static string Ribbon_About_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_About_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_About_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_About_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_AddIn_Title {
            get {
                return ResourceManager.GetString("Ribbon_AddIn_Title", resourceCulture);
            }
        }
        
        public static string Ribbon_Cleanup {
            get {
                return ResourceManager.GetString("Ribbon_Cleanup", resourceCulture);
            }
        }
        
        public static string Ribbon_Cleanup_TooltipDescription {
            get {
                return ResourceManager.GetString("Ribbon_Cleanup_TooltipDescription", resourceCulture);
            }
        }
        
        public static string Ribbon_Cleanup_TooltipTitle {
            get {
                return ResourceManager.GetString("Ribbon_Cleanup_TooltipTitle", resourceCulture);
            }
        }
        
        public static string Ribbon_CreateBlankTemplate {
            get {
                return ResourceManager.GetString("Ribbon_CreateBlankTemplate", resourceCulture);
            }
        }
        
        public static string Ribbon_CreateBlankTemplate_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_CreateBlankTemplate_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_CreateBlankTemplate_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_CreateBlankTemplate_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_CreateFromExistingTemplate {
            get {
                return ResourceManager.GetString("Ribbon_CreateFromExistingTemplate", resourceCulture);
            }
        }
        
        public static string Ribbon_CreateFromExistingTemplate_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_CreateFromExistingTemplate_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_CreateFromExistingTemplate_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_CreateFromExistingTemplate_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_CreateReport {
            get {
                return ResourceManager.GetString("Ribbon_CreateReport", resourceCulture);
            }
        }
        
        public static string Ribbon_CreateTemplate {
            get {
                return ResourceManager.GetString("Ribbon_CreateTemplate", resourceCulture);
            }
        }
        
        public static string Ribbon_EditImage {
            get {
                return ResourceManager.GetString("Ribbon_EditImage", resourceCulture);
            }
        }
        
        public static string Ribbon_Export {
            get {
                return ResourceManager.GetString("Ribbon_Export", resourceCulture);
            }
        }
        
        public static string Ribbon_Export_To_FlatDocX {
            get {
                return ResourceManager.GetString("Ribbon_Export_To_FlatDocX", resourceCulture);
            }
        }
        
        public static string Ribbon_Export_To_FlatDocX_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_Export_To_FlatDocX_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_Export_To_FlatDocX_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_Export_To_FlatDocX_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_Export_To_PDF {
            get {
                return ResourceManager.GetString("Ribbon_Export_To_PDF", resourceCulture);
            }
        }
        
        public static string Ribbon_Export_To_PDF_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_Export_To_PDF_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_Export_To_PDF_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_Export_To_PDF_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_ExportReportTo {
            get {
                return ResourceManager.GetString("Ribbon_ExportReportTo", resourceCulture);
            }
        }
        
        public static string Ribbon_Valvobex_Store_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_Valvobex_Store_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_Valvobex_Store_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_Valvobex_Store_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_FormulaManager {
            get {
                return ResourceManager.GetString("Ribbon_FormulaManager", resourceCulture);
            }
        }
        
        public static string Ribbon_FormulaManager_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_FormulaManager_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_FormulaManager_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_FormulaManager_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_Formulas {
            get {
                return ResourceManager.GetString("Ribbon_Formulas", resourceCulture);
            }
        }
        
        public static string Ribbon_Group_Developer {
            get {
                return ResourceManager.GetString("Ribbon_Group_Developer", resourceCulture);
            }
        }
        
        public static string Ribbon_Group_Document {
            get {
                return ResourceManager.GetString("Ribbon_Group_Document", resourceCulture);
            }
        }
        
        public static string Ribbon_Group_Editing {
            get {
                return ResourceManager.GetString("Ribbon_Group_Editing", resourceCulture);
            }
        }
        
        public static string Ribbon_Group_Images {
            get {
                return ResourceManager.GetString("Ribbon_Group_Images", resourceCulture);
            }
        }
        
        public static string Ribbon_Group_Preferences {
            get {
                return ResourceManager.GetString("Ribbon_Group_Preferences", resourceCulture);
            }
        }
        
        public static string Ribbon_Group_Properties {
            get {
                return ResourceManager.GetString("Ribbon_Group_Properties", resourceCulture);
            }
        }
        
        public static string Ribbon_Group_Support {
            get {
                return ResourceManager.GetString("Ribbon_Group_Support", resourceCulture);
            }
        }
        
        public static string Ribbon_Group_Tables {
            get {
                return ResourceManager.GetString("Ribbon_Group_Tables", resourceCulture);
            }
        }
        
        public static string Ribbon_Group_View {
            get {
                return ResourceManager.GetString("Ribbon_Group_View", resourceCulture);
            }
        }
        
        public static string Ribbon_HelpMenu {
            get {
                return ResourceManager.GetString("Ribbon_HelpMenu", resourceCulture);
            }
        }
        
        public static string Ribbon_HelpMenu_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_HelpMenu_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_HelpMenu_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_HelpMenu_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_ImageEditor {
            get {
                return ResourceManager.GetString("Ribbon_ImageEditor", resourceCulture);
            }
        }
        
        public static string Ribbon_ImageEditor_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_ImageEditor_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_ImageEditor_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_ImageEditor_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_Insert {
            get {
                return ResourceManager.GetString("Ribbon_Insert", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertCameraInfoTable {
            get {
                return ResourceManager.GetString("Ribbon_InsertCameraInfoTable", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertCameraInfoTable_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertCameraInfoTable_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertCameraInfoTable_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertCameraInfoTable_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertContent {
            get {
                return ResourceManager.GetString("Ribbon_InsertContent", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertCustomField_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertCustomField_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertCustomField_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertCustomField_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertCustomTable {
            get {
                return ResourceManager.GetString("Ribbon_InsertCustomTable", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertCustomTable_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertCustomTable_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertCustomTable_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertCustomTable_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertDigitalPhoto {
            get {
                return ResourceManager.GetString("Ribbon_InsertDigitalPhoto", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertDigitalPhoto_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertDigitalPhoto_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertDigitalPhoto_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertDigitalPhoto_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertElements {
            get {
                return ResourceManager.GetString("Ribbon_InsertElements", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertEmptyTable {
            get {
                return ResourceManager.GetString("Ribbon_InsertEmptyTable", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertEmptyTable_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertEmptyTable_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertEmptyTable_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertEmptyTable_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertField {
            get {
                return ResourceManager.GetString("Ribbon_InsertField", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertFileInfoTable {
            get {
                return ResourceManager.GetString("Ribbon_InsertFileInfoTable", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertFileInfoTable_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertFileInfoTable_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertFileInfoTable_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertFileInfoTable_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertFormulasTable {
            get {
                return ResourceManager.GetString("Ribbon_InsertFormulasTable", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertFormulasTable_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertFormulasTable_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertFormulasTable_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertFormulasTable_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertGeolocationTable {
            get {
                return ResourceManager.GetString("Ribbon_InsertGeolocationTable", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertGeolocationTable_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertGeolocationTable_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertGeolocationTable_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertGeolocationTable_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertMeasurementsTable {
            get {
                return ResourceManager.GetString("Ribbon_InsertMeasurementsTable", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertMeasurementsTable_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertMeasurementsTable_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertMeasurementsTable_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertMeasurementsTable_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertMeterlinksTable {
            get {
                return ResourceManager.GetString("Ribbon_InsertMeterlinksTable", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertMeterlinksTable_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertMeterlinksTable_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertMeterlinksTable_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertMeterlinksTable_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertNewField {
            get {
                return ResourceManager.GetString("Ribbon_InsertNewField", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertNotesTable {
            get {
                return ResourceManager.GetString("Ribbon_InsertNotesTable", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertNotesTable_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertNotesTable_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertNotesTable_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertNotesTable_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertParametersTable {
            get {
                return ResourceManager.GetString("Ribbon_InsertParametersTable", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertParametersTable_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertParametersTable_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertParametersTable_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertParametersTable_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertReportPropertiesTable {
            get {
                return ResourceManager.GetString("Ribbon_InsertReportPropertiesTable", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertReportPropertiesTable_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertReportPropertiesTable_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertReportPropertiesTable_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertReportPropertiesTable_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertSummaryTable {
            get {
                return ResourceManager.GetString("Ribbon_InsertSummaryTable", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertSummaryTable_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertSummaryTable_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertSummaryTable_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertSummaryTable_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertTable_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertTable_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertTable_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertTable_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertTextAnnotationsTable {
            get {
                return ResourceManager.GetString("Ribbon_InsertTextAnnotationsTable", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertTextAnnotationsTable_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertTextAnnotationsTable_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_InsertTextAnnotationsTable_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_InsertTextAnnotationsTable_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_NewDocument {
            get {
                return ResourceManager.GetString("Ribbon_NewDocument", resourceCulture);
            }
        }
        
        public static string Ribbon_NewDocument_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_NewDocument_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_NewDocument_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_NewDocument_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_NewReport {
            get {
                return ResourceManager.GetString("Ribbon_NewReport", resourceCulture);
            }
        }
        
        public static string Ribbon_NewReport_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_NewReport_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_NewReport_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_NewReport_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_NewTemplate_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_NewTemplate_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_NewTemplate_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_NewTemplate_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_ProfileEditor {
            get {
                return ResourceManager.GetString("Ribbon_ProfileEditor", resourceCulture);
            }
        }
        
        public static string Ribbon_ProfileEditor_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_ProfileEditor_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_ProfileEditor_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_ProfileEditor_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_ProfilePlot {
            get {
                return ResourceManager.GetString("Ribbon_ProfilePlot", resourceCulture);
            }
        }
        
        public static string Ribbon_ProfilePlot_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_ProfilePlot_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_ProfilePlot_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_ProfilePlot_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_RemoveLiveData {
            get {
                return ResourceManager.GetString("Ribbon_RemoveLiveData", resourceCulture);
            }
        }
        
        public static string Ribbon_RemoveLiveData_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_RemoveLiveData_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_RemoveLiveData_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_RemoveLiveData_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_ReplaceImage_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_ReplaceImage_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_ReplaceImage_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_ReplaceImage_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_SelectLanguage {
            get {
                return ResourceManager.GetString("Ribbon_SelectLanguage", resourceCulture);
            }
        }
        
        public static string Ribbon_SelectLanguage_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_SelectLanguage_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_SelectLanguage_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_SelectLanguage_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_SettingsMenu {
            get {
                return ResourceManager.GetString("Ribbon_SettingsMenu", resourceCulture);
            }
        }
        
        public static string Ribbon_SettingsMenu_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_SettingsMenu_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_SettingsMenu_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_SettingsMenu_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_SetUnits {
            get {
                return ResourceManager.GetString("Ribbon_SetUnits", resourceCulture);
            }
        }
        
        public static string Ribbon_SetUnits_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_SetUnits_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_SetUnits_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_SetUnits_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_Support_Center_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_Support_Center_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_Support_Center_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_Support_Center_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_TaskPane {
            get {
                return ResourceManager.GetString("Ribbon_TaskPane", resourceCulture);
            }
        }
        
        public static string Ribbon_TaskPane_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_TaskPane_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_TaskPane_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_TaskPane_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_TemplateCategory {
            get {
                return ResourceManager.GetString("Ribbon_TemplateCategory", resourceCulture);
            }
        }
        
        public static string Ribbon_TemplateCategory_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_TemplateCategory_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_TemplateCategory_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_TemplateCategory_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_TemplateEditor {
            get {
                return ResourceManager.GetString("Ribbon_TemplateEditor", resourceCulture);
            }
        }
        
        public static string Ribbon_ThermalImage {
            get {
                return ResourceManager.GetString("Ribbon_ThermalImage", resourceCulture);
            }
        }
        
        public static string Ribbon_ThermalImage_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_ThermalImage_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_ThermalImage_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_ThermalImage_ShortTip", resourceCulture);
            }
        }
        
        public static string Ribbon_UpdatePageNumbers {
            get {
                return ResourceManager.GetString("Ribbon_UpdatePageNumbers", resourceCulture);
            }
        }
        
        public static string Ribbon_UpdatePageNumbers_LongTip {
            get {
                return ResourceManager.GetString("Ribbon_UpdatePageNumbers_LongTip", resourceCulture);
            }
        }
        
        public static string Ribbon_UpdatePageNumbers_ShortTip {
            get {
                return ResourceManager.GetString("Ribbon_UpdatePageNumbers_ShortTip", resourceCulture);
            }
        }
        
        public static string SupportCenter_Valvobex {
            get {
                return ResourceManager.GetString("SupportCenter_Valvobex", resourceCulture);
            }
        }
        
        public static string SupportCenter_Valvobex_Link {
            get {
                return ResourceManager.GetString("SupportCenter_Valvobex_Link", resourceCulture);
            }
        }
        
        public static string SupportCenter_Thermography_Training {
            get {
                return ResourceManager.GetString("SupportCenter_Thermography_Training", resourceCulture);
            }
        }
        
        public static string SupportCenter_Thermography_Training_Link {
            get {
                return ResourceManager.GetString("SupportCenter_Thermography_Training_Link", resourceCulture);
            }
        }
        
        public static string SupportCenter_YouTube_Training {
            get {
                return ResourceManager.GetString("SupportCenter_YouTube_Training", resourceCulture);
            }
        }
        
        public static string SupportCenter_YouTube_Training_Link {
            get {
                return ResourceManager.GetString("SupportCenter_YouTube_Training_Link", resourceCulture);
            }
        }
        
        public static string TaskPane_Title {
            get {
                return ResourceManager.GetString("TaskPane_Title", resourceCulture);
            }
        }
        
        public static string Template_DataPartSubtitle {
            get {
                return ResourceManager.GetString("Template_DataPartSubtitle", resourceCulture);
            }
        }
        
        public static string Template_DefaultTitle {
            get {
                return ResourceManager.GetString("Template_DefaultTitle", resourceCulture);
            }
        }
        
        public static string Template_EndingPartSubtitle {
            get {
                return ResourceManager.GetString("Template_EndingPartSubtitle", resourceCulture);
            }
        }
        
        public static string TemplateCategories_Default_Building {
            get {
                return ResourceManager.GetString("TemplateCategories_Default_Building", resourceCulture);
            }
        }
        
        public static string TemplateCategories_Default_Electrical {
            get {
                return ResourceManager.GetString("TemplateCategories_Default_Electrical", resourceCulture);
            }
        }
        
        public static string TemplateCategories_NewCategory {
            get {
                return ResourceManager.GetString("TemplateCategories_NewCategory", resourceCulture);
            }
        }
        
        public static string TemplateParts_Add {
            get {
                return ResourceManager.GetString("TemplateParts_Add", resourceCulture);
            }
        }
        
        public static string TemplateParts_CannotRemoveDefaultDataPart {
            get {
                return ResourceManager.GetString("TemplateParts_CannotRemoveDefaultDataPart", resourceCulture);
            }
        }
        
        public static string TemplateParts_ConfirmRemoval {
            get {
                return ResourceManager.GetString("TemplateParts_ConfirmRemoval", resourceCulture);
            }
        }
        
        public static string TemplateParts_Data_Title {
            get {
                return ResourceManager.GetString("TemplateParts_Data_Title", resourceCulture);
            }
        }
        
        public static string TemplateParts_Data_TooltipDescription {
            get {
                return ResourceManager.GetString("TemplateParts_Data_TooltipDescription", resourceCulture);
            }
        }
        
        public static string TemplateParts_Data_TooltipTitle {
            get {
                return ResourceManager.GetString("TemplateParts_Data_TooltipTitle", resourceCulture);
            }
        }
        
        public static string TemplateParts_Delete {
            get {
                return ResourceManager.GetString("TemplateParts_Delete", resourceCulture);
            }
        }
        
        public static string TemplateParts_Duplicate {
            get {
                return ResourceManager.GetString("TemplateParts_Duplicate", resourceCulture);
            }
        }
        
        public static string TemplateParts_EnableDisableTemplatePart {
            get {
                return ResourceManager.GetString("TemplateParts_EnableDisableTemplatePart", resourceCulture);
            }
        }
        
        public static string TemplateParts_Final_Title {
            get {
                return ResourceManager.GetString("TemplateParts_Final_Title", resourceCulture);
            }
        }
        
        public static string TemplateParts_Final_TooltipDescription {
            get {
                return ResourceManager.GetString("TemplateParts_Final_TooltipDescription", resourceCulture);
            }
        }
        
        public static string TemplateParts_Final_TooltipTitle {
            get {
                return ResourceManager.GetString("TemplateParts_Final_TooltipTitle", resourceCulture);
            }
        }
        
        public static string TemplateParts_Intro_Title {
            get {
                return ResourceManager.GetString("TemplateParts_Intro_Title", resourceCulture);
            }
        }
        
        public static string TemplateParts_Intro_TooltipDescription {
            get {
                return ResourceManager.GetString("TemplateParts_Intro_TooltipDescription", resourceCulture);
            }
        }
        
        public static string TemplateParts_Intro_TooltipTitle {
            get {
                return ResourceManager.GetString("TemplateParts_Intro_TooltipTitle", resourceCulture);
            }
        }
        
        public static string TemplateParts_MoveDown {
            get {
                return ResourceManager.GetString("TemplateParts_MoveDown", resourceCulture);
            }
        }
        
        public static string TemplateParts_MoveUp {
            get {
                return ResourceManager.GetString("TemplateParts_MoveUp", resourceCulture);
            }
        }
        
        public static string TemplateParts_NameNotProvided {
            get {
                return ResourceManager.GetString("TemplateParts_NameNotProvided", resourceCulture);
            }
        }
        
        public static string TemplateParts_NameTooLongMax30Chars {
            get {
                return ResourceManager.GetString("TemplateParts_NameTooLongMax30Chars", resourceCulture);
            }
        }
        
        public static string TemplateParts_PartEnd {
            get {
                return ResourceManager.GetString("TemplateParts_PartEnd", resourceCulture);
            }
        }
        
        public static string TemplateParts_PartStart {
            get {
                return ResourceManager.GetString("TemplateParts_PartStart", resourceCulture);
            }
        }
        
        public static string TemplateParts_RemoveLiveData {
            get {
                return ResourceManager.GetString("TemplateParts_RemoveLiveData", resourceCulture);
            }
        }
        
        public static string Templates_BrowseForTemplate {
            get {
                return ResourceManager.GetString("Templates_BrowseForTemplate", resourceCulture);
            }
        }
        
        public static string Templates_BrowseForTemplate_LongTip {
            get {
                return ResourceManager.GetString("Templates_BrowseForTemplate_LongTip", resourceCulture);
            }
        }
        
        public static string Templates_CannotCreateNewTemplate {
            get {
                return ResourceManager.GetString("Templates_CannotCreateNewTemplate", resourceCulture);
            }
        }
        
        public static string Templates_CannotCreateTemplateFromExisting {
            get {
                return ResourceManager.GetString("Templates_CannotCreateTemplateFromExisting", resourceCulture);
            }
        }
        
        public static string Templates_CannotFindMSWord {
            get {
                return ResourceManager.GetString("Templates_CannotFindMSWord", resourceCulture);
            }
        }
        
        public static string Templates_FailedToImportTemplate {
            get {
                return ResourceManager.GetString("Templates_FailedToImportTemplate", resourceCulture);
            }
        }
        
        public static string Templates_ImportTemplate {
            get {
                return ResourceManager.GetString("Templates_ImportTemplate", resourceCulture);
            }
        }
        
        public static string Templates_ImportTemplate_LongTip {
            get {
                return ResourceManager.GetString("Templates_ImportTemplate_LongTip", resourceCulture);
            }
        }
        
        public static string Templates_TemplateAlreadyImported {
            get {
                return ResourceManager.GetString("Templates_TemplateAlreadyImported", resourceCulture);
            }
        }
        
        public static string Templates_TemplateImported {
            get {
                return ResourceManager.GetString("Templates_TemplateImported", resourceCulture);
            }
        }
        
        public static string Units_Celsius {
            get {
                return ResourceManager.GetString("Units_Celsius", resourceCulture);
            }
        }
        
        public static string Units_DistanceDefaultUnit {
            get {
                return ResourceManager.GetString("Units_DistanceDefaultUnit", resourceCulture);
            }
        }
        
        public static string Units_Fahrenheits {
            get {
                return ResourceManager.GetString("Units_Fahrenheits", resourceCulture);
            }
        }
        
        public static string Units_Feet {
            get {
                return ResourceManager.GetString("Units_Feet", resourceCulture);
            }
        }
        
        public static string Units_Kelvins {
            get {
                return ResourceManager.GetString("Units_Kelvins", resourceCulture);
            }
        }
        
        public static string Units_Meters {
            get {
                return ResourceManager.GetString("Units_Meters", resourceCulture);
            }
        }
        
        public static string Units_TempDefaultUnit {
            get {
                return ResourceManager.GetString("Units_TempDefaultUnit", resourceCulture);
            }
        }
        
        public static string Units_TemplateUnitNotSelected {
            get {
                return ResourceManager.GetString("Units_TemplateUnitNotSelected", resourceCulture);
            }
        }
        
        public static string Wizard_AnalyzingFiles {
            get {
                return ResourceManager.GetString("Wizard_AnalyzingFiles", resourceCulture);
            }
        }
        
        public static string Wizard_ContextMenu_Add {
            get {
                return ResourceManager.GetString("Wizard_ContextMenu_Add", resourceCulture);
            }
        }
        
        public static string Wizard_CorruptFileXWasNotAdded {
            get {
                return ResourceManager.GetString("Wizard_CorruptFileXWasNotAdded", resourceCulture);
            }
        }
        
        public static string Wizard_CorruptFileXWasNotProcessed {
            get {
                return ResourceManager.GetString("Wizard_CorruptFileXWasNotProcessed", resourceCulture);
            }
        }
        
        public static string Wizard_CorruptXFilesWereNotAdded {
            get {
                return ResourceManager.GetString("Wizard_CorruptXFilesWereNotAdded", resourceCulture);
            }
        }
        
        public static string Wizard_CorruptXFilesWereNotProcessed {
            get {
                return ResourceManager.GetString("Wizard_CorruptXFilesWereNotProcessed", resourceCulture);
            }
        }
        
        public static string Wizard_DataSection_Auto {
            get {
                return ResourceManager.GetString("Wizard_DataSection_Auto", resourceCulture);
            }
        }
        
        public static string Wizard_DataSection_Default {
            get {
                return ResourceManager.GetString("Wizard_DataSection_Default", resourceCulture);
            }
        }
        
        public static string Wizard_DataSection_Select {
            get {
                return ResourceManager.GetString("Wizard_DataSection_Select", resourceCulture);
            }
        }
        
        public static string Wizard_DefaultReportFileName {
            get {
                return ResourceManager.GetString("Wizard_DefaultReportFileName", resourceCulture);
            }
        }
        
        public static string Wizard_DefaultReportSessionFileName {
            get {
                return ResourceManager.GetString("Wizard_DefaultReportSessionFileName", resourceCulture);
            }
        }
        
        public static string Wizard_DropImagesHere {
            get {
                return ResourceManager.GetString("Wizard_DropImagesHere", resourceCulture);
            }
        }
        
        public static string Wizard_FailedToLoadReportSession {
            get {
                return ResourceManager.GetString("Wizard_FailedToLoadReportSession", resourceCulture);
            }
        }
        
        public static string Wizard_FailedToSaveReportSession {
            get {
                return ResourceManager.GetString("Wizard_FailedToSaveReportSession", resourceCulture);
            }
        }
        
        public static string Wizard_FailedToSaveReportSessionToX {
            get {
                return ResourceManager.GetString("Wizard_FailedToSaveReportSessionToX", resourceCulture);
            }
        }
        
        public static string Wizard_GenerateCompressedReport {
            get {
                return ResourceManager.GetString("Wizard_GenerateCompressedReport", resourceCulture);
            }
        }
        
        public static string Wizard_GenerateCompressedReport_LongTip {
            get {
                return ResourceManager.GetString("Wizard_GenerateCompressedReport_LongTip", resourceCulture);
            }
        }
        
        public static string Wizard_GenerateEditableReport {
            get {
                return ResourceManager.GetString("Wizard_GenerateEditableReport", resourceCulture);
            }
        }
        
        public static string Wizard_GenerateEditableReport_LongTip {
            get {
                return ResourceManager.GetString("Wizard_GenerateEditableReport_LongTip", resourceCulture);
            }
        }
        
        public static string Wizard_ImagesSubfolder {
            get {
                return ResourceManager.GetString("Wizard_ImagesSubfolder", resourceCulture);
            }
        }
        
        public static string Wizard_LicenseRequiredToGenerateReport {
            get {
                return ResourceManager.GetString("Wizard_LicenseRequiredToGenerateReport", resourceCulture);
            }
        }
        
        public static string Wizard_LockedFileXWasNotAdded {
            get {
                return ResourceManager.GetString("Wizard_LockedFileXWasNotAdded", resourceCulture);
            }
        }
        
        public static string Wizard_LockedXFilesWereNotAdded {
            get {
                return ResourceManager.GetString("Wizard_LockedXFilesWereNotAdded", resourceCulture);
            }
        }
        
        public static string Wizard_Menu_LoadSession {
            get {
                return ResourceManager.GetString("Wizard_Menu_LoadSession", resourceCulture);
            }
        }
        
        public static string Wizard_Menu_LoadSession_LongTip {
            get {
                return ResourceManager.GetString("Wizard_Menu_LoadSession_LongTip", resourceCulture);
            }
        }
        
        public static string Wizard_Menu_SaveSession {
            get {
                return ResourceManager.GetString("Wizard_Menu_SaveSession", resourceCulture);
            }
        }
        
        public static string Wizard_Menu_SaveSession_LongTip {
            get {
                return ResourceManager.GetString("Wizard_Menu_SaveSession_LongTip", resourceCulture);
            }
        }
        
        public static string Wizard_Next {
            get {
                return ResourceManager.GetString("Wizard_Next", resourceCulture);
            }
        }
        
        public static string Wizard_ProcessingFinished {
            get {
                return ResourceManager.GetString("Wizard_ProcessingFinished", resourceCulture);
            }
        }
        
        public static string Wizard_ReportDefaultFileName {
            get {
                return ResourceManager.GetString("Wizard_ReportDefaultFileName", resourceCulture);
            }
        }
        
        public static string Wizard_ReportName {
            get {
                return ResourceManager.GetString("Wizard_ReportName", resourceCulture);
            }
        }
        
        public static string Wizard_ReportPreview_DeleteChapter {
            get {
                return ResourceManager.GetString("Wizard_ReportPreview_DeleteChapter", resourceCulture);
            }
        }
        
        public static string Wizard_ReportPreview_DeleteChapter_LongTip {
            get {
                return ResourceManager.GetString("Wizard_ReportPreview_DeleteChapter_LongTip", resourceCulture);
            }
        }
        
        public static string Wizard_ReportPreview_MoveDown {
            get {
                return ResourceManager.GetString("Wizard_ReportPreview_MoveDown", resourceCulture);
            }
        }
        
        public static string Wizard_ReportPreview_MoveDown_LongTip {
            get {
                return ResourceManager.GetString("Wizard_ReportPreview_MoveDown_LongTip", resourceCulture);
            }
        }
        
        public static string Wizard_ReportPreview_MoveUp {
            get {
                return ResourceManager.GetString("Wizard_ReportPreview_MoveUp", resourceCulture);
            }
        }
        
        public static string Wizard_ReportPreview_MoveUp_LongTip {
            get {
                return ResourceManager.GetString("Wizard_ReportPreview_MoveUp_LongTip", resourceCulture);
            }
        }
        
        public static string Wizard_ReportPreview_RemoveAll {
            get {
                return ResourceManager.GetString("Wizard_ReportPreview_RemoveAll", resourceCulture);
            }
        }
        
        public static string Wizard_ReportPreview_RemoveAll_LongTip {
            get {
                return ResourceManager.GetString("Wizard_ReportPreview_RemoveAll_LongTip", resourceCulture);
            }
        }
        
        public static string Wizard_ReportProcessing {
            get {
                return ResourceManager.GetString("Wizard_ReportProcessing", resourceCulture);
            }
        }
        
        public static string Wizard_ReportProperties {
            get {
                return ResourceManager.GetString("Wizard_ReportProperties", resourceCulture);
            }
        }
        
        public static string Wizard_ReportProperties_DoNotAskAgain {
            get {
                return ResourceManager.GetString("Wizard_ReportProperties_DoNotAskAgain", resourceCulture);
            }
        }
        
        public static string Wizard_ReportProperties_LongTip {
            get {
                return ResourceManager.GetString("Wizard_ReportProperties_LongTip", resourceCulture);
            }
        }
        
        public static string Wizard_ReportProperties_UseAsDefault {
            get {
                return ResourceManager.GetString("Wizard_ReportProperties_UseAsDefault", resourceCulture);
            }
        }
        
        public static string Wizard_ReportProperties_WindowTitle {
            get {
                return ResourceManager.GetString("Wizard_ReportProperties_WindowTitle", resourceCulture);
            }
        }
        
        public static string Wizard_ReportsSubfolder {
            get {
                return ResourceManager.GetString("Wizard_ReportsSubfolder", resourceCulture);
            }
        }
        
        public static string Wizard_SavedReportSessionToX {
            get {
                return ResourceManager.GetString("Wizard_SavedReportSessionToX", resourceCulture);
            }
        }
        
        public static string Wizard_SaveSessionPrompt {
            get {
                return ResourceManager.GetString("Wizard_SaveSessionPrompt", resourceCulture);
            }
        }
        
        public static string Wizard_SelectTemplateFirst {
            get {
                return ResourceManager.GetString("Wizard_SelectTemplateFirst", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_AutoAddVisualsToThermals {
            get {
                return ResourceManager.GetString("Wizard_Settings_AutoAddVisualsToThermals", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_CloseWizardWhenReportGenerated {
            get {
                return ResourceManager.GetString("Wizard_Settings_CloseWizardWhenReportGenerated", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_DoNotAskForReportProperties {
            get {
                return ResourceManager.GetString("Wizard_Settings_DoNotAskForReportProperties", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_ImagesFolder {
            get {
                return ResourceManager.GetString("Wizard_Settings_ImagesFolder", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_ImportDeleteImages {
            get {
                return ResourceManager.GetString("Wizard_Settings_ImportDeleteImages", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_ImportOverWriteExistingFiles {
            get {
                return ResourceManager.GetString("Wizard_Settings_ImportOverWriteExistingFiles", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_ImportTabTitle {
            get {
                return ResourceManager.GetString("Wizard_Settings_ImportTabTitle", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_PreferTemplateUnits {
            get {
                return ResourceManager.GetString("Wizard_Settings_PreferTemplateUnits", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_PromptForReportFileName {
            get {
                return ResourceManager.GetString("Wizard_Settings_PromptForReportFileName", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_RemoveUnusedGroupEntries {
            get {
                return ResourceManager.GetString("Wizard_Settings_RemoveUnusedGroupEntries", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_ReportsFolder {
            get {
                return ResourceManager.GetString("Wizard_Settings_ReportsFolder", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_ReportTabTitle {
            get {
                return ResourceManager.GetString("Wizard_Settings_ReportTabTitle", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_ResetTemplatesFolderToDefault {
            get {
                return ResourceManager.GetString("Wizard_Settings_ResetTemplatesFolderToDefault", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_SelectImagesFolder {
            get {
                return ResourceManager.GetString("Wizard_Settings_SelectImagesFolder", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_SelectReportsFolder {
            get {
                return ResourceManager.GetString("Wizard_Settings_SelectReportsFolder", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_SelectTemplatesFolder {
            get {
                return ResourceManager.GetString("Wizard_Settings_SelectTemplatesFolder", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_TemplateDistanceUnit {
            get {
                return ResourceManager.GetString("Wizard_Settings_TemplateDistanceUnit", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_TemplatesFolder {
            get {
                return ResourceManager.GetString("Wizard_Settings_TemplatesFolder", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_TemplateTemperatureUnit {
            get {
                return ResourceManager.GetString("Wizard_Settings_TemplateTemperatureUnit", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_UnitsTabTitle {
            get {
                return ResourceManager.GetString("Wizard_Settings_UnitsTabTitle", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_UseCameraOverlay {
            get {
                return ResourceManager.GetString("Wizard_Settings_UseCameraOverlay", resourceCulture);
            }
        }
        
        public static string Wizard_Settings_WindowTitle {
            get {
                return ResourceManager.GetString("Wizard_Settings_WindowTitle", resourceCulture);
            }
        }
        
        public static string Wizard_Status_AnalyzingTemplate {
            get {
                return ResourceManager.GetString("Wizard_Status_AnalyzingTemplate", resourceCulture);
            }
        }
        
        public static string Wizard_Status_ClearingSections {
            get {
                return ResourceManager.GetString("Wizard_Status_ClearingSections", resourceCulture);
            }
        }
        
        public static string Wizard_Status_FailedToGenerateReport {
            get {
                return ResourceManager.GetString("Wizard_Status_FailedToGenerateReport", resourceCulture);
            }
        }
        
        public static string Wizard_Status_FileInUse {
            get {
                return ResourceManager.GetString("Wizard_Status_FileInUse", resourceCulture);
            }
        }
        
        public static string Wizard_Status_GeneratingReport {
            get {
                return ResourceManager.GetString("Wizard_Status_GeneratingReport", resourceCulture);
            }
        }
        
        public static string Wizard_Status_InvalidTemplate {
            get {
                return ResourceManager.GetString("Wizard_Status_InvalidTemplate", resourceCulture);
            }
        }
        
        public static string Wizard_Status_LoadingReportSession {
            get {
                return ResourceManager.GetString("Wizard_Status_LoadingReportSession", resourceCulture);
            }
        }
        
        public static string Wizard_Status_OutputFileInUse {
            get {
                return ResourceManager.GetString("Wizard_Status_OutputFileInUse", resourceCulture);
            }
        }
        
        public static string Wizard_Status_ProcessingFiles {
            get {
                return ResourceManager.GetString("Wizard_Status_ProcessingFiles", resourceCulture);
            }
        }
        
        public static string Wizard_Status_ProcessingFinished {
            get {
                return ResourceManager.GetString("Wizard_Status_ProcessingFinished", resourceCulture);
            }
        }
        
        public static string Wizard_Status_ReportGenerated {
            get {
                return ResourceManager.GetString("Wizard_Status_ReportGenerated", resourceCulture);
            }
        }
        
        public static string Wizard_Status_SavingReportSession {
            get {
                return ResourceManager.GetString("Wizard_Status_SavingReportSession", resourceCulture);
            }
        }
        
        public static string Wizard_Status_TemplateFileDoesNotExist {
            get {
                return ResourceManager.GetString("Wizard_Status_TemplateFileDoesNotExist", resourceCulture);
            }
        }
        
        public static string Wizard_Status_TemplateInUse {
            get {
                return ResourceManager.GetString("Wizard_Status_TemplateInUse", resourceCulture);
            }
        }
        
        public static string Wizard_Status_TemplateReady {
            get {
                return ResourceManager.GetString("Wizard_Status_TemplateReady", resourceCulture);
            }
        }
        
        public static string Wizard_TemplateCategories_Default {
            get {
                return ResourceManager.GetString("Wizard_TemplateCategories_Default", resourceCulture);
            }
        }
        
        public static string Wizard_TemplateContextMenu_Select {
            get {
                return ResourceManager.GetString("Wizard_TemplateContextMenu_Select", resourceCulture);
            }
        }
        
        public static string Wizard_Templates_TemplateXMoved {
            get {
                return ResourceManager.GetString("Wizard_Templates_TemplateXMoved", resourceCulture);
            }
        }
        
        public static string Wizard_Templates_UpdatingPreviews {
            get {
                return ResourceManager.GetString("Wizard_Templates_UpdatingPreviews", resourceCulture);
            }
        }
        
        public static string Wizard_UnhandledExceptionX {
            get {
                return ResourceManager.GetString("Wizard_UnhandledExceptionX", resourceCulture);
            }
        }
        
        public static string Wizard_UnsupportedFileXWasNotAdded {
            get {
                return ResourceManager.GetString("Wizard_UnsupportedFileXWasNotAdded", resourceCulture);
            }
        }
        
        public static string Wizard_UnsupportedXFilesWereNotAdded {
            get {
                return ResourceManager.GetString("Wizard_UnsupportedXFilesWereNotAdded", resourceCulture);
            }
        }
        
        public static string Wizard_WindowTitle {
            get {
                return ResourceManager.GetString("Wizard_WindowTitle", resourceCulture);
            }
        }
        
        public static string Wizard_WorkingMessage {
            get {
                return ResourceManager.GetString("Wizard_WorkingMessage", resourceCulture);
            }
        }
    }
}
