using System;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace Valvobex.Atlas.Wpf.Common.Threading
{
  /// <summary>
  /// Utility class to simplify multi-threading from the various controls.
  /// </summary>
  public class Run
  {
    private static readonly StaDispatcher staDispatcher;
    private static Dispatcher dispatcher;
    private static Dispatcher _altDispatcher;

    /// <summary>
    /// Runs once, on first use of Run. If no Application exists yet, UIDispatcher stays null and a
    /// private STA dispatcher is created instead.
    /// </summary>
    static Run()
    {
      if (Application.Current != null)
      {
        UIDispatcher = Application.Current.Dispatcher;
      }
      if (UIDispatcher == null)
      {
        //If there isn't a UI application current, just create a dispatcher for later
        staDispatcher = new StaDispatcher("AtlasWpf");
      }
    }

    /// <summary>
    /// Retrieve or set the UI thread dispatcher.
    /// </summary>
    public static Dispatcher UIDispatcher
    {
      get
      {
        return dispatcher;
      }
      set
      {
        dispatcher = value;
      }
    }

    /// <summary>
    /// Write something to the UI dispatcher at normal priority.
    /// </summary>
    public static void Dispatched(Action a)
    {
      Dispatched(DispatcherPriority.Normal, a);
    }

    /// <summary>
    /// Write something to the UI dispatcher.
    /// </summary>
    public static void Dispatched(DispatcherPriority priority, Action a)
    {
      if (UIDispatcher != null)
      {
        // On the UI thread the action runs inline and synchronously; elsewhere it is queued.
        if (UIDispatcher.CheckAccess())
        {
          a();
          return;
        }
        UIDispatcher.BeginInvoke(priority, a);
        return;
      }
      else
      {
        if (staDispatcher != null)
        {
          staDispatcher.BeginInvoke(a);
          return;
        }
        else if (Dispatcher.CurrentDispatcher != null)
        {
          // Queues on the calling thread's dispatcher, so the action runs only if that thread
          // pumps messages.
          Dispatcher.CurrentDispatcher.BeginInvoke(a, priority);
          return;
        }
        else
        {
          a();
        }
      }
    }

    /// <summary>
    /// Blocks until the action has run and swallows its exceptions. On the UI thread it runs
    /// inline, so waiting there does not hang.
    /// </summary>
    public static void BlockingDispatched(Action a)
    {
      AutoResetEvent done = new AutoResetEvent(false);
      Dispatched(delegate()
      {
        try
        {
          a();
        }
        catch (Exception) { }
        finally
        {
          done.Set();
        }
      });

      done.WaitOne();
    }

    /// <summary>
    /// Write something to the UI thread pool.
    /// </summary>
    public static void Background(Action a)
    {
      ThreadPool.QueueUserWorkItem(delegate(object x) { a(); });
    }

    /// <summary>
    /// Perform a background function after a delay
    /// </summary>
    public static void BackgroundDelayed(Action a, int delayMs)
    {
      Background(delegate
      {
        // The pool thread is held for the whole delay.
        Thread.Sleep(delayMs);
        a();
      });
    }

    /// <summary>
    /// Create a whole new worker thread that's explicitly STA.
    /// </summary>
    public static void BackgroundSTA(Action a)
    {
      // A new foreground thread per call, so it keeps the process alive until the action returns.
      Thread thread = new Thread(new ThreadStart(a));
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start();
    }

    /// <summary>
    /// A non-DispatcherObject dispatcher if you don't really care what happens, so
    /// that you don't have to worry about move or resize restrictions.
    /// </summary>
    public static void AltDispatched(Action a)
    {
      // Lazily starts one background STA thread with its own dispatcher, shared by all later
      // calls.
      if (_altDispatcher == null)
      {
        var setupEvent = new AutoResetEvent(false);
        var thread = new Thread(() =>
          {
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));
            var window = new Window { Visibility = Visibility.Hidden };
            new WindowInteropHelper(window).EnsureHandle();
            _altDispatcher = Dispatcher.CurrentDispatcher;
            setupEvent.Set();
            // Pumps until the dispatcher shuts down; as a background thread it does not keep the
            // process alive.
            Dispatcher.Run();
          });
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Start();
        // Waits until _altDispatcher is assigned, or the check below would see null.
        setupEvent.WaitOne();
      }

      if (_altDispatcher.CheckAccess())
      {
        a();
        return;
      }
      _altDispatcher.BeginInvoke(DispatcherPriority.Normal, a);
    }

    /// <summary>
    /// Same as BlockingDispatched, but on the alternate dispatcher thread.
    /// </summary>
    public static void BlockingAltDispatched(Action a)
    {
      AutoResetEvent done = new AutoResetEvent(false);
      AltDispatched(delegate()
      {
        try
        {
          a();
        }
        catch (Exception) { }
        finally
        {
          done.Set();
        }
      });

      done.WaitOne();
    }
  } //Run
}
