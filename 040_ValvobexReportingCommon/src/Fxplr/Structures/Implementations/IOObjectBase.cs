using System;
using System.Collections.Generic;
using System.Linq;
using Valvobex.Reporting.Common.Fxplr.Io;
using Valvobex.Reporting.Common.Fxplr.Structures.Interfaces;

namespace Valvobex.Reporting.Common.Fxplr.Structures.Implementations
{
    /// <summary>
    /// Base of the explorer's folders and files: names, path, population state and the Changed event.
    /// </summary>
    public abstract class IOObjectBase : IIOObject
    {
        private string title;

        public string Id { get; protected set; }

        public string Name { get; protected set; }

        /// <summary>
        /// The name unless a title is given.
        /// </summary>
        public string Title
        {
            get { return title ?? Name; }
            protected set { title = value; }
        }

        public string FullPath { get; set; }

        public string Description { get; set; }

        public bool IsPopulated { get; protected set; }

        public bool IsPopulating { get; protected set; }

        public abstract bool CanRead { get; }

        public abstract bool CanWrite { get; }

        public abstract DateTime Created { get; }

        public abstract DateTime Modified { get; }

        public abstract bool Exists { get; }

        public abstract bool MayHaveChildren { get; }

        public abstract IIOObject Parent { get; }

        public abstract IEnumerable<IIOObject> Children { get; }

        IHierarchical IHierarchical.Parent
        {
            get { return Parent; }
        }

        IEnumerable<IHierarchical> IHierarchical.Children
        {
            get { return Children.Cast<IHierarchical>(); }
        }

        public event EventHandler Changed;

        public abstract void PopulateChildren(Action<IHierarchical> childCreated, Action continueWith);

        public abstract object Clone();

        public void RaiseChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public override string ToString()
        {
            return FullPath;
        }
    }
}
