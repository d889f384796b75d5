/*
 * Wraps the Win32 SetThreadExecutionState call, which controls whether the system or display may
 * sleep, so that callers can use it on any platform.
 */
using System;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    public static class ExecutionStateNativeMethods
    {
        [Flags]
        public enum ExecutionState : uint
        {
            SystemRequired = 0x1,
            DisplayRequired = 0x2,
            /// <summary>
            /// Combined with other flags, this keeps them in effect until the next call that passes
            /// Continuous.
            /// </summary>
            Continuous = 0x80000000
        }

        /// <summary>
        /// Windows only: kernel32 does not exist elsewhere (Mono on Linux), where nothing is done.
        /// </summary>
        public static ExecutionState SetThreadExecutionState(ExecutionState esFlags)
        {
            // Off Windows NT this returns 0, which is also the value the API returns on failure.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return 0;
            return NativeSetThreadExecutionState(esFlags);
        }

        [DllImport("kernel32.dll", EntryPoint = "SetThreadExecutionState", SetLastError = true)]
        private static extern ExecutionState NativeSetThreadExecutionState(ExecutionState esFlags);
    }
}
