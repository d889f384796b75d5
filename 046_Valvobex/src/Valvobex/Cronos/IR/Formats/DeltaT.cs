/*
 * Computes a difference between two operands, each either a statistic of the whole radiometric
 * image or a value read from a linked measurement. Each operand is a triple of value member, delta
 * type and optional measurement. The setters keep each triple consistent: TEMP_REF forces IMAGE,
 * IMAGE clears the measurement, and assigning a measurement forces MEASUREMENT. Every change sets
 * the invalid flag. Value calls Update and then returns the cached IRValue. GetValueFromMember
 * turns one operand into a number, and the measurement setters reject links that lead back to this
 * object.
 */
using System;
using System.Runtime.InteropServices;
using Valvobex.Cronos.IR;


namespace Valvobex.Cronos.IR.Formats
{
	public partial class DeltaT : IDeltaT
	{
		/// <summary>
		/// Both operands start as NONE with no measurement, and the object starts flagged invalid.
		/// Each instance gets a fresh random Guid, which is separate from the integer Identifier.
		/// </summary>
		public DeltaT(IRadiometric radiometric)
		{
			_radiometric = radiometric;
			_valueMember1 = ValueMember.NONE;
			_deltaType1 = DeltaType.NONE;
			_measurement1 = null;
			_valueMember2 = ValueMember.NONE;
			_deltaType2 = DeltaType.NONE;
			_measurement2 = null;
			Guid tmpGuid = Guid.NewGuid();
			this._uniqueIdentifier = tmpGuid;
			_isInvalid = true;
			_value = new IRValue();
		}


		public virtual ValueMember ValueMember1
		{
			get { return _valueMember1; }
			set
			{
				_valueMember1 = value;
				// A reference temperature is read only in the IMAGE branch of GetValueFromMember,
				// so TEMP_REF switches the operand to IMAGE. Going through the DeltaType1 setter
				// also clears Measurement1.
				if (_valueMember1 == ValueMember.TEMP_REF)
				{
					this.DeltaType1 = DeltaType.IMAGE;
				}
				_isInvalid = true;
			}
		}
		public virtual ValueMember ValueMember2
		{
			get { return _valueMember2; }
			set
			{
				_valueMember2 = value;
				if (_valueMember2 == ValueMember.TEMP_REF)
				{
					this.DeltaType2 = DeltaType.IMAGE;
				}
				_isInvalid = true;
			}
		}
		public virtual DeltaType DeltaType1
		{
			get { return _deltaType1; }
			set
			{
				// Only MEASUREMENT and IMAGE change the stored type. Any other value, such as
				// NONE, leaves it unchanged but still marks the object invalid.
				if (value == DeltaType.MEASUREMENT)
				{
					_deltaType1 = DeltaType.MEASUREMENT;
				}
				else if (value == DeltaType.IMAGE)
				{
					// Setting Measurement1 to null only clears the field and does not call back
					// into DeltaType1, so the two setters cannot loop.
					this.Measurement1 = null;
					_deltaType1 = DeltaType.IMAGE;
				}
				_isInvalid = true;
			}
		}
		public virtual DeltaType DeltaType2
		{
			get { return _deltaType2; }
			set
			{
				if (value == DeltaType.MEASUREMENT)
				{
					_deltaType2 = DeltaType.MEASUREMENT;
				}
				else if (value == DeltaType.IMAGE)
				{
					this.Measurement2 = null;
					_deltaType2 = DeltaType.IMAGE;
				}
				_isInvalid = true;
			}
		}
		public virtual IMeasurement Measurement1
		{
			get { return _measurement1; }
			// The field is stored before the cycle check, and a throwing check restores the previous
			// measurement. Assigning null clears the field without changing DeltaType1.
			set
			{
				IMeasurement previous = this._measurement1;
				this._measurement1 = value;
				if (value != null)
				{
					try
					{
						CheckIfRecursive(value);
					}
					catch (InvalidOperationException)
					{
						this._measurement1 = previous;
						throw;
					}
					// A non-null measurement makes this operand a measurement operand; the
					// DeltaType1 setter marks the object invalid as well.
					DeltaType1 = DeltaType.MEASUREMENT;
					_isInvalid = true;
				}
			}
		}
		public virtual IMeasurement Measurement2
		{
			get { return _measurement2; }
			set
			{
				// Behaves like Measurement1: a throwing cycle check restores the previous value,
				// and null clears the field without changing DeltaType2.
				IMeasurement previous = this._measurement2;
				this._measurement2 = value;
				if (value != null)
				{
					try
					{
						CheckIfRecursive(value);
					}
					catch (InvalidOperationException)
					{
						this._measurement2 = previous;
						throw;
					}
					DeltaType2 = DeltaType.MEASUREMENT;
					_isInvalid = true;
				}
			}
		}
		public virtual IRValue Value
		{
			get
			{
				// Every read recomputes through Update before the cached _value is returned.
				Update();
				return _value;
			}
		}
		public virtual Guid UniqueIdentifier
		{
			get { return _uniqueIdentifier; }
			set { _uniqueIdentifier = value; }
		}
		public virtual System.Drawing.Color RGBColor
		{
			get { return _color; }
			set { _color = value; }
		}
		public virtual string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		/// <summary>
		/// The setter discards its value; the radiometric source is fixed by the constructor.
		/// </summary>
		public virtual IRadiometric Radiometric
		{
			set { }
		}
		public virtual IRadiometricData RadiometricData
		{
			get { return null; }
			set { }
		}
		public virtual void SetRotateFlip(System.Drawing.Rectangle rectangle, Nullable<System.Drawing.RotateFlipType> rotateFlip, MirrorMode mirrorMode)
		{
		}
		/// <summary>
		/// GetValues always returns null, GetZoomWindow an empty rectangle, and SetRotateFlip does
		/// nothing.
		/// </summary>
		public virtual IRValue[] GetValues()
		{
			return null;
		}
		public virtual System.Drawing.Rectangle GetZoomWindow()
		{
			return new System.Drawing.Rectangle();
		}

		/// <summary>
		/// Integer id assigned by DeltaTCollection, used for the default name and for ordering in
		/// IdentityComparer.
		/// </summary>
		internal int Identifier
		{
			get { return _identity; }
			set { _identity = value; }
		}

		private void Invalidate()
		{
			_isInvalid = true;
		}

		/// <summary>
		/// Walks depth first through nested delta operands and throws if any of them points
		/// directly at this object. For example, assigning B to A.Measurement1 while B.Measurement2
		/// is A throws. A null or non-delta measurement ends the walk, because the as cast gives
		/// null.
		/// </summary>
		private void CheckIfRecursive(IMeasurement measurement)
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

		private IRValue GetValueFromMember(DeltaType type, ValueMember member, IMeasurement measurement)
		{
			// This default of 0 with state OK is returned when the type is NONE, the measurement
			// is null, or no case matches the member.
			IRValue result = new IRValue(0, IRValueState.OK);
			if (type == DeltaType.MEASUREMENT)
			{
				if (measurement != null)
				{
					// The measurement is refreshed before any of its values are read.
					measurement.Update();
					ISpot spot = measurement as ISpot;
					if (spot != null)
					{
						switch (member)
						{
							// A spot has a single value, so all four members read it.
							case ValueMember.MIN:
							case ValueMember.MAX:
							case ValueMember.AVERAGE:
							case ValueMember.VALUE:
								result = spot.Value;
								break;
						}
					}
					// The type tests are independent. An object that matches several interfaces
					// ends with the result of the last matching block.
					IArea area = measurement as IArea;
					if (area != null)
					{
						switch (member)
						{
							case ValueMember.MIN:
								result = area.Min;
								break;
							case ValueMember.MAX:
								result = area.Max;
								break;
							case ValueMember.AVERAGE:
								result = area.Average;
								break;
							case ValueMember.VALUE:
								// For area shapes, VALUE means the maximum.
								result = area.Max;
								break;
						}
					}
					IEllipse ellipse = measurement as IEllipse;
					if (ellipse != null)
					{
						switch (member)
						{
							case ValueMember.MIN:
								result = ellipse.Min;
								break;
							case ValueMember.MAX:
								result = ellipse.Max;
								break;
							case ValueMember.AVERAGE:
								result = ellipse.Average;
								break;
							case ValueMember.VALUE:
								result = ellipse.Max;
								break;
						}
					}
					ILine line = measurement as ILine;
					if (line != null)
					{
						switch (member)
						{
							case ValueMember.MIN:
								result = line.Min;
								break;
							case ValueMember.MAX:
								result = line.Max;
								break;
							case ValueMember.AVERAGE:
								result = line.Average;
								break;
							case ValueMember.VALUE:
								result = line.Max;
								break;
						}
					}
					IPolygon polygon = measurement as IPolygon;
					if (polygon != null)
					{
						switch (member)
						{
							case ValueMember.MIN:
								result = polygon.Min;
								break;
							case ValueMember.MAX:
								result = polygon.Max;
								break;
							case ValueMember.AVERAGE:
								result = polygon.Average;
								break;
							case ValueMember.VALUE:
								result = polygon.Max;
								break;
						}
					}
					// A nested delta contributes its Value, which updates it recursively.
					// CheckIfRecursive keeps this object out of that chain.
					IDeltaT deltat = measurement as IDeltaT;
					if (deltat != null)
					{
						switch (member)
						{
							case ValueMember.MIN:
							case ValueMember.MAX:
							case ValueMember.AVERAGE:
							case ValueMember.VALUE:
								result = deltat.Value;
								break;
						}
					}
				}
			}
			else if (type == DeltaType.IMAGE)
			{
				// Statistics cover the full frame, from (0,0) to width by height. This requires
				// the radiometric source to implement IPixels.
				IPixels pixels = this._radiometric as IPixels;
				int height = pixels.Height;
				int width = pixels.Width;
				System.Drawing.Rectangle r = new System.Drawing.Rectangle(0, 0, width, height);
				StatisticsValues sv = this._radiometric.GetStatistics(r);
				switch (member)
				{
					case ValueMember.MIN:
						result = sv.Min;
						break;
					case ValueMember.MAX:
						result = sv.Max;
						break;
					case ValueMember.AVERAGE:
						result = sv.Avg;
						break;
					// TEMP_REF gives the reference temperature only when the source is
					// IRadiometricData; otherwise the result stays 0. VALUE has no image case and
					// also yields 0.
					case ValueMember.TEMP_REF:
						if (this._radiometric is IRadiometricData)
						{
							IRadiometricData data = this._radiometric as IRadiometricData;
							result = new IRValue(data.ReferenceTemperature);
						}
						break;
				}
			}
			return result;
		}

		private IRadiometric _radiometric;

		/// <summary>
		/// Operand 1: which value to read, where to read it from, and the measurement it uses.
		/// </summary>
		private ValueMember _valueMember1;
		private DeltaType _deltaType1;
		private IMeasurement _measurement1;

		private ValueMember _valueMember2;
		private DeltaType _deltaType2;
		private IMeasurement _measurement2;

		private Guid _uniqueIdentifier;
		private System.Drawing.Color _color;
		private string _name;

		/// <summary>
		/// Set by every operand setter.
		/// </summary>
		private bool _isInvalid;
		/// <summary>
		/// Last computed difference, returned by Value.
		/// </summary>
		private IRValue _value;
		private int _identity;
	}
}
