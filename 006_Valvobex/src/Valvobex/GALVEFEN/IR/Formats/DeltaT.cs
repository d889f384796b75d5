/*
 * Computes a temperature difference between two sides, each either a measurement (spot, area,
 * ellipse, line or another delta) or statistics of the whole radiometric image. Each side is a
 * triple of type, member and measurement. Update resolves both sides through GetValueFromMember
 * and stores side 1 minus side 2. Reading Value runs Update, which also updates the referenced
 * measurements. The setters keep the sides consistent: setting a measurement checks for cycles and
 * switches that side to Measurement, setting Image clears the measurement, and choosing
 * ReferenceTemp forces Image.
 */
using System;
using Valvobex.Cronos.IR.Formats;
using System.Drawing;
using Valvobex.Cronos.IR;

namespace Valvobex.GALVEFEN.IR.Formats
{
	public class DeltaT : IDeltaT
	{
		#region Constructors

		/// <summary>
		/// The radiometric source is kept for Image sides, which read whole-image statistics from
		/// it. The Guid is random per instance; the integer Identifier stays 0 until a collection
		/// assigns one.
		/// </summary>
		public DeltaT(IRadiometric radiometric)
		{
			_radiometric = radiometric;

			// Both sides start with Unknown, which no branch of GetValueFromMember
			// handles, so Update yields Invalid until a member is set.
			_valueMember1 = ValueMember.Unknown;
			_deltaType1 = default(DeltaType);
			_measurement1 = null;

			_valueMember2 = ValueMember.Unknown;
			_deltaType2 = default(DeltaType);
			_measurement2 = null;

			Guid id = Guid.NewGuid();
			_uniqueIdentifier = id;
			_isInvalid = true;

			// Update writes State and Value into this field, and the Value property returns it.
			_value = new IRValue();
		}

		#endregion

		#region Public Methods

		public void SetRotateFlip(Rectangle rect, Valvobex.Cronos.IR.RotateFlipType? rotateFlipType, MirrorMode mirrorMode)
		{
		}

		/// <summary>
		/// Each call resolves both sides afresh. Both must be at least Valid; if either ranks above
		/// Valid the result is PartialValid. Example: 35.0 Valid minus 20.0 Valid gives 15.0 Valid.
		/// </summary>
		public void Update()
		{
			IRValue value1 = GetValueFromMember(_deltaType1, _valueMember1, _measurement1);
			IRValue value2 = GetValueFromMember(_deltaType2, _valueMember2, _measurement2);

            if ((value1.State >= IRValueState.Valid) && (value2.State >= IRValueState.Valid))
            {
                // State starts as side 1's state and is overridden below only if either side ranks
                // above Valid.
                _value.State = value1.State;
                _value.Value = value1.Value - value2.Value;

            	if ((value1.State > IRValueState.Valid) || (value2.State > IRValueState.Valid))
            	{
                   _value.State = IRValueState.PartialValid;
            	}
        	}
        	else
        	{
                  // Only State changes here; Value keeps the last computed difference.
                  _value.State = IRValueState.Invalid;
        	}
		}

		public IRValue[] GetValues()
		{
			return null;
		}

		public Rectangle GetZoomWindow()
		{
			return new Rectangle(0, 0, 0, 0);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Small integer chosen by DeltaTCollection, used for names such as "Dt3" and for
		/// IdentityComparer; it is independent of UniqueIdentifier.
		/// </summary>
		internal int Identifier
		{
			get { return _identity; }
			set { _identity = value; }
		}

		void Invalidate()
		{
			_isInvalid = true;
		}

		/// <summary>
		/// Walks down through nested deltas and throws if any of them refers back to this instance
		/// on either side. Without it Update would recurse without end through the cycle. A
		/// measurement that is not a delta ends the walk.
		/// </summary>
		void CheckIfRecursive(IMeasurement measurement)
		{
			IDeltaT dt = measurement as IDeltaT;

			if (dt != null)
			{
				if ((dt.Measurement1 != this) && (dt.Measurement2 != this))
				{
					CheckIfRecursive(dt.Measurement1);
					CheckIfRecursive(dt.Measurement2);
				}
				else
				{
					throw new InvalidOperationException("recursive function not allowed");
				}
			}
		}

		/// <summary>
		/// Starts from an Invalid 0, so an unset type, a null measurement or an unhandled member
		/// gives Invalid. A spot or delta answers every member with its single value. Area, ellipse
		/// and line map Value to Max. ReferenceTemp only works on an Image side.
		/// </summary>
		IRValue GetValueFromMember(DeltaType type, ValueMember member, IMeasurement measurement)
		{
			IRValue value = new IRValue(0, IRValueState.Invalid);

			if (type == DeltaType.Measurement)
			{
				if (measurement != null)
				{
					measurement.Update();

					// These checks are not exclusive: if an object implements several interfaces,
					// the last matching block sets the value.
					ISpot spot = measurement as ISpot;
					if (spot != null)
					{
						switch (member)
						{
							case ValueMember.MinTemp:
							case ValueMember.MaxTemp:
							case ValueMember.Average:
							case ValueMember.Value:
								value = spot.Value;
								break;
						}
					}

					IArea area = measurement as IArea;
					if (area != null)
					{
						switch (member)
						{
							case ValueMember.MinTemp:
								value = area.Min;
								break;

							case ValueMember.MaxTemp:
							case ValueMember.Value:
								value = area.Max;
								break;

							case ValueMember.Average:
								value = area.Average;
								break;
						}
					}

					IEllipse ellipse = measurement as IEllipse;
					if (ellipse != null)
					{
						switch (member)
						{
							case ValueMember.MinTemp:
								value = ellipse.Min;
								break;

							case ValueMember.MaxTemp:
							case ValueMember.Value:
								value = ellipse.Max;
								break;

							case ValueMember.Average:
								value = ellipse.Average;
								break;
						}
					}

					ILine line = measurement as ILine;
					if (line != null)
					{
						switch (member)
						{
							case ValueMember.MinTemp:
								value = line.Min;
								break;

							case ValueMember.MaxTemp:
							case ValueMember.Value:
								value = line.Max;
								break;

							case ValueMember.Average:
								value = line.Average;
								break;
						}
					}

					IDeltaT deltaT = measurement as IDeltaT;
					if (deltaT != null)
					{
						switch (member)
						{
							case ValueMember.MinTemp:
							case ValueMember.MaxTemp:
							case ValueMember.Value:
							case ValueMember.Average:
								value = deltaT.Value;
								break;
						}
					}
				}
			}
			else if (type == DeltaType.Image)
			{
				// Statistics cover the full image, from (0,0) to its pixel width and height.
				IPixels pixels = _radiometric as IPixels;
				Rectangle r = new Rectangle(0, 0, pixels.Width, pixels.Height);
				StatisticsValues statistics = _radiometric.GetStatistics(r);

				switch (member)
				{
					case ValueMember.MinTemp:
						value = statistics.Min;
						break;

					case ValueMember.MaxTemp:
						value = statistics.Max;
						break;

					case ValueMember.Average:
						value = statistics.Avg;
						break;

					case ValueMember.ReferenceTemp:
						// Without IRadiometricData the reference temperature stays Invalid.
						IRadiometricData rd = _radiometric as IRadiometricData;

						if (rd != null)
						{
							value = new IRValue(rd.ReferenceTemperature);
						}
						break;
				}
			}

			return value;
		}

		#endregion

		#region Private Fields

		IRadiometric _radiometric;
		ValueMember _valueMember1;
		DeltaType _deltaType1;
		IMeasurement _measurement1;

		ValueMember _valueMember2;
		DeltaType _deltaType2;
		IMeasurement _measurement2;

		Guid _uniqueIdentifier;
		Color _color;
		string _name;

		bool _isInvalid;
		IRValue _value;
		int _identity;
		#endregion

		#region IDeltaT Members

		public ValueMember ValueMember1
		{
			get
			{
				return _valueMember1;
			}
			set
			{
				_valueMember1 = value;
				// The reference temperature only comes from image data, so the side becomes Image,
				// which also drops Measurement1.
				if (value == ValueMember.ReferenceTemp)
				{
					this.DeltaType1 = DeltaType.Image;
				}
				_isInvalid = true;
			}
		}

		public ValueMember ValueMember2
		{
			get
			{
				return _valueMember2;
			}
			set
			{
				_valueMember2 = value;
				if (value == ValueMember.ReferenceTemp)
				{
					this.DeltaType2 = DeltaType.Image;
				}
				_isInvalid = true;
			}
		}

		public DeltaType DeltaType1
		{
			get
			{
				return _deltaType1;
			}
			set
			{
				// Values other than Measurement and Image leave the stored type unchanged but
				// still set the invalid flag.
				switch (value)
				{
					case DeltaType.Measurement:
						_deltaType1 = DeltaType.Measurement;

						break;
					case DeltaType.Image:
						// Null takes the measurement setter's short path, so it doesn't switch the
						// type back to Measurement.
						Measurement1 = null;
						_deltaType1 = DeltaType.Image;
						break;
				}
				_isInvalid = true;
			}
		}

		public DeltaType DeltaType2
		{
			get
			{
				return _deltaType2;
			}
			set
			{
				switch (value)
				{
					case DeltaType.Measurement:
						_deltaType2 = DeltaType.Measurement;
						break;
					case DeltaType.Image:
						Measurement2 = null;
						_deltaType2 = DeltaType.Image;
						break;
				}
				_isInvalid = true;
			}
		}

		public IMeasurement Measurement1
		{
			get
			{
				return _measurement1;
			}
			// The field is assigned before the recursion check, and a throwing check restores the
			// previous measurement.
			set
			{
				IMeasurement previous = _measurement1;
				// Assigning first lets CheckIfRecursive catch self-assignment: for value == this,
				// Measurement1 already equals this and the check throws.
				_measurement1 = value;

				if (value != null)
				{
					try
					{
						CheckIfRecursive(value);
					}
					catch (InvalidOperationException)
					{
						_measurement1 = previous;
						throw;
					}

					// Only a non-null measurement switches the type; clearing to null keeps the
					// current type and flag.
					DeltaType1 = DeltaType.Measurement;
					_isInvalid = true;
				}
			}
		}

		public IMeasurement Measurement2
		{
			get
			{
				return _measurement2;
			}
			set
			{
				IMeasurement previous = _measurement2;
				_measurement2 = value;

				if (value != null)
				{
					try
					{
						CheckIfRecursive(value);
					}
					catch (InvalidOperationException)
					{
						_measurement2 = previous;
						throw;
					}

					DeltaType2 = DeltaType.Measurement;
					_isInvalid = true;
				}
			}
		}

		/// <summary>
		/// Every read recomputes, cascading Update through all referenced measurements.
		/// </summary>
		public IRValue Value
		{
			get
			{
				this.Update();
				return _value;
			}
		}

		#endregion

		#region IMeasurement Members

		public Guid UniqueIdentifier
		{
			get
			{
				return _uniqueIdentifier;
			}
			set
			{
				_uniqueIdentifier = value;
			}
		}

		public Color RGBColor
		{
			get
			{
				return _color;
			}
			set
			{
				_color = value;
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		public IRadiometric Radiometric
		{
			set
			{
			}
		}

		public IRadiometricData RadiometricData
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		#endregion
	}
}
