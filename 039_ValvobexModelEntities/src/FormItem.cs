/*
 * Defines a form library item that owns a set of sub-forms and may belong to an inspection item
 * group, with each link kept consistent from both sides. Setting the group object syncs the stored
 * group ID and the group's FormItems, and changing the ID to a non-matching value drops the group
 * object. Sub-forms added to or removed from SubFormItems have their FormItem back-reference set
 * or cleared by a change handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using Valvobex.Model.Entities.Interfaces;

namespace Valvobex.Model.Entities
{
	/// <summary>
	///     Provides predefined repository information and is used by technicians to record inspection information.
	/// </summary>
	public class FormItem : AdministrativeItem, IFormEntity
	{
		#region Members
		private Guid _inspectionItemGroupUniqueID;
		private ICollection<SubFormItem> _subFormItems;
		private InspectionItemGroup _inspectionItemGroup;
		#endregion

		#region Ctor
		public FormItem() { }

		protected FormItem(FormItem source, bool copy, bool exact)
			: base(source, copy, exact)
		{
			DeepCloneMembers(source, copy, exact);
		}

		/// <summary>
		/// Sub-forms are cloned with the same copy and exact flags, and each clone is pointed at
		/// this form. Only the group ID is copied, not the group object.
		/// </summary>
		private void DeepCloneMembers(FormItem source, bool copy, bool exact)
		{
			Culture = source.Culture;
			InspectionItemGroupUniqueID = source.InspectionItemGroupUniqueID;
			TemplateItemUniqueID = source.TemplateItemUniqueID;

			SubFormItems = source.SubFormItems.DeepClone(copy, exact);
			foreach (SubFormItem subFormItem in SubFormItems)
			{
				subFormItem.FormItem = this;
			}
		}

		/// <summary>
		/// Uses clone mode (false, false), while ExactCopy uses (false, true); DeepCopy is not
		/// overridden here.
		/// </summary>
		public override IPersistenceEntity DeepClone()
		{
			return new FormItem(this, false, false);
		}

		public override IPersistenceEntity ExactCopy()
		{
			return new FormItem(this, false, true);
		}
		#endregion

		public virtual string Culture { get; set; }
		public virtual Guid TemplateItemUniqueID { get; set; }

		public virtual Guid InspectionItemGroupUniqueID
		{
			get { return _inspectionItemGroupUniqueID; }
			set
			{
				// Example: for a form linked to group G whose UniqueID is A, setting B clears
				// InspectionItemGroup, which removes this form from G.FormItems, and then stores
				// B. Setting A while linked to G changes nothing.
				if (_inspectionItemGroupUniqueID != value)
				{
					if (InspectionItemGroup != null && InspectionItemGroup.UniqueID != value)
					{
						InspectionItemGroup = null;
					}
					_inspectionItemGroupUniqueID = value;
				}
			}
		}
		
		public virtual ICollection<SubFormItem> SubFormItems
		{
			get
			{
				if (_subFormItems == null)
				{
					var fixupCollection = new FixupCollection<SubFormItem>();

					fixupCollection.CollectionChanged += FixupSubFormItems;

					_subFormItems = fixupCollection;
				}

				return _subFormItems;
			}

            set
            {
                if (!ReferenceEquals(_subFormItems, value))
                {
                    var previousValue = _subFormItems as FixupCollection<SubFormItem>;

                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupSubFormItems;
                    }

                    _subFormItems = value;

                    var newValue = value as FixupCollection<SubFormItem>;

                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupSubFormItems;
                    }
                }
            }
		}

		public virtual InspectionItemGroup InspectionItemGroup
		{
			get { return _inspectionItemGroup; }

            set
            {
                if (!ReferenceEquals(_inspectionItemGroup, value))
                {
                    // The field is updated before the fixup runs, so the fixup, and the ID setter
                    // it calls, already see the new group and do not undo the link.
                    var previousValue = _inspectionItemGroup;
                    _inspectionItemGroup = value;
                    FixupInspectionItemGroup(previousValue);
                }
            }
		}
		#region Helpers

		private void FixupInspectionItemGroup(InspectionItemGroup previousValue)
		{
			if (previousValue != null && previousValue.FormItems.Contains(this))
			{
				previousValue.FormItems.Remove(this);
			}

			if (InspectionItemGroup != null)
			{
				if (!InspectionItemGroup.FormItems.Contains(this))
				{
					InspectionItemGroup.FormItems.Add(this);
				}
				if (InspectionItemGroupUniqueID != InspectionItemGroup.UniqueID)
				{
					InspectionItemGroupUniqueID = InspectionItemGroup.UniqueID;
				}
			}
		}

		private void FixupSubFormItems(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				foreach (SubFormItem item in e.NewItems)
				{
					item.FormItem = this;
				}
			}

			if (e.OldItems != null)
			{
				foreach (SubFormItem item in e.OldItems)
				{
					// A removed sub-form keeps its link if it already points at another form, so
					// moving it to that form is not undone here.
					if (ReferenceEquals(item.FormItem, this))
					{
						item.FormItem = null;
					}
				}
			}
		}
		#endregion

		#region ISubFormEntity Implementation
		public System.Collections.Generic.IEnumerable<ISubFormEntity> SubFormEntities
		{
			get { return SubFormItems; }
		}

		/// <summary>
		/// Throws InvalidCastException for an ISubFormEntity that is not a SubFormItem. The
		/// sub-form is initialized before it is added; when SubFormItems is a FixupCollection,
		/// adding it also sets its FormItem.
		/// </summary>
		public void AddSubForm(ISubFormEntity subFormEntity)
		{
			var subForm = (SubFormItem)subFormEntity;

			subForm.Initialize();

			SubFormItems.Add(subForm);
		}

		public void RemoveSubForm(ISubFormEntity subFormEntity)
		{
			SubFormItems.Remove((SubFormItem)subFormEntity);
		}
		#endregion
		#region Init
		public override void Initialize()
		{
			base.Initialize();

			// An empty culture defaults to the current UI culture's name, such as en-US.
			if (string.IsNullOrEmpty(Culture))
			{
				Culture = CultureInfo.CurrentUICulture.Name;
			}
		}
		#endregion
	}
}
