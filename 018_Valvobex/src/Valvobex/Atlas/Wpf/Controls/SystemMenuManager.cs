using System;
using System.Windows;
using System.Windows.Interop;

namespace Valvobex.Atlas.Wpf.Controls
{
    /// <summary>
    /// Provides methods for manipulating the window's system menu.
    /// </summary>
    public static class SystemMenuManager
    {
        /// <summary>
        /// Shows the system menu at a specified location for a specified window.
        /// </summary>
        /// <param name="targetWindow">The <see cref="System.Windows.Window" /> whose system menu is to be shown.</param>
        /// <param name="menuLocation">The <see cref="System.Windows.Point" /> at which to show the system menu.</param>
        public static void ShowMenu(Window targetWindow, Point menuLocation)
        {
            // Only the window is checked; menuLocation is used in screen coordinates as
            // TrackPopupMenuEx expects, not relative to the window.
            if (targetWindow == null)
            {
                throw new ArgumentNullException("Target window is null.");
            }
            
            // Convert.ToInt32 rounds halves to even (10.5 gives 10, 11.5 gives 12). If either
            // coordinate is out of int range, both become 0.
            int locX;
            int locY;
            try
            {
                locX = Convert.ToInt32(menuLocation.X);
                locY = Convert.ToInt32(menuLocation.Y);
            }
            catch (OverflowException)
            {
                locX = 0;
                locY = 0;
            }

            IntPtr hWnd = new WindowInteropHelper(targetWindow).Handle;
            IntPtr hMenu = NativeMethods.GetSystemMenu(hWnd, false);
            // TPM_RETURNCMD makes the call return the chosen command id instead of sending it; 0
            // means the menu was dismissed.
            int cmd = NativeMethods.TrackPopupMenuEx(hMenu,
                NativeMethods.TPM_LEFTALIGN | NativeMethods.TPM_RETURNCMD, locX, locY, hWnd, IntPtr.Zero);
            if (cmd == 0)
            {
                return;
            }
            
            // Posting WM_SYSCOMMAND lets the window act on the choice as if its own system menu
            // had sent it.
            NativeMethods.PostMessage(hWnd, NativeMethods.WM_SYSCOMMAND, new IntPtr(cmd), IntPtr.Zero);
        }
    }
}
