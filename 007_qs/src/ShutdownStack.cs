/*
 * Process-wide registry of shutdown callbacks. The static constructor creates the single Instance,
 * and the private constructor attaches Execute to both DomainUnload and ProcessExit. Register
 * pushes a handler under the shared mutex. Execute takes the same mutex before walking the stack,
 * so registration and execution do not interleave across threads.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Threading;

/// <summary>
/// Handlers run when the application domain unloads or the process exits.
/// </summary>
internal class ShutdownStack : System.Collections.Stack
{
    private static readonly object mutex = new object();

    /// <summary>
    /// Shared instance.
    /// </summary>
    internal static ShutdownStack Instance;

    [System.Security.SecurityCritical]
    static ShutdownStack()
    {
        ShutdownStack.Instance = new ShutdownStack();
    }

    [System.Security.SecuritySafeCritical]
    private ShutdownStack()
    {
        // One delegate handles both events. If both are raised, Execute runs once for each, and
        // every handler is called each time.
        EventHandler method = new EventHandler(this.Execute);
        AppDomain.CurrentDomain.DomainUnload += method;
        AppDomain.CurrentDomain.ProcessExit += method;
    }

    /// <summary>
    /// The handlers are executed in reverse order of registration.
    /// </summary>
    [System.Security.SecurityCritical]
    [PrePrepareMethod]
    void Execute(object sender, EventArgs e)
    {
        bool taken = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            // Monitor.Enter sets taken only once the lock is held, so the finally block exits the
            // monitor only when it was entered.
            Monitor.Enter(mutex, ref taken);
            // Enumeration does not pop, so handlers stay on the stack after they run.
            foreach (EventHandler action in this)
            {
                action(sender, e);
            }
        }
        finally
        {
            if (taken)
            {
                Monitor.Exit(mutex);
            }
        }
    }

    [System.Security.SecuritySafeCritical]
    internal void Register(EventHandler action)
    {
        bool taken = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter(mutex, ref taken);
            // The handler is prepared when it is registered rather than during shutdown, when
            // Execute calls it.
            RuntimeHelpers.PrepareDelegate(action);
            this.Push(action);
        }
        finally
        {
            if (taken)
            {
                Monitor.Exit(mutex);
            }
        }
    }
}
