/*
 * Checks the document dialogs against an in-memory Word document opened in an in-memory
 * application. The constructor sets the app name and the en-US culture, opens a fresh document for
 * the test, and creates the add-in. It ignores only the file-not-found and type-load failures that
 * construction can raise. Parameterless view models then act on that document: after OK, each test
 * checks the document's custom properties or variables, or the dialog's finished state.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;
using Valvobex.Atlas.Localization;
using Valvobex.Atlas.Wpf;
using Valvobex.Template.Editor.Helpers;
using Valvobex.Template.Editor.ViewModels;
using Xunit;
using ApplicationFactory = Microsoft.Office.Tools.Word.ApplicationFactory;

namespace Valvobex.Template.Editor.Tests
{
    /// <summary>
    /// The dialogs over the active document's properties, variables and units. The add-in registers
    /// itself before its control flow starts, which needs WPF (missing under Mono).
    /// </summary>
    public class DocumentDialogTests
    {
        private readonly InMemoryDocument doc = new InMemoryDocument("a.docx");

        public DocumentDialogTests()
        {
            Valvobex.Atlas.DocXEngine.Io.IOHelpers.AppName = "TemplateEditorTests";
            LanguageManager.AddResourceAssembly(typeof(AtlasLocalization).Assembly);
            LanguageManager.Culture = new CultureInfo("en-US");
            var word = new InMemoryApplication();
            word.Open(doc);
            // Any other exception from the add-in still fails the test.
            try { new ThisAddIn(word, new CustomTaskPaneCollection(), new ApplicationFactory()); }
            catch (System.Exception e) when (e is FileNotFoundException || e is System.TypeLoadException) { }
        }

        /// <summary>
        /// Reads the custom properties straight from the document, bypassing the dialogs.
        /// </summary>
        private DocumentProperties Properties => (DocumentProperties)doc.CustomDocumentProperties;

        [Fact]
        public void ANewPropertyIsSavedWithTheNameAndValueTypedIntoItsRow()
        {
            var vm = new EditDocumentPropertiesViewModel();
            vm.AddPropertyCommand.Execute(null);
            var row = vm.FilteredProperties.Single();
            row.Name = "Customer";
            row.Content = "ACME";
            // OK writes the new row's name and content into the document as a custom property.
            vm.OkCommand.Execute(null);
            Assert.Equal("ACME", Properties["Customer"].Value);
        }

        [Fact]
        public void ANewPropertyIsSavedBesideOneNamedLikeItsDefaultName()
        {
            Properties.Add("VALVOBEX_PROP_2", false, MsoDocProperties.msoPropertyTypeString, "x", null);
            var vm = new EditDocumentPropertiesViewModel();
            vm.AddPropertyCommand.Execute(null);
            vm.OkCommand.Execute(null);
            // The new property is added beside "VALVOBEX_PROP_2" and does not replace it, so the
            // document holds two.
            Assert.Equal(2, Properties.Count);
        }

        [Fact]
        public void ANumberPropertyShownInThePropertiesDialogStaysInTheDocument()
        {
            Properties.Add("Pages", false, MsoDocProperties.msoPropertyTypeNumber, 3, null);
            var vm = new EditDocumentPropertiesViewModel();
            // The number 3 shows as the text "3", and OK stores it back as the number 3.
            Assert.Equal("3", vm.FilteredProperties.Single().Content);
            vm.OkCommand.Execute(null);
            Assert.Equal(3, Properties["Pages"].Value);
        }

        [Fact]
        public void AnUnchangedNumberPropertyKeepsItsTypeInTheReportPropertiesDialog()
        {
            Properties.Add("Pages", false, MsoDocProperties.msoPropertyTypeNumber, 3, null);
            var vm = new ReportPropertiesViewModel(new ApplicationFactory().GetVstoObject(doc));
            Assert.Equal("3", vm.Options.Single().Content);
            vm.OkCommand.Execute(null);
            // An untouched number property stays of number type after OK instead of becoming text.
            Assert.Equal(MsoDocProperties.msoPropertyTypeNumber, Properties["Pages"].Type);
        }

        [Fact]
        public void TheUnitsDialogConfirmsWhenTheStoredUnitIsNotListed()
        {
            // Neither stored unit value is among the listed units, yet OK still finishes the
            // dialog.
            DocumentVariableStore.ForDocument(doc).Add("VALVOBEX_TEMPERATURE_UNIT", "Signal");
            DocumentVariableStore.ForDocument(doc).Add("VALVOBEX_DISTANCE_UNIT", "2");
            var vm = new UnitsViewModel(new DocumentViewModel(new ApplicationFactory().GetVstoObject(doc), "doc1"));
            vm.OkCommand.Execute(null);
            Assert.True(vm.IsDone);
        }

        [Fact]
        public void ANewVariableIsSavedBesideOneNamedLikeItsDefaultName()
        {
            DocumentVariableStore.ForDocument(doc).Add("VALVOBEX_VAR_2", "x");
            var vm = new EditDocumentVariablesViewModel();
            vm.AddVariableCommand.Execute(null);
            vm.OkCommand.Execute(null);
            // The new variable is added beside "VALVOBEX_VAR_2" and does not replace it, so the
            // document holds two.
            Assert.Equal(2, doc.Variables.Count);
        }

        [Fact]
        public void RemoveDeletesOneOfTwoEqualVariables()
        {
            var vm = new EditDocumentVariablesViewModel();
            vm.AddVariableCommand.Execute(null);
            vm.AddVariableCommand.Execute(null);
            // Both rows now have the same name; removing the selected one must leave the other in
            // place.
            vm.Variables[1].Name = vm.Variables[0].Name;
            vm.Selected = vm.Variables[1];
            vm.RemoveVariableCommand.Execute(null);
            Assert.Single(vm.Variables);
        }
    }
}
