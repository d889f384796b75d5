/*
 * Static logger that timestamps messages and passes each finished line to a replaceable Output
 * delegate. The static constructor sets Output to a default that creates one FileLog on first use
 * and appends to it. It then logs an initialization line naming the entry assembly, or the process
 * name if there is no entry assembly. Exceptions are flattened into lines, one header and one
 * stack trace per exception, following inner exceptions.
 */
namespace Valvobex.Atlas.DocXEngine.Maintenance
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Reflection;

    public static class Log
    {

        private static FileLog fileLog;

        /// <summary>
        /// Output must be assigned before Message is called, because the initialization message
        /// goes through PrivLog, which invokes Output directly.
        /// </summary>
        static Log()
        {
            Output = DefaultOutput;

            var executableName = Process.GetCurrentProcess().ProcessName;

            var entryAssembly = Assembly.GetEntryAssembly();
            // GetEntryAssembly can return null, in which case the process name is kept as the
            // fallback.
            if (entryAssembly != null && entryAssembly.GetName() != null && entryAssembly.GetName().Name != null)
            {
                executableName = entryAssembly.GetName().Name;
            }

            Message(DateTime.Now.ToShortDateString() + ": Log initialized for: " + executableName);
        }

        private static void DefaultOutput(string msg)
        {
            if (fileLog == null)
            {
                fileLog = new FileLog();
            }

            fileLog.Append(msg);
        }

        public static void Init(Action<string> output = null)
        {
            // Passing null restores the file-backed default rather than leaving Output null.
            Output = output ?? DefaultOutput;
        }

        public static Action<string> Output { get; set; }

        private static string GetTime()
        {
            DateTime dt = DateTime.Now;
            // Each field is two digits on the 24-hour clock, so 9:05:03 becomes 09:05:03.
            return string.Format("{0:00}:{1:00}:{2:00}", dt.Hour, dt.Minute, dt.Second);
        }

       
        private static void PrivLog(string message)
        {
            Output(message);
        }

        public static void Debug(string m, string methodName = null)
        {
        }

        public static void Message(string m, string methodName = null)
        {
            PrivLog(methodName != null
                ? String.Format("[{0}] {1} [M:{2}]", GetTime(), m, methodName)
                : String.Format("[{0}] {1}", GetTime(), m));
        }

        public static void MessageFormat(string m, params object[] items)
        {
            // Unlike Message, this adds no timestamp; the format string and items go straight to
            // String.Format.
            PrivLog(String.Format(m, items));
        }

        public static void Exception(Exception x, string methodName = null)
        {
            var log = new List<string>();

            ExceptionPriv(log, x, methodName);

            foreach (var logMessage in log)
            {
                PrivLog(logMessage);
            }
        }

        public static IEnumerable<string> ParseException(Exception x, string methodName = null)
        {
            var log = new List<string>();

            ExceptionPriv(log, x, methodName);

            return log;
        }

        /// <summary>
        /// Recurses through InnerException, and inner entries never carry the method name, so an
        /// exception with one inner exception yields four lines.
        /// </summary>
        private static void ExceptionPriv(ICollection<string> list, Exception x, string methodName = null)
        {
            list.Add(methodName == null
                ? String.Format("[{0}] !{1}: {2}", GetTime(), x.GetType().Name, x.Message)
                : String.Format("[{0}] !{1}: {2} [M:{3}]", GetTime(), x.GetType().Name, x.Message, methodName));

            list.Add(String.Format("StackTrace: {0}", x.StackTrace));

            if (x.InnerException != null)
            {
                ExceptionPriv(list, x.InnerException, null);
            }
        }
    }
}
