/*
 * Wraps user32 calls that list top-level windows, filter them by caption and an optional class
 * name, and then activate or post messages to a window found. The three public Find methods differ
 * only in the caption test they hand to FindWindows. FindWindows collects the matches into a list
 * in one synchronous EnumWindows pass. The returned handles are what BringToFront and PostMessage
 * expect.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace FSRadio
{
    /// <summary>
    /// Finds and closes the windows of other programs (Windows only). The Find methods match the
    /// caption of every top-level window, and its class name when one is given; off Windows they
    /// find nothing.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// One matching window: its caption, its handle and the id of the process that owns it.
        /// </summary>
        public class WindowTitle
        {
            public string Caption { get; set; }
            public IntPtr MainWindowHandle { get; set; }
            public int ProcessId { get; set; }
        }

        public static IEnumerable<WindowTitle> FindWindowsEqualsText(string text, string className = null) => FindWindows(caption => caption == text, className);

        public static IEnumerable<WindowTitle> FindWindowsStartsWithText(string text, string className = null) => FindWindows(caption => caption.StartsWith(text), className);

        public static IEnumerable<WindowTitle> FindWindowsWithText(string text, string className = null) => FindWindows(caption => caption.Contains(text), className);

        private static List<WindowTitle> FindWindows(Func<string, bool> matches, string className)
        {
            var windows = new List<WindowTitle>();
            // Off Windows an empty list comes back, and user32 is never called.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return windows;

            EnumWindows((hWnd, lParam) =>
            {
                // Captions and class names longer than a 256-character buffer holds come back
                // truncated, so matching sees only their start.
                var caption = new StringBuilder(256);
                var windowClass = new StringBuilder(256);
                GetWindowText(hWnd, caption, caption.Capacity);
                GetClassName(hWnd, windowClass, windowClass.Capacity);
                // A null className skips the class test, so windows of any class match.
                if (matches(caption.ToString()) && (className == null || windowClass.ToString() == className))
                {
                    GetWindowThreadProcessId(hWnd, out uint processId);
                    // The API returns the process id as an unsigned value, which is cast to int to
                    // fit WindowTitle.ProcessId.
                    windows.Add(new WindowTitle { Caption = caption.ToString(), MainWindowHandle = hWnd, ProcessId = (int)processId });
                }
                // Returning true keeps EnumWindows going through every window; returning false
                // would stop it early.
                return true;
            }, IntPtr.Zero);
            return windows;
        }

        /// <summary>
        /// Restores the window if minimised and activates it.
        /// </summary>
        public static bool BringToFront(IntPtr hWnd)
        {
            const int SW_RESTORE = 9;
            ShowWindow(hWnd, SW_RESTORE);
            // Only SetForegroundWindow's result is returned; Windows can refuse a foreground
            // change, in which case the result is false.
            return SetForegroundWindow(hWnd);
        }

        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);

        /// <summary>
        /// CharSet.Unicode selects the wide-character entry point, so captions are not narrowed to
        /// the ANSI code page.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder className, int maxCount);

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int command);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// PostMessage queues the message and returns without waiting for the window to handle it.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);
    }
}
