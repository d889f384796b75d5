using System.ComponentModel;

namespace Valvobex.Model.Entities
{
    /// <summary>
    /// Hooks for the steps of a save, in the order request, save, completion; a handler can set
    /// Cancel on the CancelEventArgs to stop the save.
    /// </summary>
    public interface ISaveSequenceItem
    {
        /// <summary>
        /// Raises the save requested.
        /// </summary>
        /// <param name="e">The e.</param>
        void RaiseSaveRequested(CancelEventArgs e);

        /// <summary>
        /// Performs the save.
        /// </summary>
        void PerformSave();

        /// <summary>
        /// Raises the save completed.
        /// </summary>
        void RaiseSaveCompleted();
    }
}
