/*
 * Builds ContentTable objects in three ways: restoring a custom table from its stored form,
 * generating predefined tables from the field groups that ContentFieldsFactory derives from a
 * proxy type, and building the formulas table from stored formulas. Predefined tables get every
 * field selected and list fields set to use all entries. For IR outside table editing, five
 * measurement groups are dropped as separate tables, and their fields are cloned into one combined
 * measurements table appended at the end.
 */
namespace Valvobex.Reporting.Common.ViewModels.Content
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Valvobex.Atlas.DocXEngine.ProxyObjects;
    using Valvobex.Reporting.Common.Helpers;
    using Valvobex.Reporting.Common.ViewModels.Formulas;

    public static class ContentTablesFactory
    {
        /// <summary>
        /// Identifier given to the table from CreateFormulasTable, so other code can tell it apart
        /// from predefined and custom tables.
        /// </summary>
        public static readonly string FormulasIdentifier = "FormulasTable";

        public static ContentTable FromStorableTable(StorableTable storableTable)
        {
            // Restored tables are always marked custom; ProxyType is left unset here.
            var contentTable = new ContentTable { Identifier = storableTable.Identifier, IsCustom = true, Title = storableTable.Title };
            // ToList materialises the fields once, so the same instances fill the table and serve
            // the selection lookup below.
            var contentFields = storableTable.Fields.Select(x => ContentFieldsFactory.Create(x)).ToList();
            foreach (var field in contentFields)
            {
                contentTable.Fields.Add(field);
            }

            // ElementAtOrDefault yields null for an out-of-range index, e.g. index 3 with two
            // fields or a negative index, leaving no field selected.
            contentTable.SelectedField = contentFields.ElementAtOrDefault(storableTable.SelectedFieldIndex);

            return contentTable;
        }

        /// <summary>
        /// When forTableEditing is true, the measurement groups stay separate tables and no
        /// combined table is added.
        /// </summary>
        public static List<ContentTable> CreatePredefined(Type proxyType, bool forTableEditing = false)
        {
            var contentTables = new List<ContentTable>();
            var fieldGroups = ContentFieldsFactory.CreateAll(proxyType);

            // create one table for each group
            var groupIdentifiersToSkip = new List<string>();
            // Skipping applies only when both conditions hold; these five groups are rebuilt as
            // one combined table further down.
            if (!forTableEditing && proxyType == typeof(IR))
            {
                var removeMeasConv = new[] { "Predefined_Areas", "Predefined_Deltas", "Predefined_Ellipses",
                    "Predefined_Lines", "Predefined_Spotmeters" };
                groupIdentifiersToSkip.AddRange(removeMeasConv);
            }

            foreach (var group in fieldGroups)
            {
                if (!groupIdentifiersToSkip.Contains(group.Identifier))
                {
                    var predefinedTable = new ContentTable
                                              {
                                                  IsCustom = false,
                                                  Identifier = group.Identifier,
                                                  ProxyType = proxyType,
                                                  Title = group.Title
                                              };
                    foreach (var field in group.Fields)
                    {
                        // The group's own field instances are added, not copies, so
                        // group.SelectedField later points into this table's Fields.
                        field.IsSelected = true;
                        var listField = field as ContentListField;
                        if (listField != null)
                        {
                            listField.UseAllEntries = true;
                        }

                        predefinedTable.Fields.Add(field);
                    }

                    if (string.Equals(predefinedTable.Identifier, "Predefined_Meterlinks"))
                    {
                        // Special processing for the meterlink table
                        for (int index = 0; index < predefinedTable.Fields.Count; index++)
                        {
                            // Only the first meterlink field stays selected: with three fields the
                            // flags become true, false, false.
                            predefinedTable.Fields[index].IsSelected = index == 0;
                        }
                    }

                    predefinedTable.SelectedField = group.SelectedField;
                    contentTables.Add(predefinedTable);
                }
            }

            // special contenttable just for measurements

            if (!forTableEditing && proxyType == typeof(IR))
            {
                // This order sets the field order in the combined table: spotmeter fields first,
                // then lines, areas, ellipses and deltas.
                var measurementTableIds = new[] { "Predefined_Spotmeters", "Predefined_Lines", "Predefined_Areas", "Predefined_Ellipses", "Predefined_Deltas" };
                var allmeasurementTable = new ContentTable
                                              {
                                                  Identifier = "Predefined_AllMeasurements",
                                                  IsCustom = false,
                                                  ProxyType = proxyType,
                                                  Title = LT.T("Addin_Tables_Measurements")
                                              };

                foreach (var measurementTableId in measurementTableIds)
                {
                    // A group missing for this proxy type gives null and contributes no fields.
                    var measurementTable = fieldGroups.Where(x => string.Equals(measurementTableId, x.Identifier)).FirstOrDefault();
                    if (measurementTable != null)
                    {
                        foreach (var field in measurementTable.Fields)
                        {
                            var clone = ContentFieldsFactory.Clone(field);

                            clone.IsSelected = true;
                            var listField = clone as ContentListField;
                            if (listField != null)
                            {
                                listField.UseAllEntries = true;
                            }

                            // The clone's title is replaced with the summary, leaving the source
                            // field's title unchanged.
                            clone.Title = field.GetSummary();
                            allmeasurementTable.Fields.Add(clone);
                        }
                    }
                }

                // Added after all predefined tables, even when no measurement group was found and
                // it has no fields.
                contentTables.Add(allmeasurementTable);
            }

            return contentTables;
        }

        /// <summary>
        /// Without stored formulas the table comes back empty. CreateFormulas must fill Fields
        /// before FindSelected searches them.
        /// </summary>
        public static ContentTable CreateFormulasTable(StorableFormulas storableFormulas = null)
        {
            var contentTable = new ContentTable { Title = LT.T("Formulas_GroupTitle"), ProxyType = typeof(IR), Identifier = FormulasIdentifier };
            if (storableFormulas != null)
            {
                storableFormulas.CreateFormulas(contentTable.Fields);
                contentTable.SelectedField = storableFormulas.FindSelected(contentTable.Fields);
            }

            return contentTable;
        }
    }
}
