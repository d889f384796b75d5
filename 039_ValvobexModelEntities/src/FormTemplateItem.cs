/*
 * Represents a form template that owns sub-form templates and keeps that many-to-many link in step
 * from both sides. Adding a sub-form to SubFormTemplateItems adds this template to the sub-form's
 * FormTemplateItems, and removing it takes the template back out. DeepClone, DeepCopy and
 * ExactCopy all go through one protected constructor, whose two flags decide how Culture, the
 * sub-forms and SourceID carry over. Validate checks this item and then each sub-form.
 * CascadeDelete walks the sub-forms through a delete action supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Valvobex.CrossCutting.Common;
using Valvobex.Model.Entities.Interfaces;
using Valvobex.Cronos.Common;

namespace Valvobex.Model.Entities
{
    public class FormTemplateItem : InfrastructureItem, IFormTemplateEntity, ICascadeDeletable
    {
        /// <summary>
        /// Backing store for SubFormTemplateItems. It stays null until the getter first creates it
        /// or the setter replaces it.
        /// </summary>
        private ICollection<SubFormTemplateItem> _subFormTemplateItems;

        public virtual string Culture { get; set; }

        public virtual ICollection<SubFormTemplateItem> SubFormTemplateItems
        {
            get
            {
                if (_subFormTemplateItems == null)
                {
                    // The lazily created collection is subscribed right away, so items added
                    // through the getter get their back-link.
                    var newCollection = new FixupCollection<SubFormTemplateItem>();
                    newCollection.CollectionChanged += FixupSubFormTemplateItems;
                    _subFormTemplateItems = newCollection;
                }
                return _subFormTemplateItems;
            }
            set
            {
                // Assigning the same instance again does nothing, so the handler is never attached
                // twice to one collection.
                if (!ReferenceEquals(_subFormTemplateItems, value))
                {
                    // The handler is moved only between FixupCollection instances; any other
                    // ICollection assigned here gets no back-link fixup.
                    var previousValue = _subFormTemplateItems as FixupCollection<SubFormTemplateItem>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupSubFormTemplateItems;
                    }
                    _subFormTemplateItems = value;
                    var newValue = value as FixupCollection<SubFormTemplateItem>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupSubFormTemplateItems;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors each add or remove onto the other side's FormTemplateItems. The Contains checks
        /// stop a duplicate back-link from being added and skip removing one that is not there.
        /// </summary>
        private void FixupSubFormTemplateItems(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (SubFormTemplateItem item in e.NewItems)
                {
                    if (!item.FormTemplateItems.Contains(this))
                    {
                        item.FormTemplateItems.Add(this);
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (SubFormTemplateItem item in e.OldItems)
                {
                    if (item.FormTemplateItems.Contains(this))
                    {
                        item.FormTemplateItems.Remove(this);
                    }
                }
            }
        }

        public FormTemplateItem()
            : base()
        {
        }

        #region IFormTemplateEntity Members

        public IEnumerable<ISubFormTemplateEntity> SubFormTemplateEntities
        {
            get { return SubFormTemplateItems; }
        }

        #endregion

        #region Clone members

        protected FormTemplateItem(FormTemplateItem source, bool copy, bool exact)
            : base(source, copy, exact)
        {
            DeepCloneMembers(source, copy, exact);
        }

        private void DeepCloneMembers(FormTemplateItem source, bool copy, bool exact)
        {
            // If both flags are true, copy wins and exact is ignored.
            if (copy)
            {
                InternalCopy(source);
                return;
            }
            if (exact)
            {
                InternalExactCopy(source);
                return;
            }
            InternalClone(source);
        }

        /// <summary>
        /// A clone records the source's UniqueID as its SourceID, a copy clears SourceID, and an
        /// exact copy keeps the source's own SourceID; the sub-forms are cloned with the same
        /// flags.
        /// </summary>
        private void InternalClone(FormTemplateItem source)
        {
            Culture = source.Culture;
            SubFormTemplateItems = source.SubFormTemplateItems.DeepClone(false, false);
            SourceID = source.UniqueID;
        }

        private void InternalCopy(FormTemplateItem source)
        {
            Culture = source.Culture;
            SubFormTemplateItems = source.SubFormTemplateItems.DeepClone(true, false);
            SourceID = null;
        }
        private void InternalExactCopy(FormTemplateItem source)
        {
            Culture = source.Culture;
            SubFormTemplateItems = source.SubFormTemplateItems.DeepClone(false, true);
            SourceID = source.SourceID;
        }

        public override IPersistenceEntity DeepClone()
        {
            return new FormTemplateItem(this, false, false);
        }

        public override IPersistenceEntity DeepCopy()
        {
            return new FormTemplateItem(this, true, false);
        }

        public override IPersistenceEntity ExactCopy()
        {
            return new FormTemplateItem(this, false, true);
        }

        #endregion

        /// <summary>
        /// Throws InvalidDataException at the first failed check. The year rules reject, for
        /// example, an unset DateTime, whose year is 1.
        /// </summary>
        internal void Validate()
        {
            if (Name == null)
            {
                throw new InvalidDataException("Name cannot be null");
            }
            if (DateCreated.Year < 1970)
            {
                throw new InvalidDataException("DateCreated.Year less than 1970");
            }
            if (DateModified.Year < 1970)
            {
                throw new InvalidDataException("DateModified.Year less than 1970");
            }
            foreach (var subFormTemplateItem in SubFormTemplateItems)
            {
                subFormTemplateItem.Validate();
            }
        }

        void ICascadeDeletable.CascadeDelete(Action<ILibraryEntity> delete)
        {
            // Iterates over a snapshot, so the loop still holds if the delete action or a nested
            // cascade changes SubFormTemplateItems.
            var deleteSubFormTemplateItems = SubFormTemplateItems.ToArray();
            foreach (var item in deleteSubFormTemplateItems)
            {
                // Only sub-forms that implement ICascadeDeletable are handled; each one has its
                // own children cascaded before delete is called on it.
                var cascadeDeletable = item as ICascadeDeletable;
                if (cascadeDeletable != null)
                {
                    cascadeDeletable.CascadeDelete(delete);
                    delete(item);
                }
            }
        }
    }
}
