/*
 * Serves as the base for persisted entities, carrying the dirty flag, source ID, persistence flags
 * and the save-sequence events. The explicit ISaveSequenceItem methods forward to protected
 * virtual Internal methods that subclasses override, while outside callers reach them only through
 * the interface.
 */
using System.ComponentModel;
using Valvobex.Cronos.Diagnostics;
using Valvobex.Model.Entities.Interfaces;
using System;
// ReSharper disable once RedundantUsingDirective

namespace Valvobex.Model.Entities
{
	public abstract class PartialPersistenceItemBase : ISaveSequenceItem
	{
		#region EVENTS: ISaveSequenceItem.SaveRequested
		public event EventHandler<CancelEventArgs> SaveRequested;

		private void InvokeEventSaveRequested(CancelEventArgs e)
		{
			if (SaveRequested != null)
			{
				SaveRequested(this, e);
			}
		}

		void ISaveSequenceItem.RaiseSaveRequested(CancelEventArgs e)
		{
			InternalSaveRequested(e);
		}

		/// <summary>
		/// Handlers may set Cancel on the arguments; this class does not read that value itself.
		/// </summary>
		protected virtual void InternalSaveRequested(CancelEventArgs e)
		{
			InvokeEventSaveRequested(e);
		}
		#endregion

		#region EVENTS: ISaveSequenceItem.SaveCompleted
		public event EventHandler<EventArgs> SaveCompleted;

		private void InvokeEventSaveCompleted()
		{
			if (SaveCompleted != null)
			{
				SaveCompleted(this, EventArgs.Empty);
			}
		}
		#endregion
		
		#region METHODS: ISaveSequenceItem.PerformSave, ISaveSequenceItem.RaiseSaveCompleted
		void ISaveSequenceItem.PerformSave()
		{
			InternalPerformSave();
		}

		/// <summary>
		/// Empty here; subclasses override it to do the actual saving.
		/// </summary>
		protected virtual void InternalPerformSave()
		{
		}

		void ISaveSequenceItem.RaiseSaveCompleted()
		{
			InternalSaveCompleted();
		}

		protected virtual void InternalSaveCompleted()
		{
			InvokeEventSaveCompleted();
		}
		#endregion

		#region IPersistenceEntity
		/// <summary>
		/// Both have internal setters, so only code in this assembly sets them, as the copy
		/// constructors do.
		/// </summary>
		public virtual Nullable<Guid> SourceID { get; internal set; }

		public PersistenceType PersistenceType { get; internal set; }
		#endregion

		#region IEditableEntity
		private bool _isDirty;

		public virtual bool IsDirty
		{
			get { return _isDirty; }
			set { _isDirty = value; }
		}
		#endregion

		#region IEntityCloneable
// ReSharper disable once RedundantOverridenMember
        public virtual IPersistenceEntity DeepClone()
		{
			// Each of the three copy methods throws unless a subclass overrides it, and the
			// message names the subclass.
			throw new NotImplementedException(@"DeepClone should be implemented by concrete class.(Missing in " + GetType().Name + ")");
		}
// ReSharper disable once RedundantOverridenMember
        public virtual IPersistenceEntity DeepCopy()
		{
			throw new NotImplementedException(@"DeepCopy should be implemented by concrete class.(Missing in " + GetType().Name + ")");
		}
        
        // ReSharper disable once RedundantOverridenMember
        public virtual IPersistenceEntity ExactCopy()
		{
			throw new NotImplementedException(@"ExactCopy should be implemented by concrete class.(Missing in " + GetType().Name + ")");
		}
		#endregion
	}
}
