namespace Valvobex.Model.Entities
{
    using System.Collections.Generic;
    using System.Collections.Specialized;

    using Valvobex.Cronos.Model.Interfaces;

    /// <summary>
    /// InspectionItem is a group specialized for image inspection.
    /// </summary>
    public class InspectionItem : AdministrativeItem, IInspectionEntity
    {
        /// <summary>
        /// The collection is created lazily by the getter, so a null field only means it has not
        /// been accessed yet.
        /// </summary>
        private ICollection<InspectionItemGroup> _inspectionItemGroups;

        /// <summary>
        /// Gets or sets the inspection item groups.
        /// </summary>
        public virtual ICollection<InspectionItemGroup> InspectionItemGroups
        {
            get
            {
                if (this._inspectionItemGroups == null)
                {
                    // The fixup handler is attached when the collection is created, so adding a
                    // group anywhere sets its back-reference to this item.
                    var newCollection = new FixupCollection<InspectionItemGroup>();
                    newCollection.CollectionChanged += this.FixupInspectionItemGroups;
                    this._inspectionItemGroups = newCollection;
                }

                return this._inspectionItemGroups;
            }

            set
            {
                // Assigning the same instance again does nothing, so the handler is never attached
                // twice.
                if (!ReferenceEquals(this._inspectionItemGroups, value))
                {
                    var previousValue = this._inspectionItemGroups as FixupCollection<InspectionItemGroup>;
                    if (previousValue != null)
                    {
                        // The handler is removed from the old collection, so changes to the old
                        // collection no longer affect this item.
                        previousValue.CollectionChanged -= this.FixupInspectionItemGroups;
                    }

                    this._inspectionItemGroups = value;
                    // A plain ICollection raises no events. When one is assigned, adds and removes
                    // through it do not fix up InspectionItem on the groups.
                    var newValue = value as FixupCollection<InspectionItemGroup>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += this.FixupInspectionItemGroups;
                    }
                }
            }
        }

        #region IEntity<IInspectionEntity> Members

        /// <summary>
        /// Fixups the collection of entity.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void FixupInspectionItemGroups(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (InspectionItemGroup inspectionItemGroup in e.NewItems)
                {
                    // Setting the back-reference makes the group's own fixup add it to this
                    // collection. Contains returns true there, which stops the loop.
                    inspectionItemGroup.InspectionItem = this;
                }
            }

            if (e.OldItems != null)
            {
                foreach (InspectionItemGroup inspectionItemGroup in e.OldItems)
                {
                    // A removed group is cleared only if it still points to this item, so a group
                    // that has already moved to another item keeps its new owner.
                    if (ReferenceEquals(inspectionItemGroup.InspectionItem, this))
                    {
                        inspectionItemGroup.InspectionItem = null;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="InspectionItem"/> class.
        /// </summary>
        public InspectionItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InspectionItem"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="copy">deep copy</param>
        /// <param name="exact">is the copy exact</param>
        protected InspectionItem(InspectionItem source, bool copy, bool exact)
            : base(source, copy, exact)
        {
            // This item adds no members of its own to copy. There is no DeepCopy override here, so
            // DeepCopy comes from the base class.
            this.DeepCloneMembers(source);
        }

        /// <summary>
        /// Copies members of the source instance to new instance.
        /// </summary>
        /// <param name="source">The source.</param>
        private void DeepCloneMembers(InspectionItem source)
        {
        }

        /// <summary>
        /// Deep clones this instance.
        /// </summary>
        /// <returns>the entity</returns>
        public override IPersistenceEntity DeepClone()
        {
            return new InspectionItem(this, false, false);
        }

        /// <summary>
        /// Exacts the copy.
        /// </summary>
        /// <returns>the entity</returns>
        public override IPersistenceEntity ExactCopy()
        {
            return new InspectionItem(this, false, true);
        }

        #region IInspectionEntity members
        /// <summary>
        /// Gets the inspectionItemGroups.
        /// </summary>
        IEnumerable<IInspectionItemGroupEntity> IInspectionEntity.InspectionItemGroups
        {
            get
            {
                // The concrete collection is returned as is, so callers that cast it back can
                // still change it.
                return this.InspectionItemGroups;
            }
        }
        #endregion
    }
}
