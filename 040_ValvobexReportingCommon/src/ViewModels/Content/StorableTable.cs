/*
 * Stored form of a custom table that ContentTablesFactory.FromStorableTable turns back into a
 * ContentTable, keeping title, identifier, field list and the selected field's index.
 */
namespace Valvobex.Reporting.Common.ViewModels.Content
{
    using System.Collections.Generic;
    using System.Linq.Expressions;

    using Valvobex.Atlas.Wpf.Common.Mvvm;
    using Valvobex.Reporting.Common.Models;

    public class StorableTable : Observable
    {
        private List<WithParameters> contentFields;

        private string identifier;

        private string title;

        public string Title
        {
            get
            {
                return this.title;
            }

            set
            {
                // Assigning an equal value returns early and raises no change notification;
                // string.Equals treats two nulls as equal.
                if (string.Equals(this.title, value))
                {
                    return;
                }

                this.title = value;
                this.OnPropertyChanged(() => this.Title);
            }
        }

        public string Identifier
        {
            get
            {
                return this.identifier;
            }

            set
            {
                if (string.Equals(this.identifier, value))
                {
                    return;
                }

                this.identifier = value;
                this.OnPropertyChanged(() => this.Identifier);
            }
        }

        public List<WithParameters> Fields
        {
            get
            {
                // Created on first read, so it is never null; with no setter, callers fill the
                // list in place.
                return this.contentFields ?? (this.contentFields = new List<WithParameters>());
            }
        }

        /// <summary>
        /// Index into Fields; a value outside its range restores with no selected field, and
        /// changes raise no notification.
        /// </summary>
        public int SelectedFieldIndex { get; set; }
    }
}
