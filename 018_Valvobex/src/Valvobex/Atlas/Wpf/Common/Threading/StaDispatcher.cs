namespace Valvobex.Atlas.Wpf.Common.Threading
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Windows.Threading;

    /// <summary>Sets up the thread dispatcher for MT use of ViewModels</summary>
    public class StaDispatcher
    {
        /// <summary>The thread dispatcher.</summary>
        private Dispatcher _dispatcher;

        /// <summary>Delagate for initiating shutdown procedures on the _dispatcher thread.</summary>
        private static event EventHandler ForcedShutdown;

        /// <summary>Initializes a new instance of the <see cref="StaDispatcher"/> class.</summary>
        /// <param name="name">The name of the dispatcher().</param>
        public StaDispatcher(string name)
        {
            var result = new AutoResetEvent(false);

            Thread thread = new Thread(() =>
            {
                // The dispatcher is captured on the new thread, because
                // Dispatcher.CurrentDispatcher creates one bound to the calling thread.
                _dispatcher = Dispatcher.CurrentDispatcher;

                _dispatcher.UnhandledException += (sender, e) =>
                {
                    // Without a debugger, unhandled exceptions on this thread are swallowed so the
                    // dispatcher keeps running; with a debugger they surface.
                    if (!Debugger.IsAttached)
                    {
                        e.Handled = true;
                    }
                };

                // Every instance subscribes to the shared static event, so ForceShutdownAll stops
                // all dispatchers created so far.
                ForcedShutdown += (a, b) => _dispatcher.BeginInvokeShutdown(DispatcherPriority.Normal);

                // The signal is raised only after _dispatcher is set, so Invoke and BeginInvoke
                // never see it null once the constructor returns.
                result.Set();

                Dispatcher.Run();
            });

            thread.Name = string.Format("StaDispatcher({0})", name);
            thread.SetApartmentState(ApartmentState.STA);
            // As a background thread, it does not keep the process alive if shutdown is never
            // forced.
            thread.IsBackground = true;
            thread.Start();

            // The constructor blocks until the thread has set up its dispatcher.
            result.WaitOne();
        }

        /// <summary>Provides a mechanism to ivnoke the UI dispatcher thread.</summary>
        /// <param name="action">The delagate representing the action to perform on the dispatcher thread.</param>
        public void Invoke(Action action)
        {
            this._dispatcher.Invoke(action);
        }

        /// <summary>Provides a mechanism to asynchronously invoke the UI dispatcher thread.</summary>
        /// <param name="action">The delegate representing the action to perform on the dispatcher thread.</param>
        public void BeginInvoke(Action action)
        {
            this._dispatcher.BeginInvoke(action);
        }

        /// <summary>This method is necessary to close the background thread of the UI.</summary>
        public static void ForceShutdownAll()
        {
            // The handler is copied to a local so a concurrent change cannot null it between the
            // check and the call.
            EventHandler fsEvent = ForcedShutdown;
            if (fsEvent != null)
            {
                fsEvent(null, EventArgs.Empty);
            }
        }
    }
}
