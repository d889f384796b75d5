using System;

namespace Valvobex.Atlas.Live.WinForms
{
    /// <summary>
    /// Args for selected file
    /// </summary>
    public class SelectedFileEventArgs : EventArgs
    {
        /// <summary>
        /// Internal, so only code in this assembly creates these args; the path is stored
        /// unchanged.
        /// </summary>
        internal SelectedFileEventArgs(string path)
        {
            this.FilePath = path;
        }

        /// <summary>
        /// Path of selected file
        /// </summary>
        public string FilePath { get; private set; }
    }
}
