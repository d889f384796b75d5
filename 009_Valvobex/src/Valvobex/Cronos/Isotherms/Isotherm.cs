/*
 * Holds isotherm settings as plain data. Isotherm stores one isotherm's type, fill mode, colours,
 * palette, limits and identifier with no checks, and Isotherms exposes its live list, so callers
 * add and remove entries on it directly.
 */
using System.Collections.Generic;
using System.Drawing;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.Isotherms
{
	/// <summary>One isotherm: type, fill, colours and limits.</summary>
	public class Isotherm : IIsotherm
	{
		public IsothermType Type { get; set; }

		public IsothermFillMode FillMode { get; set; }

		public ContrastColor ContrastColor { get; set; }

		public Color Color { get; set; }

		public IPalette Palette { get; set; }

		public double Min { get; set; }

		public double Max { get; set; }

		/// <summary>
		/// Nothing here keeps identifiers unique.
		/// </summary>
		public int Identifier { get; set; }
	}

	/// <summary>The isotherms of a frame.</summary>
	public class Isotherms : IIsotherms
	{
		private readonly List<IIsotherm> _isotherms = new List<IIsotherm>();

		public List<IIsotherm> IsothermCollection
		{
			get { return _isotherms; }
		}
	}
}
