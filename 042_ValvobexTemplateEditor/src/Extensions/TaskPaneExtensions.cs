using Valvobex.Reporting.Common.UI.Controls;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;

namespace Valvobex.Template.Editor.Extensions
{
    public static class TaskPaneExtensions
    {
        /// <summary>
        /// Updates datacontext of the taskpane. Need dynamicly cast.
        /// </summary> In need if the taskpane is already created but the content interested is set to datacontext when the document gets opened.
        /// <param name="taskPane"></param>
        /// <param name="newDataContext"></param>
        public static void UpdateDataContext(this CustomTaskPane taskPane, object newDataContext)
        {
            // Null panes and panes not hosting a WrapperUserControl are ignored, so this is a
            // no-op for them.
            if(taskPane == null)
                return;
            var wrapperFluent = taskPane.Control as WrapperUserControl;
            if(wrapperFluent == null)
                return;

            wrapperFluent.UpdateDataContext(newDataContext);
        }

        /// <summary>
        /// Only Visible is changed; the window values read here are not used.
        /// </summary>
        public static void Show(this CustomTaskPane taskPane)
        {
            Window wrapperWindow = Globals.ThisAddIn.Application.ActiveWindow;
            var taskWindow = taskPane.Window;
            taskPane.Visible = true;
        }

        public static void Hide(this CustomTaskPane taskPane)
        {
            Window wrapperWindow = Globals.ThisAddIn.Application.ActiveWindow;
            var taskWindow = taskPane.Window;
            taskPane.Visible = false;
        }
    }
}
