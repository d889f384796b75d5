/*
 * Base for marshaling context nodes; holds one static flag, set to true.
 */
using Valvobex.Cronos.IR;


namespace msclr.interop
{
    internal class context_node_base
    {
		public static bool _Needs_Context = true;
    }
}
