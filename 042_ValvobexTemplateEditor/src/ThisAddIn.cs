using System;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Word;
using Valvobex.Template.Editor.ControlFlow;
using Word = Microsoft.Office.Interop.Word;

namespace Valvobex.Template.Editor
{
    /// <summary>
    /// The Word add-in the host loads: it holds the Word application and the task panes, creates the
    /// control flow (<see cref="Main"/>) and hands the host its ribbon.
    /// </summary>
    public partial class ThisAddIn : AddInBase
    {
        public ThisAddIn(Word.Application application, CustomTaskPaneCollection customTaskPanes, ApplicationFactory factory)
        {
            Application = application;
            CustomTaskPanes = customTaskPanes;
            Globals.ThisAddIn = this;
            Globals.Factory = factory;
            Main = new Main(this);
        }

        public Word.Application Application { get; private set; }
        public CustomTaskPaneCollection CustomTaskPanes { get; private set; }
        public Main Main { get; private set; }

        public event EventHandler AddInStartup;
        public event EventHandler AddInShutdown;

        /// <summary>
        /// The host has loaded the add-in.
        /// </summary>
        public void OnStartup()
        {
            AddInStartup?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The host unloads the add-in.
        /// </summary>
        public void OnShutdown()
        {
            AddInShutdown?.Invoke(this, EventArgs.Empty);
        }

        protected override Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return Main.Ribbon;
        }
    }

    public static class Globals
    {
        public static ThisAddIn ThisAddIn { get; internal set; }
        public static ApplicationFactory Factory { get; internal set; }
    }
}
