// Stand-in for Office's shared type library (Office.dll, namespace Microsoft.Office.Core): the ribbon
// interfaces, custom document properties and command bars that 042's Word add-in calls. The host program
// (Word) is not here; DocumentPropertyList keeps properties in memory so the add-in reads back what it wrote.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    public enum MsoDocProperties
    {
        msoPropertyTypeNumber = 1,
        msoPropertyTypeBoolean = 2,
        msoPropertyTypeDate = 3,
        msoPropertyTypeString = 4,
        msoPropertyTypeFloat = 5
    }

    public enum MsoControlType
    {
        msoControlButton = 1
    }

    [ComImport, Guid("000C0395-0000-0000-C000-000000000046")]
    public interface IRibbonControl
    {
        string Id { get; }
        dynamic Context { get; }
        string Tag { get; }
    }

    [ComImport, Guid("000C03A7-0000-0000-C000-000000000046")]
    public interface IRibbonUI
    {
        void Invalidate();
        void InvalidateControl(string ControlID);
        void InvalidateControlMso(string ControlID);
        void ActivateTab(string ControlID);
    }

    [ComImport, Guid("000C0396-0000-0000-C000-000000000046")]
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    [ComImport, Guid("2DF8D04E-5BFA-101B-BDE5-00AA0044DE52")]
    public interface DocumentProperty
    {
        string Name { get; set; }
        object Value { get; set; }
        MsoDocProperties Type { get; }
        void Delete();
    }

    [ComImport, Guid("2DF8D04D-5BFA-101B-BDE5-00AA0044DE52")]
    public interface DocumentProperties : IEnumerable
    {
        int Count { get; }
        DocumentProperty this[object Index] { get; }
        DocumentProperty Add(string Name, bool LinkToContent, [Optional] object Type, [Optional] object Value, [Optional] object LinkSource);
    }

    /// <summary>The document's custom properties, kept in memory in the order they were added.</summary>
    public class DocumentPropertyList : DocumentProperties
    {
        private readonly List<Property> items = new List<Property>();

        public int Count { get { return items.Count; } }

        public DocumentProperty this[object Index]
        {
            get
            {
                if (Index is int i)
                    return items[i - 1];
                var found = items.FirstOrDefault(x => string.Equals(x.Name, Index as string, StringComparison.OrdinalIgnoreCase));
                if (found == null)
                    throw new ArgumentException("No such document property: " + Index);
                return found;
            }
        }

        /// <summary>
        /// LinkToContent and LinkSource are ignored in this stub, so every property simply holds
        /// the Value passed in, whereas in Office a property linked to content takes its value from
        /// the named source in the document.
        /// </summary>
        public DocumentProperty Add(string Name, bool LinkToContent, object Type, object Value, object LinkSource)
        {
            if (items.Any(x => string.Equals(x.Name, Name, StringComparison.OrdinalIgnoreCase)))
                throw new COMException("A document property named " + Name + " exists already.");
            var type = Type is MsoDocProperties t ? t : MsoDocProperties.msoPropertyTypeString;
            var property = new Property(this, Name, type, Value);
            items.Add(property);
            return property;
        }

        public IEnumerator GetEnumerator()
        {
            return items.ToList().GetEnumerator();
        }

        private class Property : DocumentProperty
        {
            private readonly DocumentPropertyList owner;

            public Property(DocumentPropertyList owner, string name, MsoDocProperties type, object value)
            {
                this.owner = owner;
                Name = name;
                Type = type;
                Value = value;
            }

            public string Name { get; set; }
            public object Value { get; set; }
            public MsoDocProperties Type { get; private set; }

            public void Delete()
            {
                owner.items.Remove(this);
            }
        }
    }

    [ComImport, Guid("000C0308-0000-0000-C000-000000000046")]
    public interface CommandBarControl
    {
        int Id { get; }
        void Delete([Optional] object Temporary);
    }

    [ComImport, Guid("000C030C-0000-0000-C000-000000000046")]
    public interface CommandBarComboBox : CommandBarControl
    {
        int ListCount { get; }
        int accChildCount { get; }
    }

    [ComImport, Guid("000C0306-0000-0000-C000-000000000046")]
    public interface CommandBarControls : IEnumerable
    {
        CommandBarControl Add([Optional] object Type, [Optional] object Id, [Optional] object Parameter, [Optional] object Before, [Optional] object Temporary);
    }

    [ComImport, Guid("000C0304-0000-0000-C000-000000000046")]
    public interface CommandBar
    {
        string Name { get; }
        CommandBarControls Controls { get; }
    }

    [ComImport, Guid("000C0302-0000-0000-C000-000000000046")]
    public interface CommandBars : IEnumerable
    {
        CommandBar this[object Index] { get; }
    }
}
