/*
 * Describes a tree node with an id, name, title and parent. Its children are filled through
 * PopulateChildren, which reports each created child through one callback and then calls the
 * continuation. IsPopulating and IsPopulated expose the state of that fill.
 */
using System;
using System.Collections.Generic;

namespace Valvobex.Reporting.Common.Fxplr.Structures.Interfaces
{
    public interface IHierarchical
    {
        string Id { get; }
        string Name { get; }
        string Title { get; }
        IHierarchical Parent { get; }
        bool IsPopulated { get; }
        bool IsPopulating { get; }
        bool MayHaveChildren { get; }
        IEnumerable<IHierarchical> Children { get; }
        void PopulateChildren(Action<IHierarchical> childCreated, Action continueWith);
    }
}
