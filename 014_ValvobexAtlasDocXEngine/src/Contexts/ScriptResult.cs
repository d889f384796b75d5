/*
 * Holds the outcome of evaluating a script: its text, numeric forms, an optional color and error
 * details.
 */
using System;

namespace Valvobex.Atlas.DocXEngine.Contexts
{
	public class ScriptResult
	{
		public int Integer { get; set; }
		public double Floating { get; set;}
		public string Text { get; set; }
		public string Color { get; set; }
		public string Error { get; set; }
		public Exception Exception { get; set; }
		public bool HasError { get; set; }
	}
}
