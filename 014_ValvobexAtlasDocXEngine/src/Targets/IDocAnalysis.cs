/*
 * Read-only view of an analysed template: an error flag, section names per type, disabled
 * sections, fields, Word fields, user properties and named variables. TemplateAnalysis calls
 * Release once it has finished reading.
 */
using System.Collections.Generic;
using Valvobex.Atlas.DocXEngine.TemplateParts;

namespace Valvobex.Atlas.DocXEngine.Targets
{
    public interface IDocAnalysis
    {
        bool HasError { get; }
        List<string> GetSectionNames(DefinedSections sectionType);
        List<string> GetDisabledSectionNames();
        List<Field> GetSectionFields(DefinedSections sectionType, string sectionName = null);
        List<Field> GetAllFields();
        List<WordField> GetWordFields();
        List<UserProperty> GetUserProperties();
        string GetVariable(string variableName);
        void Release();
    }
}
