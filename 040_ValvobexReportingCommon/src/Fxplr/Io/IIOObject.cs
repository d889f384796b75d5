/*
 * Describes a file or folder placed in a hierarchy. It exposes a description and an editable full
 * path, read and write flags, created and modified times, whether it exists, and a Changed event.
 * It can also be cloned.
 */
using System;
using Valvobex.Reporting.Common.Fxplr.Structures.Interfaces;

namespace Valvobex.Reporting.Common.Fxplr.Io
{
    public interface IIOObject : IHierarchical, ICloneable  
    {
        string Description { get; set; }
        string FullPath { get; set; }
        bool CanRead { get; }
        bool CanWrite { get; }
        DateTime Created { get; }
        DateTime Modified { get; }
        bool Exists { get; }
        event EventHandler Changed;
    }
}
