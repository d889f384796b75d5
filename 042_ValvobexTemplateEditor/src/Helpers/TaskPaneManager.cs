using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.UI.Controls;
using Valvobex.Template.Editor.ViewModels;
using Microsoft.Office.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Valvobex.Template.Editor.Helpers
{
    public class TaskPaneManager
    {
        #region Fields
        /// <summary>
        /// Static map from DocId to that document's task pane, shared by all documents in this
        /// add-in.
        /// </summary>
        private static Dictionary<string, CustomTaskPane> taskPaneDict = new Dictionary<string, CustomTaskPane>();
        #endregion

        #region Extension methods

        /// <summary>
        /// Returns null when no pane has been registered for the document.
        /// </summary>
        public static CustomTaskPane For(DocumentViewModel vm)
        {
            CustomTaskPane result = null;
            taskPaneDict.TryGetValue(vm.DocId, out result);
            return result;
        }

        /// <summary>
        /// The document's pane, created on first call: the sections view inside a WinForms wrapper,
        /// added for the document's window and kept visible.
        /// </summary>
        public static CustomTaskPane CreateIfRequired(DocumentViewModel vm)
        {
            var taskPane = For(vm);
            if (taskPane != null)
                return taskPane;

            var view = vm.SectionsVm.ResolveView() as System.Windows.UIElement;
            var control = new WrapperUserControl(view);
            taskPane = Globals.ThisAddIn.CustomTaskPanes.Add(control, IOHelpers.AppName, vm.Document.InnerObject.ActiveWindow);
            taskPane.VisibleChanged += OnTaskPaneVisibilityChanged;
            taskPaneDict[vm.DocId] = taskPane;
            return taskPane;
        }

        public static CustomTaskPane Current()
        {
            var vm = Editor.Current.DocumentViewModel;
            return vm == null ? null : For(vm);
        }

        /// <summary>
        /// The entry is removed before disposal, so a failing Dispose is logged and the map still
        /// no longer holds the pane.
        /// </summary>
        public static void Remove(string docId)
        {
            if (!taskPaneDict.ContainsKey(docId))
                return;

            var taskPane = taskPaneDict[docId];
            taskPaneDict.Remove(docId);
            try
            {
                taskPane.VisibleChanged -= OnTaskPaneVisibilityChanged;
                taskPane.Dispose();
            }
            catch (Exception ex)
            {
                Valvobex.Atlas.DocXEngine.Maintenance.Log.Exception(ex);
            }
        }

        /// <summary>
        /// Disposes panes whose DocId no longer matches any open document view model; any failure
        /// is logged and not rethrown.
        /// </summary>
        public static void RemoveOrphaned()
        {
            try
            {
                // Get all open document view models
                var vms = Globals.ThisAddIn.Main.DocumentViewModels;

                // select the DocId keys of those task panes without a matching view model
                var orphaned = taskPaneDict
                    .Where(pair => !vms.Any(vm => vm.DocId == pair.Key))
                    .Select(x => x.Key)
                    .ToList();

                // Remove those orphaned task panes
                foreach (var docId in orphaned)
                {
                    Remove(docId);
                }
            }
            catch (Exception xx)
            {
                Log.Exception(xx);
            }
        }

        /// <summary>
        /// Keeps managed task panes visible: when the user hides one, it is shown again.
        /// </summary>
        static void OnTaskPaneVisibilityChanged(object sender, EventArgs e)
        {
            var taskPane = sender as CustomTaskPane;
            if (taskPane == null)
                return;

            // Cannot set task pane visibility while handling this event, so reschedule
            if (!taskPane.Visible)
            {
                // Panes already taken out of the map are left hidden, so Remove can close them
                // without them coming back.
                var isManaged = taskPaneDict.ContainsValue(taskPane);
                if (!isManaged)
                    return;

                ThreadStart reshow = () =>
                {
                    try
                    {
                        taskPane.Visible = true;
                    }
                    catch (COMException) { /* ignore, will happen on close */ }
                    catch (Exception ex)
                    {
                        Valvobex.Atlas.DocXEngine.Maintenance.Log.Exception(ex);
                    }
                };
                // The re-show is posted to the pane's UI thread so that it happens after this event
                // handler has returned.
                taskPane.Control.BeginInvoke(reshow);
            }
        }

        #endregion
    }
}
