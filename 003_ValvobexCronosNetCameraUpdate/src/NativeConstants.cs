/*
 * Constants mirrored from the native engine interface: a window message id and numbered event
 * codes, kept as compile-time values.
 */
namespace Valvobex.Cronos.Net.CameraUpdate
{
    /// <summary>
    /// Collection of constants found in FIF interface
    /// </summary>
    public class NativeConstants
    {
        /// <summary>
        /// Evaluates to 0x0400 + 2000 = 3024; referring to WM_USER before its declaration is legal
        /// for const fields.
        /// </summary>
        public const int WM_CMD_EVENT = WM_USER + 2000;

        public const int EV_TELNET_CONNECT = 0;
        public const int EV_DISCONNECT     = 1;
        public const int EV_PPP_CONNECT    = 2;
        public const int EV_PPP_DISCONNECT = 3;
        public const int EV_GOTO_NEXT      = 4;
        public const int EV_EXIT           = 5;

        public const string DLL_EXP = "__declspec(dllimport)";
        public const int WM_USER = 0x0400;
    }
}
