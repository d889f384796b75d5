/*
 * Serves as the base for persisted library entries, holding identity, name, creation and
 * modification dates, and the library side of the many-to-many link with AnalysisGroup. The copy
 * constructor picks one of three copy modes from the copy and exact flags. Initialize requires
 * Name and fills in dates that are still unset.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Valvobex.Cronos.Diagnostics;
using Valvobex.Model.Entities.Interfaces;

namespace Valvobex.Model.Entities
{
	public abstract class LibraryItem : PartialPersistenceItemBase, ILibraryEntity, IInternalPersistenceEntity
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

		private ICollection<AnalysisGroup> _analysisGroups;

		/// <summary>
		/// Lazily created as a FixupCollection wired to FixupAnalysisGroups. Assigning a collection
		/// moves the handler over, and a collection that is not a FixupCollection is not mirrored
		/// into the groups.
		/// </summary>
		public virtual ICollection<AnalysisGroup> AnalysisGroups
		{
			get
			{
				if (_analysisGroups == null)
				{
					var fixupCollection = new FixupCollection<AnalysisGroup>();

					fixupCollection.CollectionChanged += FixupAnalysisGroups;

					_analysisGroups = fixupCollection;
				}

				return _analysisGroups;
			}

			set
			{
				if (!ReferenceEquals(_analysisGroups, value))
				{
					var previousValue = _analysisGroups as FixupCollection<AnalysisGroup>;

					if (previousValue != null)
					{
						previousValue.CollectionChanged -= FixupAnalysisGroups;
					}

					_analysisGroups = value;

					var newValue = value as FixupCollection<AnalysisGroup>;

					if (newValue != null)
					{
						newValue.CollectionChanged += FixupAnalysisGroups;
					}
				}
			}
		}

		/// <summary>
		/// Each change is mirrored into the group's LibraryItems, whose own handler mirrors it
		/// back; the Contains checks end that round trip.
		/// </summary>
		private void FixupAnalysisGroups(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				foreach (AnalysisGroup item in e.NewItems)
				{
					if (!item.LibraryItems.Contains(this))
					{
						item.LibraryItems.Add(this);
					}
				}
			}

			if (e.OldItems != null)
			{
				foreach (AnalysisGroup item in e.OldItems)
				{
					if (item.LibraryItems.Contains(this))
					{
						item.LibraryItems.Remove(this);
					}
				}
			}
		}

		PersistenceType IInternalPersistenceEntity.InternalPersistenceType
		{
			get { return PersistenceType; }
			set { PersistenceType = value; }
		}

		public LibraryItem(){}

		protected LibraryItem(LibraryItem source, bool copy, bool exact)
		{
			DeepCloneMembers(source, copy, exact);
		}

		/// <summary>
		/// copy wins over exact: (true, any) makes a fresh copy, (false, true) keeps the identity,
		/// and (false, false) makes a clone.
		/// </summary>
		private void DeepCloneMembers(LibraryItem source, bool copy, bool exact)
		{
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
		/// A clone keeps the source's dates, ID and dirty state. It records the source's UniqueID
		/// as SourceID, gets a new UniqueID, and adds IsClone to the persistence flags.
		/// </summary>
		protected void InternalClone(LibraryItem source)
		{
			DateCreated = source.DateCreated;
			DateCreatedOffset = source.DateCreatedOffset;
			DateModified = source.DateModified;
			DateModifiedOffset = source.DateModifiedOffset;
			SourceID = source.UniqueID;
			ID = source.ID;
			PersistenceType = source.PersistenceType | PersistenceType.IsClone;
			IsDirty = source.IsDirty;
			Name = source.Name;
			UniqueID = Guid.NewGuid();
		}

		/// <summary>
		/// Copies every identity value, including UniqueID and SourceID, so the result carries the
		/// same identity as the source.
		/// </summary>
		private void InternalExactCopy(LibraryItem source)
		{
			DateCreated = source.DateCreated;
			DateCreatedOffset = source.DateCreatedOffset;
			DateModified = source.DateModified;
			DateModifiedOffset = source.DateModifiedOffset;
			SourceID = source.SourceID;
			ID = source.ID;
			PersistenceType = source.PersistenceType;
			IsDirty = source.IsDirty;
			Name = source.Name;
			UniqueID = source.UniqueID;
		}

		/// <summary>
		/// A copy is a new entity: creation time is now, persistence flags are Default, it is not
		/// dirty, and it gets a new UniqueID. ID and SourceID are not taken from the source.
		/// </summary>
		private void InternalCopy(LibraryItem source)
		{
			var now = DateTimeOffset.Now;
			DateCreated = now.DateTime;
			DateCreatedOffset = now.Offset.TotalHours;
			DateModified = source.DateModified;
			DateModifiedOffset = source.DateModifiedOffset;
			PersistenceType = PersistenceType.Default;
			IsDirty = false;
			Name = source.Name;
			UniqueID = Guid.NewGuid();
		}
		
		#region Init
		public virtual void Initialize()
		{
			Log.Logger.Require(!string.IsNullOrEmpty(Name), "Name must be set.");

			InitDates();
		}

		protected virtual void InitDates()
		{
			// Offsets are UTC offsets in hours, such as -4 for UTC-04:00. Only dates still at
			// default(DateTime) are replaced.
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
