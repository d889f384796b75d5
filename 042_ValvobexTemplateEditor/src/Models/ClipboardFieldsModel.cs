using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Template.Editor.ControlFlow;
using Valvobex.Template.Editor.Helpers;
using Valvobex.Template.Editor.ViewModels;
using System.Collections.Generic;
using System.Reflection;

namespace Valvobex.Template.Editor.Models
{
    /// <summary>
    /// Data Structure Of Rubbish, just storing the Cut/Copy/Remove signal based on what 
    /// document currently is the primary selection.
    /// </summary>
    public class ClipboardFieldsModel
    {
        /// <summary>
        /// Document from where the copy/cut was initiated. This shall be pushed back into
        /// the <see cref="FieldSelectionViewModel"/> to restore fields correctly.
        /// </summary>
        public string SourceDocId { get; private set; }

        /// <summary>
        /// <para>Ids (alternatively named fields) of the fields we copied. Each id has its variable
        /// instance stored at the same position in <see cref="FieldVariables"/>.</para>
        /// <para>Eg. you can't get a field variable from a string, chart or table. Look to OtherIds to see
        /// what you're missing in that case.</para>
        /// </summary>
        public List<string> FieldIds { get; private set; }

        /// <summary>
        /// <para>Instances of the fields we copied. Can be accesses using <see cref="FieldIds"/>. </para>
        /// </summary>
        public List<DocumentVariable> FieldVariables { get; private set; }

        /// <summary>
        /// <para>Lists unknown ids copied that was tested against the entire field selection view model.
        /// Ids listed here weren't fields - thus their variable instance could not be located.</para>
        /// </summary>
        public List<string> OtherIds { get; private set; }

        /// <summary>
        /// Pointer whether this was a "cut" signal.
        /// </summary>
        public bool WasCut { get; private set; }

        /// <summary>
        /// Factory method to create and fill this dummy data structure. Basically called
        /// from any Cut /Copy/ Remove commands.
        /// </summary>
        /// <param name="srcDocId">Id of the source document that had its fields collected.</param>
        /// <param name="wasCut">Was this called as a result of a Cut command?</param>
        /// <returns></returns>
        public static ClipboardFieldsModel Create(string srcDocId, bool wasCut)
        {
            // Cannot do anything if the source document has closed while copying
            var srcVm = DocumentViewModel.WithId(srcDocId);
            // Returns null when the source document is no longer open, so callers must check the
            // result.
            if (srcVm == null)
                return null;

            var fieldIds = new List<string>();
            var otherIds = new List<string>();
            var fields = new List<DocumentVariable>();

            if (srcVm.CopyPasteSelectedControls != null)
            {
                // Each copied id is sorted by whether it resolves to a document variable, so
                // FieldIds and FieldVariables stay parallel, index by index.
                foreach (var id in srcVm.CopyPasteSelectedControls)
                {
                    var fieldVariable = srcVm.Variables.Get(id);
                    if (fieldVariable == null)
                    {
                        otherIds.Add(id);
                        continue;
                    }

                    fields.Add(fieldVariable);
                    fieldIds.Add(id);
                }
            }

            // The copied values are logged only in developer mode.
            if (StartupFlow.IsDeveloperMode)
            {
                Log.Debug(wasCut ? "Will cut: " : "Will copy: ");
                foreach (var fld in fields)
                {
                    Log.Debug("\t" + fld.Value);
                }
            }

            var result = new ClipboardFieldsModel
            {
                SourceDocId = srcDocId,
                FieldIds = fieldIds,
                FieldVariables = fields,
                OtherIds = otherIds,
                WasCut = wasCut
            };
            return result;
        }
    }
}
