using System;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Template.Editor.Targets;

namespace Valvobex.Template.Editor.ControlFlow
{
    public partial class Main
    {
        /// <summary>
        /// Wires Word's events to their handlers, registers the Word targets of the report engine,
        /// creates the view models of the open documents and starts the licence check.
        /// </summary>
        private void OnAddInStartup(object sender, EventArgs e)
        {
            AppDomain.CurrentDomain.UnhandledException += OnCurrentDomainUnhandledException;
            System.Windows.Threading.Dispatcher.CurrentDispatcher.UnhandledExceptionFilter += OnCurrentDispatcherUnhandledExceptionFilter;

            var app = AddIn.Application;
            app.WindowActivate += OnWindowActivated;
            app.WindowDeactivate += OnAppWindowDeactivated;
            app.WindowBeforeRightClick += OnWindowBeforeRightClicked;
            app.DocumentOpen += OnDocumentOpened;
            app.DocumentBeforeClose += OnDocumentBeforeClosed;
            app.DocumentChange += OnDocumentChanged;

            WordVstoTargets.Register();
            CreateDocumentVms();
            Current.AddState(StartStates.AddInStarted);
            Log.Debug("Add-in started");

            CheckLicense();
        }
    }
}
