/*
 * Pairs a double reading with an IRValueState: new values default to 0 with state Ok, the copy
 * constructor copies both, and the converter attribute lets property grids expand it.
 */
namespace Valvobex.Cronos.IR
{
	[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class IRValue
	{
		#region Constructors
		public IRValue()
			: this(0f)
		{
		}
		public IRValue(double value)
			: this(value, IRValueState.Ok)
		{
		}
		public IRValue(double value, IRValueState valueState)
		{
			Value = value;
			State = valueState;
		}
		public IRValue(IRValue r)
			: this(r.Value, r.State)
		{
		}
		#endregion

		public double Value { get; set; }

		public IRValueState State { get; set; }
	}
}
