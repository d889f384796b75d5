/*
 * Defines a label/value template entity that links many-to-many with sub-form templates and
 * one-to-many with value dictionary entries. Both collections are created lazily as
 * FixupCollection instances, whose change events update the other side of each link. The setters
 * move that subscription when a collection is replaced. Three copy modes share one protected
 * constructor and differ in how they set SourceID and in the flags they pass to the dictionary
 * entries' DeepClone. Validate checks the required fields and each dictionary entry, and
 * CascadeDelete detaches sub-form templates and deletes dictionary entries through a callback the
 * caller supplies.
 */
using Valvobex.Model.Entities.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Valvobex.Model.Entities
{
    public class LabelValueTemplateItem : InfrastructureItem, ILabelValueTemplateEntity, ICascadeDeletable
    {
        #region Fundamental Properties

        public virtual bool InDictionary { get; set; }

        public virtual string Label { get; set; }

        public virtual string Value { get; set; }

        public virtual int SortOrder { get; set; }

        public virtual string Culture { get; set; }

        #endregion

        #region Associated Entity References

        private ICollection<SubFormTemplateItem> _subFormTemplateItems;

        public virtual ICollection<SubFormTemplateItem> SubFormTemplateItems
        {
            get
            {
                // The collection is created on first read, so the getter never returns null unless
                // null was assigned through the setter. The handler is attached before the
                // collection is handed out.
                if (_subFormTemplateItems == null)
                {
                    var newCollection = new FixupCollection<SubFormTemplateItem>();
                    newCollection.CollectionChanged += FixupSubFormTemplateItems;
                    _subFormTemplateItems = newCollection;
                }
                return _subFormTemplateItems;
            }
            set
            {
                if (!ReferenceEquals(_subFormTemplateItems, value))
                {
                    // The handler is removed from the old collection so its later changes no
                    // longer touch this entity. A replacement that is not a FixupCollection is
                    // stored but gets no handler, so its changes are not mirrored on the linked
                    // items.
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
        /// Mirrors changes on each sub-form template's LabelValueTemplateItems: added templates
        /// gain this entity and removed ones lose it. The Contains checks keep the reverse list
        /// free of duplicates when that side already holds the link.
        /// </summary>
        private void FixupSubFormTemplateItems(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (SubFormTemplateItem item in e.NewItems)
                {
                    if (!item.LabelValueTemplateItems.Contains(this))
                    {
                        item.LabelValueTemplateItems.Add(this);
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (SubFormTemplateItem item in e.OldItems)
                {
                    if (item.LabelValueTemplateItems.Contains(this))
                    {
                        item.LabelValueTemplateItems.Remove(this);
                    }
                }
            }
        }

        private ICollection<ValueDictionaryItem> _valueDictionaryItems;

        public virtual ICollection<ValueDictionaryItem> ValueDictionaryItems
        {
            get
            {
                if (_valueDictionaryItems == null)
                {
                    var newCollection = new FixupCollection<ValueDictionaryItem>();
                    newCollection.CollectionChanged += FixupValueDictionaryItems;
                    _valueDictionaryItems = newCollection;
                }
                return _valueDictionaryItems;
            }
            set
            {
                if (!ReferenceEquals(_valueDictionaryItems, value))
                {
                    var previousValue = _valueDictionaryItems as FixupCollection<ValueDictionaryItem>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupValueDictionaryItems;
                    }
                    _valueDictionaryItems = value;
                    var newValue = value as FixupCollection<ValueDictionaryItem>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupValueDictionaryItems;
                    }
                }
            }
        }

        private void FixupValueDictionaryItems(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Each added entry gets its TemplateItem pointed at this entity, which replaces any
            // earlier owner.
            if (e.NewItems != null)
            {
                foreach (ValueDictionaryItem item in e.NewItems)
                {
                    item.TemplateItem = this;
                }
            }
            if (e.OldItems != null)
            {
                foreach (ValueDictionaryItem item in e.OldItems)
                {
                    // The owner is cleared only if it is still this entity, so an entry already
                    // moved to another template keeps its new owner.
                    if (ReferenceEquals(item.TemplateItem, this))
                    {
                        item.TemplateItem = null;
                    }
                }
            }
        }
        #endregion

        #region Construction

        public LabelValueTemplateItem()
        {
        }

        protected LabelValueTemplateItem(LabelValueTemplateItem source, bool copy, bool exact)
            : base(source, copy, exact)
        {
            DeepCloneMembers(source, copy, exact);
        }

        void DeepCloneMembers(LabelValueTemplateItem source, bool copy, bool exact)
        {
            // copy is tested first, so copy true together with exact true still performs a plain
            // copy.
            if (copy)
            {
                InternalCopy(source);
            }
            else if (exact)
            {
                InternalExactCopy(source);
            }
            else
            {
                InternalClone(source);
            }
        }

        /// <summary>
        /// A clone records the source's UniqueID as SourceID and clones the dictionary entries with
        /// flags false, false. None of the three modes copies SubFormTemplateItems, so every new
        /// instance starts with no sub-form template links.
        /// </summary>
        void InternalClone(LabelValueTemplateItem source)
        {
            SourceID = source.UniqueID;

            Culture = source.Culture;
            SortOrder = source.SortOrder;
            Label = source.Label;
            Value = source.Value;
            InDictionary = source.InDictionary;

            ValueDictionaryItems = source.ValueDictionaryItems.DeepClone(false, false);
        }

        void InternalCopy(LabelValueTemplateItem source)
        {
            // A copy has no SourceID, and its dictionary entries are cloned in copy mode.
            SourceID = null;

            Culture = source.Culture;
            SortOrder = source.SortOrder;
            Label = source.Label;
            Value = source.Value;
            InDictionary = source.InDictionary;

            ValueDictionaryItems = source.ValueDictionaryItems.DeepClone(true, false);
        }

        void InternalExactCopy(LabelValueTemplateItem source)
        {
            // An exact copy keeps the source's SourceID rather than pointing at the source itself.
            SourceID = source.SourceID;

            Culture = source.Culture;
            SortOrder = source.SortOrder;
            Label = source.Label;
            Value = source.Value;
            InDictionary = source.InDictionary;

            ValueDictionaryItems = source.ValueDictionaryItems.DeepClone(false, true);
        }
        #endregion

        #region Entity Copying

        /// <summary>
        /// The flag pairs map to the modes: (false, false) is a clone, (true, false) a copy and
        /// (false, true) an exact copy.
        /// </summary>
        public override IPersistenceEntity DeepClone()
        {
            return new LabelValueTemplateItem(this, false, false);
        }


        public override IPersistenceEntity DeepCopy()
        {
            return new LabelValueTemplateItem(this, true, false);
        }

        public override IPersistenceEntity ExactCopy()
        {
            return new LabelValueTemplateItem(this, false, true);
        }
        #endregion

        #region LabelValueTemplateItem Entity Members

        #region Associations
        /// <summary>
        /// Exposes the live collections through covariant IEnumerable, without copying them.
        /// </summary>
        public IEnumerable<ISubFormTemplateEntity> SubFormTemplateEntities
        {
            get { return SubFormTemplateItems; }
        }

        public IEnumerable<IValueDictionaryEntity> ValueDictionaryEntities
        {
            get { return ValueDictionaryItems; }
        }
        #endregion

        #region Maintenance

        /// <summary>
        /// Throws InvalidDataException at the first check that fails, in the order shown. For
        /// example, an entity whose DateCreated was never set holds default(DateTime), which is
        /// year 1, and fails the 1970 check.
        /// </summary>
        public void Validate()
        {
            if (Name == null)
            {
                throw new InvalidDataException("Name cannot be null");
            }
            if (Label == null)
            {
                throw new InvalidDataException("Label cannot be null");
            }
            if (DateCreated.Year < 1970)
            {
                throw new InvalidDataException("DateCreated.Year less than 1970");
            }
            if (DateModified.Year < 1970)
            {
                throw new InvalidDataException("DateModified.Year less than 1970");
            }
            if (Value == null)
            {
                throw new InvalidDataException("Value cannot be null");
            }
            // This is true only when null was assigned through the setter, because otherwise the
            // getter creates a collection.
            if (ValueDictionaryItems == null)
            {
                throw new InvalidDataException("ValueDictionaryItems cannot be null");
            }
            foreach (var valueDictionaryItem in ValueDictionaryItems)
            {
                valueDictionaryItem.Validate();
            }
        }

        /// <summary>
        /// First detaches this entity from every sub-form template. Then each dictionary entry that
        /// implements ICascadeDeletable deletes its own dependents and is itself deleted. Entries
        /// that do not implement it are neither deleted nor removed from the collection.
        /// </summary>
        void ICascadeDeletable.CascadeDelete(Action<ILibraryEntity> delete)
        {
            // Remove references to LabelValueTemplateItem
            SubFormTemplateItems.Clear();

            // CASCADE DELETE ValueDictionaryItem and their dependents
            var itemsToDelete = ValueDictionaryItems.ToArray();
            // The loop walks a snapshot taken by ToArray, so the callbacks can change
            // ValueDictionaryItems without breaking it.
            foreach (var item in itemsToDelete)
            {
                var cascadeDeleter = item as ICascadeDeletable;
                if (cascadeDeleter != null)
                {
                    // Let item cascade delete its own depdendents, then delete it from the library
                    cascadeDeleter.CascadeDelete(delete);
                    delete(item);
                }
            }
        }

        #endregion

        #region Relationship Maintenance

        public void RemoveTemplateValue(IValueDictionaryEntity entity)
        {
            // The cast throws InvalidCastException for any other IValueDictionaryEntity type. When
            // the collection is the default FixupCollection, removal also clears the entry's
            // TemplateItem.
            ValueDictionaryItems.Remove((ValueDictionaryItem)entity);
        }

        public IValueDictionaryEntity CreateAndAddValueDictionaryEntity(string name)
        {
            // Initialize runs before Add, so the entry is set up before the fixup handler assigns
            // this entity as its TemplateItem.
            var entity = new ValueDictionaryItem { Name = name };
            entity.Initialize();
            ValueDictionaryItems.Add(entity);
            return entity;
        }

        #endregion

        #endregion
    }
}
