/*
 * Defines a persisted group that links to many library items, and keeps that many-to-many link
 * consistent from both sides through change handlers on the lazily created LibraryItems
 * collection. Its copy constructor picks one of three copy modes from the copy and exact flags.
 * Initialize requires Name, then fills in the creation and modification dates that are still
 * unset.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Valvobex.Cronos.Diagnostics;
using Valvobex.Model.Entities.Interfaces;

namespace Valvobex.Model.Entities
{
	public abstract class AnalysisGroup : PartialPersistenceItemBase, IAnalysisGroupEntity, IInternalPersistenceEntity
	{
		internal virtual int ID { get; set; }

		public virtual Guid UniqueID { get; set; }

		public string ImageFileName
		{
			//NOTE:  This is here for commonality with the CVT.  In RIR, the files can have the same Name but in different Paths.
			get { return Name; }
			set { throw new NotImplementedException(); }
		}

		public virtual string Name { get; set; }

		public virtual DateTime DateCreated { get; internal set; }

		public virtual double DateCreatedOffset { get; internal set; }

		public virtual DateTime DateModified { get; set; }

		public virtual double DateModifiedOffset { get; set; }

		private ICollection<LibraryItem> _libraryItems;

		/// <summary>
		/// The collection is created on first read as a FixupCollection wired to FixupLibraryItems,
		/// so adds and removes are mirrored into each item's AnalysisGroups. Assigning a collection
		/// moves the handler from the old collection to the new one. A collection that is not a
		/// FixupCollection gets no handler, so changes to it are not mirrored.
		/// </summary>
		public virtual ICollection<LibraryItem> LibraryItems
		{
			get
			{
				if (_libraryItems == null)
				{
					var fixupCollection = new FixupCollection<LibraryItem>();

					fixupCollection.CollectionChanged += FixupLibraryItems;

					_libraryItems = fixupCollection;
				}

				return _libraryItems;
			}

			set
			{
				if (!ReferenceEquals(_libraryItems, value))
				{
					var previousValue = _libraryItems as FixupCollection<LibraryItem>;

					if (previousValue != null)
					{
						previousValue.CollectionChanged -= FixupLibraryItems;
					}

					_libraryItems = value;

					var newValue = value as FixupCollection<LibraryItem>;

					if (newValue != null)
					{
						newValue.CollectionChanged += FixupLibraryItems;
					}
				}
			}
		}

		/// <summary>
		/// The Contains checks stop the mirroring from looping. LibraryItem's own handler adds this
		/// group back into this collection, and the check ends that round trip.
		/// </summary>
		private void FixupLibraryItems(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				foreach (LibraryItem item in e.NewItems)
				{
					if (!item.AnalysisGroups.Contains(this))
					{
						item.AnalysisGroups.Add(this);
					}
				}
			}

			if (e.OldItems != null)
			{
				foreach (LibraryItem item in e.OldItems)
				{
					if (item.AnalysisGroups.Contains(this))
					{
						item.AnalysisGroups.Remove(this);
					}
				}
			}
		}

		PersistenceType IInternalPersistenceEntity.InternalPersistenceType
		{
			get { return PersistenceType; }
			set { PersistenceType = value; }
		}

		public AnalysisGroup() { }

		/// <summary>
		/// copy takes precedence over exact: (true, any) runs InternalDeepCopy, (false, true) runs
		/// InternalExactCopy, and (false, false) runs InternalDeepClone.
		/// </summary>
		protected AnalysisGroup(AnalysisGroup source, bool copy, bool exact)
		{
			if (copy)
			{
				InternalDeepCopy(source);
			}
			else if (exact)
			{
				InternalExactCopy(source);
			}
			else
			{
				InternalDeepClone(source);
			}
		}

		private void InternalDeepClone(AnalysisGroup source)
		{
			DateCreated = source.DateCreated;
			DateCreatedOffset = source.DateCreatedOffset;
			DateModified = source.DateModified;
			DateModifiedOffset = source.DateModifiedOffset;
			Name = source.Name;

			// A clone records the source's UniqueID as its SourceID, gets a fresh UniqueID, and
			// adds the IsClone flag to the source's persistence flags.
			SourceID = source.UniqueID;
			UniqueID = Guid.NewGuid();
			PersistenceType = source.PersistenceType | PersistenceType.IsClone;

			ID = source.ID;
			IsDirty = source.IsDirty;
		}

		private void InternalDeepCopy(AnalysisGroup source)
		{
			DateCreated = source.DateCreated;
			DateCreatedOffset = source.DateCreatedOffset;
			DateModified = source.DateModified;
			DateModifiedOffset = source.DateModifiedOffset;
			Name = source.Name;

			UniqueID = Guid.NewGuid();
			PersistenceType = PersistenceType.Default;

			ID = source.ID;
			IsDirty = source.IsDirty;
		}

		private void InternalExactCopy(AnalysisGroup source)
		{
			DateCreated = source.DateCreated;
			DateCreatedOffset = source.DateCreatedOffset;
			DateModified = source.DateModified;
			DateModifiedOffset = source.DateModifiedOffset;

			Name = source.Name;
			SourceID = source.SourceID;
			UniqueID = source.UniqueID;
			PersistenceType = source.PersistenceType;

			ID = source.ID;
			IsDirty = source.IsDirty;
			// Assigning through the setter hooks the fixup handler onto the cloned collection when
			// that collection is a FixupCollection.
			LibraryItems = source.LibraryItems.DeepClone(false, true);
		}

		#region Init
		public virtual void Initialize()
		{
			Log.Logger.Require(!string.IsNullOrEmpty(Name), "Name must be set.");

			InitDates();
		}

		protected virtual void InitDates()
		{
			// Dates are stored as local wall-clock time plus the UTC offset in hours; for example,
			// a clock at UTC+05:30 stores an offset of 5.5. Only a date still at default(DateTime)
			// is replaced, so existing values survive repeated calls.
			var now = DateTimeOffset.Now;

			if (DateCreated == default(DateTime))
			{
				DateCreated = now.DateTime;
				DateCreatedOffset = now.Offset.TotalHours;
			}

			if (DateModified == default(DateTime))
			{
				DateModified = now.DateTime;
				DateModifiedOffset = now.Offset.TotalHours;
			}
		}
		#endregion

		#region ToString
		public override string ToString()
		{
			return EntitiesUtilities.ReadableNameOf(GetType()) + " Name = '" + Name + "' UniqueID = '" + UniqueID + "'";
		}
		#endregion
	}
}
