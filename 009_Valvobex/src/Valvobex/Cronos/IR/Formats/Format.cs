/*
 * Abstract base for formats that write themselves to a stream through Save; subclasses set
 * FormatType through its protected setter.
 */
using System;
using System.IO;

namespace Valvobex.Cronos.IR.Formats
{
	public abstract class Format
	{
		[CLSCompliant(false)] protected IRType _formatType;

		public abstract void Save(Stream stream);

		#region Properties

		public IRType FormatType
		{
			get { return _formatType; }
			protected set
			{
				_formatType = value;
			}
		}

		#endregion
	}
}
