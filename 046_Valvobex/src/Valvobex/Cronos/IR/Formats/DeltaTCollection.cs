/*
 * Keeps a list of deltas that share one radiometric image. Each Add overload builds a DeltaT for
 * one combination of image and measurement operands. It gives the new delta the lowest free id and
 * a default name, computes it once, then appends it. If anything throws during setup, including a
 * rejected recursive measurement, the overload returns null and adds nothing. Add(IDeltaT) appends
 * the given object as is, with no id.
 */
using Valvobex.Cronos.IR;
using System;
using System.Collections.Generic;


namespace Valvobex.Cronos.IR.Formats
{
	public class DeltaTCollection : IDeltas
	{
		public DeltaTCollection(IRadiometric radiometric)
		{
			_radiometric = radiometric;
			_deltaTCollection = new List<IDeltaT>();
		}

		public virtual List<IDeltaT> Deltas
		{
			get { return _deltaTCollection; }
		}
		public virtual IDeltaT Add(ValueMember imageMember1, ValueMember imageMember2)
		{
			IDeltaT dt = null;
			try
			{
				dt = this.CreateDeltaTObject();
				dt.DeltaType1 = DeltaType.IMAGE;
				dt.DeltaType2 = DeltaType.IMAGE;
				dt.ValueMember2 = imageMember2;
				dt.ValueMember1 = imageMember1;
				dt.Update();
				this._deltaTCollection.Add(dt);
			}
			catch (Exception)
			{
				dt = null;
			}
			return dt;
		}
		/// <summary>
		/// Assigning Measurement2 already makes operand 2 a measurement operand, so only operand 1
		/// needs its type set.
		/// </summary>
		public virtual IDeltaT Add(ValueMember imageMember, IMeasurement measurement, ValueMember member)
		{
			IDeltaT dt = null;
			try
			{
				dt = this.CreateDeltaTObject();
				dt.Measurement2 = measurement;
				dt.ValueMember2 = member;
				dt.ValueMember1 = imageMember;
				dt.DeltaType1 = DeltaType.IMAGE;
				dt.Update();
				this._deltaTCollection.Add(dt);
			}
			catch (Exception)
			{
				dt = null;
			}
			return dt;
		}
		public virtual IDeltaT Add(IMeasurement measurement, ValueMember member, ValueMember imageMember)
		{
			IDeltaT dt = null;
			try
			{
				dt = this.CreateDeltaTObject();
				dt.DeltaType2 = DeltaType.IMAGE;
				dt.Measurement1 = measurement;
				dt.ValueMember1 = member;
				dt.ValueMember2 = imageMember;
				dt.Update();
				this._deltaTCollection.Add(dt);
			}
			catch (Exception)
			{
				dt = null;
			}
			return dt;
		}
		public virtual IDeltaT Add(IMeasurement measurement1, ValueMember member1, IMeasurement measurement2, ValueMember member2)
		{
			IDeltaT dt = null;
			try
			{
				dt = this.CreateDeltaTObject();
				dt.Measurement1 = measurement1;
				dt.Measurement2 = measurement2;
				dt.ValueMember1 = member1;
				dt.ValueMember2 = member2;
				dt.Update();
				this._deltaTCollection.Add(dt);
			}
			catch (Exception)
			{
				dt = null;
			}
			return dt;
		}
		public virtual void Add(IDeltaT deltaT)
		{
			this._deltaTCollection.Add(deltaT);
		}



		/// <summary>
		/// Sorts a copy of the list by Identifier and walks it while the ids stay consecutive,
		/// returning the first gap. For ids 1, 2 and 4, the walk stops at 4 with identity 2, so it
		/// returns 3. An empty list returns 1, and duplicate ids give a difference of 0 and do not
		/// stop the walk. Every entry must be a DeltaT.
		/// </summary>
		private int GetNextID()
		{
			List<IDeltaT> sortedCollection = new List<IDeltaT>(new List<IDeltaT>(this._deltaTCollection));
			sortedCollection.Sort(new IdentityComparer());
			int identity = 0;
			for (int i = 0; i < sortedCollection.Count; ++i)
			{
				DeltaT dt = sortedCollection[i] as DeltaT;
				if ((dt.Identifier - identity) > 1)
				{
					break;
				}
				identity = dt.Identifier;
			}
			return identity + 1;
		}

		private IDeltaT CreateDeltaTObject()
		{
			DeltaT dt = new DeltaT(this._radiometric);
			dt.Identifier = GetNextID();
			// The default name is "Dt" plus the id, for example Dt3.
			dt.Name = string.Format("Dt{0}", (object)dt.Identifier);
			return dt;
		}

		private IRadiometric _radiometric;
		private List<IDeltaT> _deltaTCollection;
	}
}
