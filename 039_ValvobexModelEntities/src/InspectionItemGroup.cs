/*
 * Keeps an inspection group and everything attached to it in step, and cascades saving from the
 * group to its data items. Each navigation collection is lazily created as a FixupCollection whose
 * CollectionChanged handler updates the back reference on the other side: a single
 * InspectionItemGroup on form items, and an InspectionItemGroups collection on IR image, visual
 * image and sound items. The InspectionItem reference and the InspectionItemUniqueID key correct
 * each other, and _settingFK stops the two setters from undoing each other's work. The copy
 * constructor clones the children and reattaches them, and the save overrides call the base first
 * and then each data entity in turn.
 */
namespace Valvobex.Model.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using Valvobex.Cronos.Diagnostics.Log;
    using Valvobex.Cronos.Model;
    using Valvobex.Cronos.Model.Interfaces;

    /// <summary>
    /// InspectionItemGroup is a group specialized for image inspection.
    /// </summary>
    public class InspectionItemGroup : AnalysisGroup, IInspectionItemGroupEntity
    {
        /// <summary>
        /// Key of the owning inspection item; kept equal to InspectionItem.UniqueID whenever
        /// InspectionItem is set.
        /// </summary>
        private Guid? _inspectionItemUniqueID;

        /// <summary>
        /// Backing fields for the child collections; each getter creates one on first read, so
        /// assigning null makes the next read return a fresh empty collection.
        /// </summary>
        private ICollection<IRImageDataItem> _iRImageDataItems;

        private ICollection<VisualImageDataItem> _visualImageDataItems;

        private InspectionItem _inspectionItem;

        private ICollection<FormItem> _formItems;

        private ICollection<SoundDataItem> _soundDataItems;

        /// <summary>
        /// True only while the InspectionItemUniqueID setter runs; tells FixupInspectionItem not to
        /// reset the key to null when that setter itself clears InspectionItem.
        /// </summary>
        private bool _settingFK;

        #region Primitive Properties

        /// <summary>
        /// Gets or sets Inspection item Unique Identifier.
        /// </summary>
        public virtual Guid? InspectionItemUniqueID
        {
            get
            {
                return this._inspectionItemUniqueID;
            }

            set
            {
                try
                {
                    // The flag is raised before any change so that the InspectionItem = null below
                    // reaches FixupInspectionItem with _settingFK true; finally lowers it even if
                    // the fixup throws.
                    this._settingFK = true;
                    if (this._inspectionItemUniqueID != value)
                    {
                        // Example: the group points to an item whose UniqueID is A and the key is
                        // set to B, so the reference is cleared and the group is removed from A's
                        // groups. Setting the key to A itself leaves the reference alone.
                        if (this.InspectionItem != null && this.InspectionItem.UniqueID != value)
                        {
                            this.InspectionItem = null;
                        }

                        // Assigned after the reference is cleared, so the new value is what
                        // remains even though the fixup ran in between.
                        this._inspectionItemUniqueID = value;
                    }
                }
                finally
                {
                    this._settingFK = false;
                }
            }
        }

        #endregion

        #region Navigation Properties

        /// <summary>
        /// Gets or sets the IR image data items.
        /// </summary>
        public virtual ICollection<IRImageDataItem> IRImageDataItems
        {
            get
            {
                if (this._iRImageDataItems == null)
                {
                    var newCollection = new FixupCollection<IRImageDataItem>();
                    newCollection.CollectionChanged += this.FixupIRImageDataItems;
                    this._iRImageDataItems = newCollection;
                }

                return this._iRImageDataItems;
            }

            set
            {
                // The reference check keeps a collection that is assigned again from being given
                // the handler twice.
                if (!ReferenceEquals(this._iRImageDataItems, value))
                {
                    // Only a FixupCollection carries the handler; a plain ICollection is stored as
                    // given, and later changes to it update no back references. Unhooking the old
                    // collection stops it from changing this group's links after it is replaced.
                    var previousValue = this._iRImageDataItems as FixupCollection<IRImageDataItem>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= this.FixupIRImageDataItems;
                    }

                    this._iRImageDataItems = value;
                    var newValue = value as FixupCollection<IRImageDataItem>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += this.FixupIRImageDataItems;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the visual image data items.
        /// </summary>
        public virtual ICollection<VisualImageDataItem> VisualImageDataItems
        {
            get
            {
                if (this._visualImageDataItems == null)
                {
                    var newCollection = new FixupCollection<VisualImageDataItem>();
                    newCollection.CollectionChanged += this.FixupVisualImageDataItems;
                    this._visualImageDataItems = newCollection;
                }

                return this._visualImageDataItems;
            }

            set
            {
                if (!ReferenceEquals(this._visualImageDataItems, value))
                {
                    var previousValue = this._visualImageDataItems as FixupCollection<VisualImageDataItem>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= this.FixupVisualImageDataItems;
                    }

                    this._visualImageDataItems = value;
                    var newValue = value as FixupCollection<VisualImageDataItem>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += this.FixupVisualImageDataItems;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the inspection item.
        /// </summary>
        public virtual InspectionItem InspectionItem
        {
            get
            {
                return this._inspectionItem;
            }

            set
            {
                // This check ends the round trip: FixupInspectionItem adds the group to the item's
                // collection, whose handler sets InspectionItem = this again, and that second call
                // does nothing here.
                if (!ReferenceEquals(this._inspectionItem, value))
                {
                    var previousValue = this._inspectionItem;
                    // The field is set before the fixup because FixupInspectionItem reads the new
                    // value through the property.
                    this._inspectionItem = value;
                    this.FixupInspectionItem(previousValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the form items.
        /// </summary>
        public virtual ICollection<FormItem> FormItems
        {
            get
            {
                if (this._formItems == null)
                {
                    var newCollection = new FixupCollection<FormItem>();
                    newCollection.CollectionChanged += this.FixupFormItems;
                    this._formItems = newCollection;
                }

                return this._formItems;
            }

            set
            {
                if (!ReferenceEquals(this._formItems, value))
                {
                    var previousValue = this._formItems as FixupCollection<FormItem>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= this.FixupFormItems;
                    }

                    this._formItems = value;
                    var newValue = value as FixupCollection<FormItem>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += this.FixupFormItems;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the sound data items.
        /// </summary>
        public virtual ICollection<SoundDataItem> SoundDataItems
        {
            get
            {
                if (this._soundDataItems == null)
                {
                    var newCollection = new FixupCollection<SoundDataItem>();
                    newCollection.CollectionChanged += this.FixupSoundDataItems;
                    this._soundDataItems = newCollection;
                }

                return this._soundDataItems;
            }

            set
            {
                if (!ReferenceEquals(this._soundDataItems, value))
                {
                    var previousValue = this._soundDataItems as FixupCollection<SoundDataItem>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= this.FixupSoundDataItems;
                    }

                    this._soundDataItems = value;
                    var newValue = value as FixupCollection<SoundDataItem>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += this.FixupSoundDataItems;
                    }
                }
            }
        }

        #endregion
        #region Association Fixup

        /// <summary>
        /// Fixups the inspection item.
        /// </summary>
        /// <param name="previousValue">The previous value.</param>
        private void FixupInspectionItem(InspectionItem previousValue)
        {
            // The old item's handler clears a removed group's reference only when it still points
            // to that item; the group already points elsewhere, so its new reference survives.
            if (previousValue != null && previousValue.InspectionItemGroups.Contains(this))
            {
                previousValue.InspectionItemGroups.Remove(this);
            }

            if (this.InspectionItem != null)
            {
                if (!this.InspectionItem.InspectionItemGroups.Contains(this))
                {
                    // The item's handler then sets InspectionItem = this, which is already true
                    // and ends in the reference check.
                    this.InspectionItem.InspectionItemGroups.Add(this);
                }

                // Setting the key to the item's own UniqueID leaves the reference alone, because
                // the key setter sees the values match.
                if (InspectionItemUniqueID != this.InspectionItem.UniqueID)
                {
                    InspectionItemUniqueID = this.InspectionItem.UniqueID;
                }
            }
            else if (!this._settingFK)
            {
                // A reference cleared from outside also clears the key. When the clear comes from
                // the key setter, the flag is set and that setter assigns the key itself.
                InspectionItemUniqueID = null;
            }
        }

        /// <summary>
        /// Fixups the IR image data items.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void FixupIRImageDataItems(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Many-to-many link: the Contains checks keep the group from being listed twice on an
            // item, and they end the round trip if the item's collection mirrors changes back to
            // this one.
            if (e.NewItems != null)
            {
                foreach (IRImageDataItem item in e.NewItems)
                {
                    if (!item.InspectionItemGroups.Contains(this))
                    {
                        item.InspectionItemGroups.Add(this);
                    }
                }
            }

            if (e.OldItems != null)
            {
                // Removal is mirrored the same way, and only when the item still lists this group.
                foreach (IRImageDataItem item in e.OldItems)
                {
                    if (item.InspectionItemGroups.Contains(this))
                    {
                        item.InspectionItemGroups.Remove(this);
                    }
                }
            }
        }

        /// <summary>
        /// Fixups the visual image data items.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void FixupVisualImageDataItems(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (VisualImageDataItem item in e.NewItems)
                {
                    if (!item.InspectionItemGroups.Contains(this))
                    {
                        item.InspectionItemGroups.Add(this);
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (VisualImageDataItem item in e.OldItems)
                {
                    if (item.InspectionItemGroups.Contains(this))
                    {
                        item.InspectionItemGroups.Remove(this);
                    }
                }
            }
        }

        /// <summary>
        /// Fixups the form items.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void FixupFormItems(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (FormItem formItem in e.NewItems)
                {
                    // Form items belong to only one group, so they get a plain back reference
                    // instead of a collection.
                    formItem.InspectionItemGroup = this;
                }
            }

            if (e.OldItems != null)
            {
                foreach (FormItem formItem in e.OldItems)
                {
                    // Cleared only if the form still points here, so a form that has already moved
                    // to another group keeps its new owner.
                    if (ReferenceEquals(formItem.InspectionItemGroup, this))
                    {
                        formItem.InspectionItemGroup = null;
                    }
                }
            }
        }

        /// <summary>
        /// Fixups the sound data items.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void FixupSoundDataItems(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Sound items use the same many-to-many pattern as the image items.
            if (e.NewItems != null)
            {
                foreach (SoundDataItem item in e.NewItems)
                {
                    if (!item.InspectionItemGroups.Contains(this))
                    {
                        item.InspectionItemGroups.Add(this);
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (SoundDataItem item in e.OldItems)
                {
                    if (item.InspectionItemGroups.Contains(this))
                    {
                        item.InspectionItemGroups.Remove(this);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="InspectionItemGroup"/> class.
        /// </summary>
        public InspectionItemGroup()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InspectionItemGroup"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="copy">DeepCopy</param>
        /// <param name="exactCopy">ExactCopy</param>
        protected InspectionItemGroup(InspectionItemGroup source, bool copy = false, bool exactCopy = false)
            : base(source, copy, exactCopy)
        {
            // Runs after the base copy constructor has copied the inherited state.
            this.DeepCloneMembers(source, copy, exactCopy);
        }

        /// <summary>
        /// Copies members of the source instance to new instance.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="copy">Is the copy type Deepcopy</param>
        /// <param name="exact">Is the copy type ExactCopy</param>
        private void DeepCloneMembers(InspectionItemGroup source, bool copy, bool exact)
        {
            // The key is copied first; assigning the copied item below then sets it to that copy's
            // UniqueID through FixupInspectionItem.
            this.InspectionItemUniqueID = source.InspectionItemUniqueID;
            if (source.InspectionItem != null)
            {
                // copy selects DeepCopy and exact selects ExactCopy; copy wins if both are true,
                // and with neither the item is DeepClone'd.
                if (copy)
                {
                    this.InspectionItem = source.InspectionItem.DeepCopy() as InspectionItem;
                }
                else if (exact)
                {
                    this.InspectionItem = source.InspectionItem.ExactCopy() as InspectionItem;
                }
                else
                {
                    this.InspectionItem = source.InspectionItem.DeepClone() as InspectionItem;
                }

                // The fixup does not touch AnalysisGroups, so the copied item is linked to this
                // group there explicitly.
                this.InspectionItem.AnalysisGroups.Add(this);
                this.InspectionItem.InspectionItemGroups.Add(this);
            }

            // Assigning a whole collection raises no CollectionChanged for the items already in
            // it, so each loop sets the back references itself.
            this.FormItems = source.FormItems.DeepClone<FormItem>(copy, exact);
            foreach (FormItem formItem in FormItems)
            {
                formItem.AnalysisGroups.Add(this);
                formItem.InspectionItemGroup = this;
            }

            this.IRImageDataItems = source.IRImageDataItems.DeepClone<IRImageDataItem>(copy, exact);
            foreach (IRImageDataItem irImageDataItem in this.IRImageDataItems)
            {
                irImageDataItem.AnalysisGroups.Add(this);
                irImageDataItem.InspectionItemGroups.Add(this);
            }

            this.VisualImageDataItems = source.VisualImageDataItems.DeepClone<VisualImageDataItem>(copy, exact);
            foreach (VisualImageDataItem visualImageDataItem in this.VisualImageDataItems)
            {
                visualImageDataItem.AnalysisGroups.Add(this);
                visualImageDataItem.InspectionItemGroups.Add(this);
            }

            this.SoundDataItems = source.SoundDataItems.DeepClone<SoundDataItem>(copy, exact);
            foreach (SoundDataItem soundDataItem in this.SoundDataItems)
            {
                soundDataItem.AnalysisGroups.Add(this);
                soundDataItem.InspectionItemGroups.Add(this);
            }
        }

        #region IPersistenceEntity members

        /// <summary>
        /// Gets a value indicating whether this instance is dirty.
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                // The group reports dirty if its own flag or any IR, visual, form or sound child
                // is dirty. The setter changes only the group's own flag, so setting false can
                // still read back true while a child is dirty.
                return base.IsDirty || this.Entities.Any(e => e.IsDirty);
            }

            set
            {
                base.IsDirty = value;
            }
        }
        #endregion

        /// <summary>
        /// Deep clones this instance.
        /// </summary>
        /// <returns>the entity</returns>
        public override global::Valvobex.Cronos.Model.Interfaces.IPersistenceEntity DeepClone()
        {
            // Both flags are false, so the children and the inspection item are copied through
            // DeepClone.
            return new InspectionItemGroup(this, false, false);
        }

        /// <summary>
        /// Exacts the copy.
        /// </summary>
        /// <returns>the entity</returns>
        public override global::Valvobex.Cronos.Model.Interfaces.IPersistenceEntity ExactCopy()
        {
            return new InspectionItemGroup(this, false, true);
        }

        #region IInspectioItemGroupEntity members

        /// <summary>
        /// Gets the inspection entity.
        /// </summary>
        public IInspectionEntity InspectionEntity
        {
            get
            {
                return this.InspectionItem;
            }
        }

        /// <summary>
        /// Gets the entities.
        /// </summary>
        public IEnumerable<ILibraryEntity> Entities
        {
            get
            {
                // The empty list typed as ILibraryEntity is only a seed that lets collections of
                // different element types be joined in one sequence. The order is IR, visual,
                // forms, sound.
                ICollection<ILibraryEntity> entities = new List<ILibraryEntity>();
                var irImageDataItems = IRImageDataItems;
                var visualImageDataItems = VisualImageDataItems;
                var forms = FormItems;
                var soundDataItems = SoundDataItems;
                // Concat is lazy: items added to these collections before enumeration are seen,
                // but a collection replaced through a setter after this call is not.
                return entities.Concat(irImageDataItems).Concat(visualImageDataItems).Concat(forms).Concat(soundDataItems);
            }
        }

        /// <summary>
        /// Gets the valid entities.
        /// </summary>
        public IEnumerable<ILibraryEntity> ValidEntities
        {
            get
            {
                ICollection<ILibraryEntity> entities = new List<ILibraryEntity>();
                var irImageDataItems = IRImageDataItems;
                var visualImageDataItems = VisualImageDataItems;
                var forms = FormItems;
                var soundDataItems = SoundDataItems;
                // IR, visual and sound items are filtered by IsValid, while forms are always
                // included.
                return entities.Concat(irImageDataItems.Where(di => di.IsValid)).Concat(visualImageDataItems.Where(di => di.IsValid)).Concat(forms).Concat(soundDataItems.Where(di => di.IsValid));
            }
        }

        /// <summary>
        /// Gets the data entities.
        /// </summary>
        public IEnumerable<ILibraryEntity> DataEntities
        {
            get
            {
                ICollection<ILibraryEntity> entities = new List<ILibraryEntity>();
                var irImageDataItems = IRImageDataItems;
                var visualImageDataItems = VisualImageDataItems;
                var soundDataItems = SoundDataItems;
                // Forms are left out, so the save phases below reach only IR, visual and sound
                // items.
                return entities.Concat(irImageDataItems).Concat(visualImageDataItems).Concat(soundDataItems);
            }
        }

        /// <summary>
        /// Gets the image data entities.
        /// </summary>
        public IEnumerable<ILibraryEntity> ImageDataEntities
        {
            get
            {
                ICollection<ILibraryEntity> entities = new List<ILibraryEntity>();
                var irImageDataItems = IRImageDataItems;
                var visualImageDataItems = VisualImageDataItems;
                return entities.Concat(irImageDataItems).Concat(visualImageDataItems);
            }
        }

        /// <summary>
        /// Gets the form entities.
        /// </summary>
        public IEnumerable<ILibraryEntity> FormEntities
        {
            get
            {
                return this.FormItems;
            }
        }

        /// <summary>
        /// Adds the form entity.
        /// </summary>
        /// <param name="formEntity">The form entity.</param>
        public void AddFormEntity(IFormEntity formEntity)
        {
            // The cast throws InvalidCastException for any IFormEntity that is not a FormItem.
            var item = (FormItem)formEntity;
            item.Initialize();
            // The reference and key are set before Add, so the FormItems handler only sets the
            // same reference again.
            item.InspectionItemGroup = this;
            item.InspectionItemGroupUniqueID = this.UniqueID;
            this.FormItems.Add(item);
        }

        /// <summary>
        /// Internal save have been requested
        /// </summary>
        /// <param name="e">
        /// The event arguments, that can be changed to cancel this save.
        /// </param>
        protected override void InternalSaveRequested(CancelEventArgs e)
        {
            // The base runs first; if it cancels, no child is asked.
            base.InternalSaveRequested(e);
            if (!e.Cancel)
            {
                foreach (ISaveSequenceItem item in this.DataEntities)
                {
                    if (item is IIrImageDataEntity)
                    {
                        // Each IR image gets the form text as annotations just before its own save
                        // request.
                        this.SetFormAsTextAnnotationInImage(item as IIrImageDataEntity, this.FormEntities.OfType<IFormEntity>());
                    }

                    item.RaiseSaveRequested(e);
                    if (e.Cancel)
                    {
                        // The first child that cancels stops the loop; later children are not
                        // asked, and the cancel reaches the caller through e.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the form as annotation in image.
        /// </summary>
        /// <param name="item">The entity to set form, such as irView.</param>
        /// <param name="formEntities">The form entities.</param>
        public void SetFormAsTextAnnotationInImage(IIrImageDataEntity item, IEnumerable<IFormEntity> formEntities)
        {
            try
            {
                string heading = string.Empty;
                Dictionary<string, string> labelValueDictionary = null;

                // SingleOrDefault throws when there is more than one form or subform; that lands
                // in the catch below and no annotation is updated. With no form, heading stays
                // empty and the dictionary stays null.
                var formEntity = formEntities.SingleOrDefault();
                if (formEntity != null)
                {
                var subformEntity = formEntity.SubFormEntities.SingleOrDefault();
                if (subformEntity != null)
                {
                    // A null heading is turned into an empty string before it is passed on.
                    heading = subformEntity.Heading ?? string.Empty;
                    labelValueDictionary = new Dictionary<string, string>();
                    foreach (var labelValueEntity in subformEntity.LabelValueEntities)
                    {
                        // The indexer is used instead of Add, so a repeated label keeps its last
                        // value instead of throwing.
                        labelValueDictionary[labelValueEntity.Label] = labelValueEntity.Value;
                    }
                }
                }

                item.UpdateTextAnnotations(heading, labelValueDictionary);
            }
            catch (Exception exc)
            {
                // Any failure, including one from UpdateTextAnnotations, is only logged, so the
                // save request goes on.
                Logger.TraceError("Could not update form, is there only one subform and one form?", exc);
            }
        }

        /// <summary>
        /// Internals the perform save.
        /// </summary>
        protected override void InternalPerformSave()
        {
            base.InternalPerformSave();
            // OfType skips data entities that are not ISaveSequenceItem. The base saves first,
            // then the children in IR, visual, sound order.
            var saveSequenceItems = this.DataEntities.OfType<ISaveSequenceItem>();
            foreach (ISaveSequenceItem item in saveSequenceItems)
            {
                item.PerformSave();
            }
        }

        /// <summary>
        /// Handles the Save Completed request
        /// </summary>
        protected override void InternalSaveCompleted()
        {
            // Completion is raised in the same order as the save, with the base first.
            base.InternalSaveCompleted();
            var saveSequenceItems = this.DataEntities.OfType<ISaveSequenceItem>();
            foreach (ISaveSequenceItem item in saveSequenceItems)
            {
                item.RaiseSaveCompleted();
            }
        }

        #endregion
    }
}
