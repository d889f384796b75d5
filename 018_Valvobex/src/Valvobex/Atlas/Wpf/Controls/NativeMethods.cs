/*
 * Declares user32 calls to fetch a window's system menu, show it as a popup, enable or disable its
 * items and post messages to the window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Valvobex.Atlas.Wpf.Controls
{
    internal static class NativeMethods
    {
        internal const uint TPM_LEFTALIGN = 0x0000;
        /// <summary>
        /// Makes TrackPopupMenuEx return the chosen item's command identifier, or zero, instead of
        /// sending it.
        /// </summary>
        internal const uint TPM_RETURNCMD = 0x0100;
        internal const uint WM_SYSCOMMAND = 0x0112;

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        internal static extern int TrackPopupMenuEx(IntPtr hmenu, uint fuFlags, int x, int y, IntPtr hwnd, IntPtr lptpm);

        [DllImport("user32.dll")]
        internal static extern IntPtr PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);
    }
}
