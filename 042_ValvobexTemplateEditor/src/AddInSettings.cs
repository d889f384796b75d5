using System;
using System.Collections.Generic;
using System.Globalization;
using Valvobex.Reporting.Common.ViewModels.Content;
using Valvobex.Reporting.Common.ViewModels.Formulas;

namespace Valvobex.Template.Editor
{
    /// <summary>
    /// The add-in's user settings, kept as AddInSettings.json in the add-in's app data folder.
    /// </summary>
    public class AddInSettings
    {
        public AddInSettings()
        {
            Language = CultureInfo.CurrentUICulture.Name;
            Formulas = new StorableFormulas();
            RecentFields = new Dictionary<string, StorableFields>();
            TablesMetadata = new Dictionary<string, TableMetaData>();
        }

        public string Language { get; set; }
        public StorableFormulas Formulas { get; set; }
        public string LastTableButtonId { get; set; }
        public DateTime LastShutdownTimeUtc { get; set; }
        public Dictionary<string, StorableFields> RecentFields { get; set; }
        public Dictionary<string, TableMetaData> TablesMetadata { get; set; }

        /// <summary>
        /// The recently used fields of an object type; an empty list is kept for a type met first.
        /// </summary>
        public StorableFields GetRecentFields(string objectType)
        {
            StorableFields fields;
            if (!RecentFields.TryGetValue(objectType ?? string.Empty, out fields))
            {
                fields = new StorableFields();
                RecentFields[objectType ?? string.Empty] = fields;
            }
            return fields;
        }

        /// <summary>
        /// The recently used fields of thermal images.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public StorableFields RecentThermalFields
        {
            get { return GetRecentFields(typeof(Valvobex.Atlas.DocXEngine.ProxyObjects.IR).Name); }
        }

        public TableMetaData GetTablesMetadata(string objectType)
        {
            TableMetaData metaData;
            if (!TablesMetadata.TryGetValue(objectType ?? string.Empty, out metaData))
            {
                metaData = new TableMetaData();
                TablesMetadata[objectType ?? string.Empty] = metaData;
            }
            return metaData;
        }
    }
}
