/*
 * Wraps a FileInfo as a leaf node of the file explorer's tree, taking name, path and dates from
 * the FileInfo while Exists checks the disk on each read. The node has no children and is marked
 * populated at construction, so populating only runs the continuation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valvobex.Reporting.Common.Fxplr.Io;
using Valvobex.Reporting.Common.Fxplr.Structures.Implementations;
using Valvobex.Reporting.Common.Fxplr.Structures.Interfaces;

namespace Valvobex.Reporting.Common.Fxplr.LocalFiles
{
    /// <summary>
    /// A file on a local or network drive; it has no children.
    /// </summary>
    public class LocalFile : IOObjectBase, IFile
    {
        private readonly FileInfo fileInfo;
        private readonly LocalFolder parent;

        public LocalFile(FileInfo fileInfo, LocalFolder parent = null)
        {
            this.fileInfo = fileInfo;
            this.parent = parent;
            Name = fileInfo.Name;
            FullPath = fileInfo.FullName;
            // A non-blank parent Id is extended with the file name, so parent "docs" and file
            // "a.txt" give "docs", a separator, then "a.txt". Without a usable parent Id, the full
            // path is used.
            Id = parent != null && !string.IsNullOrWhiteSpace(parent.Id) ? Path.Combine(parent.Id, fileInfo.Name) : FullPath;
            IsPopulated = true;
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return !fileInfo.IsReadOnly; }
        }

        public override DateTime Created
        {
            get { return fileInfo.CreationTime; }
        }

        public override DateTime Modified
        {
            get { return fileInfo.LastWriteTime; }
        }

        public override bool Exists
        {
            // Exists queries the file system by path each time instead of using FileInfo's cached
            // state.
            get { return File.Exists(fileInfo.FullName); }
        }

        public override bool MayHaveChildren
        {
            get { return false; }
        }

        public override IIOObject Parent
        {
            get { return parent; }
        }

        public override IEnumerable<IIOObject> Children
        {
            get { return Enumerable.Empty<IIOObject>(); }
        }

        public override void PopulateChildren(Action<IHierarchical> childCreated, Action continueWith)
        {
            // There is nothing to load, so only continueWith runs and childCreated is never
            // called.
            continueWith?.Invoke();
        }

        public override object Clone()
        {
            // The clone gets its own FileInfo for the same path and keeps the same parent object.
            return new LocalFile(new FileInfo(fileInfo.FullName), parent);
        }
    }
}
