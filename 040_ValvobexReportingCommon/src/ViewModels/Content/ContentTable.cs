/*
 * Group that can be saved. ToStorableTable copies its identifier, title, selected position and a
 * clone of each field into a StorableTable.
 */
using System.Linq;
using Valvobex.Reporting.Common.Models;

namespace Valvobex.Reporting.Common.ViewModels.Content
{
    public class ContentTable : ContentFieldsGroup
    {
        #region Properties

        public bool IsCustom { get; set; }

        #endregion

        public StorableTable ToStorableTable()
        {
            StorableTable table = new StorableTable
            {
                Identifier = Identifier,
                SelectedFieldIndex = SelectedField == null ? 0 : Fields.IndexOf(SelectedField),
                Title = Title
            };

            table.Fields.AddRange(Fields.Cast<WithParameters>().Select(x => x.Clone()));
            return table;
        }
    }
}
