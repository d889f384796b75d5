/*
 * Builds and holds the deltas for one radiometric image. Each configuring Add overload creates a
 * DeltaT through CreateDeltaTObject, which gives it the lowest free positive Identifier and a
 * matching name, sets both sides, runs Update once, and only then appends it. The plain
 * Add(IDeltaT) appends without numbering or checks.
 */
using System;
using Valvobex.Cronos.IR.Formats;
using System.Collections.Generic;

namespace Valvobex.GALVEFEN.IR.Formats
{
	public class DeltaTCollection : IDeltas
	{
		#region Constructors

		public DeltaTCollection(IRadiometric radiometric)
		{
			_radiometric = radiometric;
			_deltaTCollection = new List<IDeltaT>();
		}

		#endregion

		#region Private fields

		IRadiometric _radiometric;
		List<IDeltaT> _deltaTCollection;
		#endregion

		#region IDeltas Members

		public List<IDeltaT> Deltas
		{
			get { return _deltaTCollection; }
		}

		/// <summary>
		/// Each Add overload returns null if setup throws, and nothing is added to the list in that
		/// case. A recursion error is the exception this is meant to catch.
		/// </summary>
		public IDeltaT Add(ValueMember imageMember1, ValueMember imageMember2)
		{
			IDeltaT deltaT = null;

			try
			{
				deltaT = this.CreateDeltaTObject();
				deltaT.DeltaType1 = DeltaType.Image;
				deltaT.DeltaType2 = DeltaType.Image;
				deltaT.ValueMember2 = imageMember2;
				deltaT.ValueMember1 = imageMember1;
				// Updating before the append means an exception from a referenced measurement also
				// leaves the list unchanged.
				deltaT.Update();

				_deltaTCollection.Add(deltaT);
			}
			catch (Exception)
			{
				deltaT = null;
			}

			return deltaT;
		}

		public IDeltaT Add(ValueMember imageMember, IMeasurement measurement, ValueMember member)
		{
			IDeltaT deltaT = null;

			try
			{
				deltaT = this.CreateDeltaTObject();
				// The Measurement2 setter already makes side 2 a Measurement, so only side 1's
				// type is set explicitly.
				deltaT.Measurement2 = measurement;
				deltaT.ValueMember2 = member;
				deltaT.ValueMember1 = imageMember;
				deltaT.DeltaType1 = DeltaType.Image;
				deltaT.Update();

				_deltaTCollection.Add(deltaT);
			}
			catch (Exception)
			{
				deltaT = null;
			}

			return deltaT;
		}

		public IDeltaT Add(IMeasurement measurement, ValueMember member, ValueMember imageMember)
		{
			IDeltaT deltaT = null;

			try
			{
				deltaT = this.CreateDeltaTObject();
				// The Measurement1 setter makes side 1 a Measurement; side 2 is set to Image
				// directly.
				deltaT.DeltaType2 = DeltaType.Image;
				deltaT.Measurement1 = measurement;
				deltaT.ValueMember1 = member;
				deltaT.ValueMember2 = imageMember;
				deltaT.Update();

				_deltaTCollection.Add(deltaT);
			}
			catch (Exception)
			{
				deltaT = null;
			}

			return deltaT;
		}

		public IDeltaT Add(IMeasurement measurement1, ValueMember member1, IMeasurement measurement2, ValueMember member2)
		{
			IDeltaT deltaT = null;

			try
			{
				deltaT = this.CreateDeltaTObject();
				// Each measurement setter switches its own side to Measurement and runs the cycle
				// check.
				deltaT.Measurement1 = measurement1;
				deltaT.Measurement2 = measurement2;
				deltaT.ValueMember1 = member1;
				deltaT.ValueMember2 = member2;
				deltaT.Update();

				_deltaTCollection.Add(deltaT);
			}
			catch (Exception)
			{
				deltaT = null;
			}

			return deltaT;
		}

		public void Add(IDeltaT deltaT)
		{
			_deltaTCollection.Add(deltaT);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Returns the first gap above 0 in the sorted identifiers. Example: ids 1, 2, 4 give
		/// differences 1, 1, 2, so the result is 3. Ids 1, 2, 3 give 4, and an empty list gives 1.
		/// Every entry must be a DeltaT.
		/// </summary>
		private int GetNextID()
		{
			// The sort runs on a copy so the public list keeps its order.
			List<IDeltaT> listCopy = new List<IDeltaT>(new List<IDeltaT>(_deltaTCollection));
			listCopy.Sort(new IdentityComparer());

			int identity = 0;
			for (int i = 0; i < listCopy.Count; ++i)
			{
				DeltaT deltaT = listCopy[i] as DeltaT;
				if ((deltaT.Identifier - identity) > 1)
					return identity + 1;

				identity = deltaT.Identifier;
			}

			return identity + 1;
		}

		private IDeltaT CreateDeltaTObject()
		{
			DeltaT dt = new DeltaT(_radiometric);
			dt.Identifier = GetNextID();
			// The name follows the identifier, for example "Dt3".
			dt.Name = string.Format("Dt{0}", dt.Identifier);

			return dt;
		}

		#endregion
	}
}
