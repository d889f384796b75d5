/*
 * Holds an unsigned numerator/denominator pair and converts it to and from one 64-bit value, with
 * the denominator in the high 32 bits.
 */
namespace Valvobex.Cronos.Metadata
{
	public class ExifRational
	{
		uint _Numerator;
		uint _Denominator;

		public ExifRational() { }
		
		public ExifRational(ulong rational)
		{
			Unpack(rational);
		}

		public uint Numerator { 
			get 
			{ 
				return _Numerator; 
			}
			set 
			{
				_Numerator = value;	
			}
		}

		public uint Denominator 
		{ 
			get 
			{ 
				return _Denominator; 
			}
			set
			{
				_Denominator = value;
			}
		}

		/// <summary>
		/// For 1/100 this gives (100 &lt;&lt; 32) | 1 = 429496729601; only the arguments are read.
		/// </summary>
		public ulong Pack(uint numerator, uint denominator)
		{
			return ((ulong)denominator << 32) | numerator;
		}

		public void Unpack(ulong rational)
		{
			Denominator = (uint)(rational >> 32);
			Numerator = (uint)rational;
		}
	}
}
