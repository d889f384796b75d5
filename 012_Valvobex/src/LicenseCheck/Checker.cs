namespace Valvobex.LicenseCheck
{
    using System;
    using System.Collections.Concurrent;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows;

    /// <summary>
    /// The Checker (for the Licence).
    /// </summary>
    internal static class Checker
    {
        /// <summary>
        /// The License check process name.
        /// </summary>
        private static string LicenseCheckProcessName = "Valvobex.LicenseCheck";

        /// <summary>
        /// The license result.
        /// </summary>
        public enum LicenseResult
        {
            /// <summary>
            /// License is invalid.
            /// </summary>
            Invalid = 0,

            /// <summary>
            /// Demo mode.
            /// </summary>
            Demo,

            /// <summary>
            /// License is valid.
            /// </summary>
            Valid
        }

        #region Win32 API

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        #endregion

        /// <summary>
        /// Check the valid magic number value.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <returns>True if the number matches the Valid Magic number, false otherwise.</returns>
        public static bool IsValidMagicNumber(this int number)
        {
            // The expected value is recomputed on each call, because it depends on the status code
            // and on this machine's identifier.
            return number == Magic.MagicNumber(Magic.Valid);
        }

        /// <summary>
        /// Check the demo magic number value.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <returns>True if the number matches the Demo Magic number, false otherwise.</returns>
        public static bool IsDemoMagicNumber(this int number)
        {
            return number == Magic.MagicNumber(Magic.Demo);
        }

        /// <summary>
        /// Check the invalid magic number value.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <returns>True if the number matches the Invalid Magic number, false otherwise.</returns>
        public static bool IsNotValidMagicNumber(this int number)
        {
            // Matches only the NotValid code; an exit code that matches none of the three codes
            // makes all three checks false.
            return number == Magic.MagicNumber(Magic.NotValid);
        }

        /// <summary>
        /// Gets the license check path.
        /// </summary>
        /// <returns>The license check path.</returns>
        private static string GetLicenceCheckPath()
        {
            try
            {
                // CodeBase is an escaped URI, so it is unescaped before use; this handles install
                // folders whose names contain spaces or other escaped characters.
                var uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                var path = Uri.UnescapeDataString(uri.Path);
                var folderPath = Path.GetDirectoryName(path);
                // The checker executable is expected to sit in the same folder as this assembly.
                var processPath = Path.Combine(folderPath, LicenseCheckProcessName + ".exe");

                return processPath;
            }
            catch
            {
            }

            // Any failure while building the path gives null, and every caller treats null as
            // "checker not available".
            return null;
        }

        /// <summary>
        /// Shows the license viewer.
        /// </summary>
        public static void ShowLicenseViewer()
        {
            var sourcePath = GetLicenceCheckPath();
            if (string.IsNullOrWhiteSpace(sourcePath) || !File.Exists(sourcePath))
            {
                MessageBox.Show("Unable to start license viewer");
                return;
            }

            // The process is not awaited, so the viewer runs on its own and its exit code is
            // ignored.
            Process.Start(sourcePath, "ShowLicenseViewer");
        }

        /// <summary>
        /// Determines whether license check is running in another process.
        /// </summary>
        /// <returns>True if the license check is running in another process false otherwise.</returns>
        public static bool IsLicenseCheckInProgress()
        {
            // Matches by process name only, so any running process with that name counts,
            // including one started by another instance.
            Process[] myProcesses = Process.GetProcessesByName(LicenseCheckProcessName);
            if (myProcesses.Length > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the license.
        /// </summary>
        /// <param name="timeout">The timeout (only when application is closing). Default: 10000.</param>
        /// <param name="onLicenseWindow">The delegate to be executed when the license window is shown.</param>
        /// <returns>The license result.</returns>
        public static LicenseResult GetLicense(int timeout = 10000, Action onLicenseWindow = null)
        {
            try
            {
                var sourcePath = GetLicenceCheckPath();
                if (string.IsNullOrWhiteSpace(sourcePath) || !File.Exists(sourcePath))
                {
                    ShowMessage("Failed to check the license.");
                    return LicenseResult.Invalid;
                }

                // Stays zero until the checker's main window appears; the loop keeps polling until
                // then.
                IntPtr windowHandle = IntPtr.Zero;

                bool shuttingDown = false;
                try
                {
                    OnApplicationExit(() => shuttingDown = true);
                }
                catch (Exception e) when (e is TypeLoadException || e is IOException)
                {
                    // No WPF here (Mono): there is no application whose exit could end the check.
                }

                Process myself = Process.GetCurrentProcess();
                // The checker reports its result only through its exit code.
                Process proc = Process.Start(sourcePath);
                int time = 0;
                do
                {
                    // get main window handle
                    if (windowHandle == IntPtr.Zero)
                    {
                        // The onLicenseWindow callback runs once, on the first poll that finds the
                        // window, because the handle is not searched for again after that.
                        windowHandle = FindMainWindow(proc.Id);
                        if (windowHandle != IntPtr.Zero && onLicenseWindow != null)
                        {
                            onLicenseWindow();
                        }
                    }

                    // set target process as focused when parent process is focused
                    if (windowHandle != IntPtr.Zero)
                    {
                        IntPtr foreground = GetForegroundWindow();
                        // Focus moves to the checker only while this process's main window is in
                        // the foreground, so focus is not taken from unrelated applications.
                        if (foreground != IntPtr.Zero && myself.MainWindowHandle != IntPtr.Zero && myself.MainWindowHandle == foreground)
                        {
                            SetForegroundWindow(windowHandle);
                        }
                    }

                    // Polls every 100 ms. With the default timeout of 10000, the checker is killed
                    // after about 100 polls, and the result is Invalid.
                    Thread.Sleep(100);
                    time += 100;
                    if (time > timeout || shuttingDown)
                    {
                        // Any path that kills the checker gives Invalid, whatever the checker
                        // would have reported.
                        proc.Kill();
                        return LicenseResult.Invalid;
                    }
                }
                while (!proc.HasExited);

                // The raw exit code is matched against values derived from this machine, so a
                // fixed code such as 0 or 1 does not count as Valid.
                int result = proc.ExitCode;

                int valid = Magic.MagicNumber(Magic.Valid);
                if (result == valid)
                {
                    return LicenseResult.Valid;
                }

                int demo = Magic.MagicNumber(Magic.Demo);
                if (result == demo)
                {
                    return LicenseResult.Demo;
                }
            }
            catch
            {
            }

            // Reached when the exit code matches neither Valid nor Demo, and after any exception;
            // Invalid is the default outcome.
            return LicenseResult.Invalid;
        }

        /// <summary>
        /// Runs onExit when the WPF application exits. The WPF types are only touched here and in
        /// ShowMessage, so GetLicense itself also runs where WPF is missing.
        /// </summary>
        private static void OnApplicationExit(Action onExit)
        {
            if (Application.Current != null && Application.Current.Dispatcher != null)
            {
                // The Exit handler is added through the dispatcher, so it is registered only
                // when the UI thread runs this work item. If GetLicense blocks that thread,
                // the handler may not be registered before the loop ends.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Application.Current.Exit += (a, b) => onExit();
                }));
            }
        }

        private static void ShowMessage(string text)
        {
            MessageBox.Show(text);
        }

        /// <summary>
        /// Finds the main window.
        /// </summary>
        /// <param name="processId">The process identifier.</param>
        /// <returns>The main window pointer.</returns>
        private static IntPtr FindMainWindow(int processId = 0)
        {
            try
            {
                var processes = Process.GetProcessesByName(LicenseCheckProcessName);
                if (processId != 0)
                {
                    // A nonzero id narrows the search to the process just started; zero accepts
                    // the first window of any process with that name.
                    processes = processes.Where(x => x.Id == processId).ToArray();
                }

                foreach (var process in processes)
                {
                    var hWnd = process.MainWindowHandle;
                    if (hWnd != IntPtr.Zero)
                    {
                        return hWnd;
                    }
                }
            }
            catch
            {
            }

            return IntPtr.Zero;
        }
    }
}
