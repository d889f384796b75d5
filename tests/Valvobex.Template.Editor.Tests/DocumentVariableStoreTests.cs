/*
 * DocumentVariableStore keeps a cache of a Word document's variables and is obtained through
 * ForDocument. Add writes to the document at once and replaces the value of an existing name. Get
 * and GetValue read variables the document already held, and Delete removes a name from both the
 * cache and the document. A value changed on a cached variable reaches the document only when Sync
 * runs.
 */
using System.Linq;
using Microsoft.Office.Interop.Word;
using Valvobex.Template.Editor.Helpers;
using Xunit;

namespace Valvobex.Template.Editor.Tests
{
    public class DocumentVariableStoreTests
    {
        private static string WordValue(Document doc, string name)
        {
            // Reads the document's variables directly, bypassing the store; an absent name gives
            // null.
            return doc.Variables.Cast<Variable>().Where(x => x.Name == name).Select(x => x.Value).FirstOrDefault();
        }

        [Fact]
        public void AddWritesToTheDocumentAndAnExistingNameGetsTheNewValue()
        {
            var doc = new InMemoryDocument("a.docx");
            var store = DocumentVariableStore.ForDocument(doc);

            store.Add("VALVOBEX_TEMPERATURE_UNIT", "Kelvin");
            store.Add("VALVOBEX_TEMPERATURE_UNIT", "Fahrenheit");

            Assert.Equal("Fahrenheit", WordValue(doc, "VALVOBEX_TEMPERATURE_UNIT"));
            // The second Add changes the value of the one variable instead of adding another.
            Assert.Equal(1, doc.Variables.Count);
            Assert.Equal("Fahrenheit", store.GetValue("VALVOBEX_TEMPERATURE_UNIT"));
        }

        [Fact]
        public void TheCacheIsReadFromTheDocumentAndDeleteRemovesFromBoth()
        {
            var doc = new InMemoryDocument("b.docx");
            object value = "x";
            // The variable is written into the document before the store exists, so the store must
            // find it there.
            doc.Variables.Add("A", ref value);
            var store = DocumentVariableStore.ForDocument(doc);

            Assert.Equal("x", store.GetValue("A"));
            // An unknown name gives null instead of throwing.
            Assert.Null(store.Get("B"));

            store.Delete("A");

            Assert.Null(store.Get("A"));
            Assert.Equal(0, doc.Variables.Count);
        }

        [Fact]
        public void SyncWritesValuesChangedOnCachedVariablesIntoTheDocument()
        {
            var doc = new InMemoryDocument("c.docx");
            object value = "VALVOBEX_FIELD_1_IR_2_old";
            doc.Variables.Add("VALVOBEX_GUID_1", ref value);
            var store = DocumentVariableStore.ForDocument(doc);

            var variable = store.Get("VALVOBEX_GUID_1");
            variable.Value = "VALVOBEX_FIELD_1_IR_2_new";
            Assert.True(variable.IsModified);
            // The change marks the cached variable modified but leaves the document's old value
            // until Sync.
            Assert.Equal("VALVOBEX_FIELD_1_IR_2_old", WordValue(doc, "VALVOBEX_GUID_1"));

            store.Sync();

            Assert.Equal("VALVOBEX_FIELD_1_IR_2_new", WordValue(doc, "VALVOBEX_GUID_1"));
            // Sync keeps the same cached object rather than building a new one.
            Assert.Same(variable, store.Get("VALVOBEX_GUID_1"));
        }
    }
}
