using System;
using Valvobex.Atlas.DocXEngine.ReportStates;

namespace Valvobex.Atlas.DocXEngine.Containers
{
    /// <summary>
    /// Tells listeners a <see cref="FileState"/> is being read or added; they may change it.
    /// </summary>
    public class FileStateCreatingEventArgs : EventArgs
    {
        public FileState FileState { get; set; }
    }
}
