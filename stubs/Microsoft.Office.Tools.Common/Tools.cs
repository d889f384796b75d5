// Stand-in for VSTO's Microsoft.Office.Tools.Common: the add-in base and the custom task panes that 042's
// Word add-in uses. There is no Office host here; a task pane is a plain object holding its control, its
// window and its visibility, and the collection keeps the panes added to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Office.Tools
{
    /// <summary>Base of a VSTO add-in; the host asks it for its ribbon.</summary>
    public abstract class AddInBase
    {
        /// <summary>
        /// The host asks the add-in for a service while loading it: its ribbon for
        /// <see cref="Microsoft.Office.Core.IRibbonExtensibility"/>, nothing for any other.
        /// </summary>
        public object RequestService(Guid serviceGuid)
        {
            return serviceGuid == typeof(Microsoft.Office.Core.IRibbonExtensibility).GUID ? CreateRibbonExtensibilityObject() : null;
        }

        protected virtual object RequestComAddInAutomationService()
        {
            return null;
        }

        protected virtual Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return null;
        }
    }

    public class CustomTaskPane : IDisposable
    {
        private bool visible;

        internal CustomTaskPane(UserControl control, string title, object window)
        {
            Control = control;
            Title = title;
            Window = window;
        }

        public UserControl Control { get; private set; }
        public string Title { get; set; }
        public object Window { get; private set; }

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value)
                    return;
                visible = value;
                VisibleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler VisibleChanged;

        public void Dispose()
        {
            Control?.Dispose();
            Control = null;
        }
    }

    public class CustomTaskPaneCollection : IEnumerable<CustomTaskPane>
    {
        private readonly List<CustomTaskPane> panes = new List<CustomTaskPane>();

        public int Count { get { return panes.Count; } }

        public CustomTaskPane Add(UserControl control, string title, object window)
        {
            var pane = new CustomTaskPane(control, title, window);
            panes.Add(pane);
            return pane;
        }

        public CustomTaskPane Add(UserControl control, string title)
        {
            return Add(control, title, null);
        }

        public bool Remove(CustomTaskPane customTaskPane)
        {
            return panes.Remove(customTaskPane);
        }

        public IEnumerator<CustomTaskPane> GetEnumerator()
        {
            return panes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
