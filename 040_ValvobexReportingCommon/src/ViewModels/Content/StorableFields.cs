/*
 * Holds stored field-choice state: a list of recent fields, created empty on first read, plus the
 * last group identifier and last field title.
 */
namespace Valvobex.Reporting.Common.ViewModels.Content
{
    using System.Collections.Generic;

    using Valvobex.Atlas.Wpf.Common.Mvvm;
    using Valvobex.Reporting.Common.Models;

    public class StorableFields : Observable
    {
        private List<WithParameters> recentFields;

        public List<WithParameters> RecentFields
        {
            get
            {
                return this.recentFields ?? (this.recentFields = new List<WithParameters>());
            }
        }

        public string LastGroupId { get; set; }

        public string LastFieldTitle { get; set; }
    }
}
