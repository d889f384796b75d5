/*
 * Stored table state: custom table definitions, created empty on first access, plus the last table
 * identifier and the last field title.
 */
namespace Valvobex.Reporting.Common.ViewModels.Content
{
    using System.Collections.Generic;

    using Valvobex.Atlas.Wpf.Common.Mvvm;

    public class TableMetaData : Observable
    {
        private List<StorableTable> customTables;

        public List<StorableTable> CustomTables
        {
            get
            {
                return this.customTables ?? (this.customTables = new List<StorableTable>());
            }
        }

        public string LastTableId { get; set; }

        public string LastFieldTitle { get; set; }
    }
}
