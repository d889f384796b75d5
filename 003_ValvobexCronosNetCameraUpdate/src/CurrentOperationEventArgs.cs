using System;
 
 
namespace Valvobex.Cronos.Net.CameraUpdate
{
    /// <summary>
    ///   Provides additional data for event about the current operation.
    /// </summary>
    /// <example>
    ///   An example is when the upcate of NUC tables are executed, then this event will be raised where the CurrentOperation is Operation.MCPUCmdOperationNUC
    /// </example>
    public class CurrentOperationEventArgs : EventArgs
    {
        /// <summary>
        ///   Initializes a new instance of the CurrentOperationEventArgs class.
        /// </summary>
        /// <param name="currentOperation"> The current operation. </param>
        /// <param name="param"> The param. </param>
        public CurrentOperationEventArgs(Operation currentOperation, string param)
        {
            CurrentOperation = currentOperation;

            // A null param throws NullReferenceException. An empty string gives one empty element,
            // for example "a|b" gives ["a", "b"].
            var parameters = param.Split('|');
            Paramter = parameters;
        }

 
        /// <summary>
        ///   Gets or sets the current operation.
        /// </summary>
        /// <value> The current operation. </value>
        public Operation CurrentOperation { get; private set; }

 
        /// <summary>
        ///   Gets or sets the parameter.
        /// </summary>
        /// <value> The parameters depending on the CurrentOperation. </value>
        public String[] Paramter { get; private set; }
    }
}
