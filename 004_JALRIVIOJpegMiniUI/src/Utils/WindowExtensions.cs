/*
 * Removes a window's maximize button by editing its Win32 frame style through GetWindowLong and
 * SetWindowLong.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace JALRIVIO.JpegMini.UI.Utils
{
    public static class WindowExtensions
    {
        private const int GWL_STYLE = -16;
        private const int WS_MAXIMIZEBOX = 0x10000;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Clears the maximize box of the window's frame; the window handle must already exist.
        /// </summary>
        public static void HideMaximizeButtons(this Window window)
        {
            var hwnd = new WindowInteropHelper(window).Handle;
            // Reads the current style and clears only the maximize bit, leaving every other bit as
            // it was: 0x16CF0000 & ~0x10000 gives 0x16CE0000.
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_MAXIMIZEBOX);
        }
    }
}
