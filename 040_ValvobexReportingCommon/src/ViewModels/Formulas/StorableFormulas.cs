/*
 * Holds a list of formula parameter sets together with the title of the formula that was selected.
 * Create copies the fields in by cloning them. CreateFormulas rebuilds fields through
 * ContentFieldsFactory, and FindSelected matches the stored title to pick one again.
 */
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Reporting.Common.Models;
using Valvobex.Reporting.Common.ViewModels.Content;
using System.Collections.Generic;
using System.Linq;

namespace Valvobex.Reporting.Common.ViewModels.Formulas
{
    public class StorableFormulas : Observable
    {
        private List<WithParameters> formulas;
        public List<WithParameters> Formulas
        {
            // Created on first read, so Formulas is never null even when no list was assigned.
            get { return formulas ?? (formulas = new List<WithParameters>()); }
        }

        public string LastFormulaTitle { get; set; }

        public static StorableFormulas Create(List<ContentField> source, ContentField selected)
        {
            // A null selection stores a null title, and FindSelected then falls back to the first
            // field.
            var title = selected == null ? null : selected.Title;
            var formulas = source.Select(x => x.Clone()).ToList();

            return new StorableFormulas()
            {
                formulas = formulas,
                LastFormulaTitle = title
            };
        }

        public void CreateFormulas(IList<ContentField> targetList)
        {
            foreach (var item in Formulas)
            {
                // Entries the factory cannot build are skipped. The target list is appended to,
                // not cleared.
                var field = ContentFieldsFactory.Create(item);
                if (field != null)
                {
                    targetList.Add(field);
                }
            }
        }

        public ContentField FindSelected(IList<ContentField> sourceList)
        {
            // Titles match case-insensitively and the first match wins among duplicates. No match,
            // or a null title, falls back to the first field, or null for an empty list.
            var result = sourceList.Where(x => string.Equals(x.Title, LastFormulaTitle, System.StringComparison.InvariantCultureIgnoreCase))
                                   .FirstOrDefault();
            return result ?? sourceList.FirstOrDefault();
        }
    }
}
