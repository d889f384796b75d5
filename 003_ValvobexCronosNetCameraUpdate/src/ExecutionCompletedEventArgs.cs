using System;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    /// <summary>
    ///   Usede when <seealso cref = "FIFEngine.ExecutionCompleted" />
    /// </summary>
    public class ExecutionCompletedEventArgs : EventArgs
    {
        /// <summary>
        ///   Initializes a new instance of the <see cref="ExecutionCompletedEventArgs" /> class.
        /// </summary>
        /// <param name="exitCode"> The exit code. </param>
        public ExecutionCompletedEventArgs(ReturnCode exitCode)
        {
            // Backup treats only ReturnCode.OK as success; any other code fails the step.
            ExitCode = exitCode;
        }

 
        /// <summary>
        ///   Gets or sets the exit code. See <see cref = "ReturnCode" />
        /// </summary>
        /// <value> The exit code. </value>
        public ReturnCode ExitCode { get; set; }
    }
}
