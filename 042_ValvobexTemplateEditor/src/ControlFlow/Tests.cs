/*
 * Manual test entry points for the add-in. They open the document variable and property dialogs,
 * run sample strings through the localizer and log input and output, and check that the Atlas
 * image library can be constructed on a background thread. They also open the add-in test view
 * modally and write 50000 log lines to exercise log size. Results reach the user through log
 * entries or short auto-closing notifications, and the notifications are dispatched so background
 * work can raise them.
 */
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.Wpf.Common.Threading;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.UI.Views;
using Valvobex.Template.Editor.ViewModels;
using System;

namespace Valvobex.Template.Editor.ControlFlow
{
    static class Tests
    {
        /// <summary>
        /// Wraps the notification in Run.Dispatched because callers such as TestAtlas run off the
        /// UI thread. The message closes itself after 5 seconds.
        /// </summary>
        static void UiShow(string message)
        {
            Run.Dispatched(() => MsgUI.Notification(message, autoCloseSeconds: 5));            
        }

        public static void EditDocVariables()
        {
            new EditDocumentVariablesViewModel().ResolveDialog();
        }

        public static void EditDocProperties()
        {
            new EditDocumentPropertiesViewModel().ResolveDialog();
        }        

        public static void TestLocalization()
        {
            // The cases move the {LT: key} tokens around: at the start, in the middle, at the end,
            // adjacent with no text between them, and after a leading space. This checks that text
            // around and between tokens survives localization.
            string[] testStrings = new[]
            {
                "{LT: Ribbon_Tab_Title} MI\u0118DZY {LT: Ribbon_Group_Document} NO I PO!",
                " YALA TEST {LT: Ribbon_Tab_Title} MI\u0118DZY {LT: Ribbon_Group_Document} NO I PO!",
                " YALA TEST {LT: Ribbon_Tab_Title}{LT: Ribbon_Group_Document} NO I PO!",
                " YALA TEST {LT: Ribbon_Tab_Title}{LT: Ribbon_Group_Document}",
                " YALA TEST {LT: Ribbon_Tab_Title}{LT: Ribbon_Group_Document} NO I PO!",
                "{LT: Ribbon_Tab_Title}{LT: Ribbon_Group_Document}",
                "{LT: Ribbon_Tab_Title} MI\u0118DZY {LT: Ribbon_Group_Document}"
            };

            foreach (var testString in testStrings)
            {
                // Each string is localized separately, and its input and output are logged as a
                // pair so they can be compared line by line.
                var localized = LocalizationProvider.Localize(testString);

                Log.Message("Localization input: ");
                Log.Message(testString);
                Log.Message("Localization output: ");
                Log.Message(localized);
            }
        }

        public static void TestAtlas()
        {
            Run.Background(() =>
            {
                try
                {
                    // Constructing the object is the whole test: if the library fails to load or
                    // initialize, the constructor throws.
                    var test = new Atlas.Image.ThermalImageFile();
                }
                catch (Exception e)
                {
                    Log.Exception(e);
                    UiShow("Error initializing VALVOBEX Atlas Image: " + e.Message);
                    // Returns early so the success notification below is shown only when
                    // construction did not throw.
                    return;
                }
                UiShow("VALVOBEX Atlas Image running cool!");
            });
        }

        public static void TestAddInUi()
        {
            try
            {
                // Errors while loading or showing the view are logged and shown as a notification
                // rather than propagated.
                View<AddIn.UI.TestAddIn>.Modal();
            }
            catch (Exception e)
            {
                Log.Exception(e);
                UiShow("Error while initializing VALVOBEX.AddIn.UI DLL: " + e.Message);
            }
        }

        static internal void TestLogSize()
        {
            // The post-increment appends the counter before raising it, so the suffixes run from 0
            // to 49999 and every message is distinct.
            int i = 0;
            while(i < 50000)
            {
                Log.Message("zxcvbnmlkjhgfdsaqwertyuiozxcvbnmlkjhgfdsaqwertyuiozxcvbnmlkjhgfdsaqwertyuio_"+i++);
            }
        }
    }
}
