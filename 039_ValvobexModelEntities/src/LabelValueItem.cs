/*
 * Holds one label/value entry with a culture and sort order, linked to a sub-form both by ID and
 * by object reference. The SubFormItem setter and FixupSubFormItem keep the reference, the ID and
 * the sub-form's LabelValueItems collection in step. The ID setter drops a reference that no
 * longer matches the new ID. Cloning copies the scalar values and the sub-form ID, but not the
 * reference.
 */
using Valvobex.Model.Entities.Interfaces;
using System;
using System.Globalization;

namespace Valvobex.Model.Entities
{
    public class LabelValueItem : AdministrativeItem, ILabelValueEntity
    {
        #region

        /// <summary>
        /// The backing fields let the two setters compare old and new values and call each other
        /// without looping.
        /// </summary>
        private Guid _subFormItemUniqueID;
        private SubFormItem _subFormItem;

        #endregion

        #region ILabelValueEntity Properties

        public virtual string Label { get; set; }

        public virtual string Value { get; set; }

        public virtual int SortOrder { get; set; }

        public virtual string Culture { get; set; }

        public virtual Guid TemplateItemUniqueID { get; set; }

        public virtual Guid SubFormItemUniqueID
        {
            get { return _subFormItemUniqueID; }
            set
            {
                if (_subFormItemUniqueID != value)
                {
                    // Only a reference to a different sub-form is dropped. Setting it to null runs
                    // the fixup, which takes this item out of the old sub-form's list, and the new
                    // ID is then stored below.
                    if (SubFormItem != null && SubFormItem.UniqueID != value)
                    {
                        SubFormItem = null;
                    }
                    _subFormItemUniqueID = value;
                }
            }
        }

        #endregion

        #region Associated Entity References

        public virtual SubFormItem SubFormItem
        {
            get { return _subFormItem; }
            set
            {
                if (!ReferenceEquals(_subFormItem, value))
                {
                    var previousValue = _subFormItem;
                    _subFormItem = value;
                    FixupSubFormItem(previousValue);
                }
            }
        }

        /// <summary>
        /// Example: moving from sub-form A to B removes this item from A's list, adds it once to
        /// B's, and copies B's UniqueID into SubFormItemUniqueID. That ID setter then sees a
        /// matching reference and keeps it. Setting null only detaches from A and leaves A's ID in
        /// place.
        /// </summary>
        void FixupSubFormItem(SubFormItem previousValue)
        {
            if (previousValue != null && previousValue.LabelValueItems.Contains(this))
            {
                previousValue.LabelValueItems.Remove(this);
            }

            if (SubFormItem != null)
            {
                if (!SubFormItem.LabelValueItems.Contains(this))
                {
                    SubFormItem.LabelValueItems.Add(this);
                }
                if (SubFormItemUniqueID != SubFormItem.UniqueID)
                {
                    SubFormItemUniqueID = SubFormItem.UniqueID;
                }
            }
        }

        #endregion

        #region Construction

        public LabelValueItem()
        {
        }

        protected LabelValueItem(LabelValueItem source, bool copy, bool exact)
            : base(source, copy, exact)
        {
            DeepCloneMembers(source);
        }

        private void DeepCloneMembers(LabelValueItem source)
        {
            Culture = source.Culture;
            SortOrder = source.SortOrder;
            Label = source.Label;
            Value = source.Value;
            TemplateItemUniqueID = source.TemplateItemUniqueID;
            // This goes through the ID setter, but the clone gets no SubFormItem reference, so it
            // is not added to the sub-form's list.
            SubFormItemUniqueID = source.SubFormItemUniqueID;
        }

        #endregion

        #region IEntity Members

        public override IPersistenceEntity DeepClone()
        {
            return new LabelValueItem(this, false, false);
        }

        public override IPersistenceEntity ExactCopy()
        {
            return new LabelValueItem(this, false, true);
        }

        #endregion

        #region ILabelValueEntity Members

        public ISubFormEntity SubFormEntity
        {
            get { return SubFormItem; }
        }

        public ILabelValueTemplateEntity TemplateEntity
        {
            // The item keeps only its template's ID (TemplateItemUniqueID), not the template itself.
            get { return null; }
        }

        #endregion

        #region AdministrativeItem Initialization
        public override void Initialize()
        {
            base.Initialize();

            // Culture is filled only when empty, after the base initialization, so a culture
            // already set is kept.
            if (string.IsNullOrEmpty(Culture))
            {
                Culture = CultureInfo.CurrentUICulture.Name;
            }
        }
        #endregion

    }
}
