/*
 * Collects the top-level windows of one process through user32 EnumWindows and maps each window
 * handle to its title. Only visible windows with a non-empty title are kept, and the shell window
 * is skipped.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Shared.Util;

public static class GTWindowHandleInfoUtil
{
    public static IDictionary<IntPtr, string> GetOpenWindowsFromPid(int processId)
    {
        var shellWindow = GTSafeNativeMethods.GetShellWindow();
        var dictWindows = new Dictionary<IntPtr, string>();

        // The callback always returns true, so enumeration continues over every window. The
        // anonymous delegate only has to live for this synchronous call.
        GTSafeNativeMethods.EnumWindows(delegate(IntPtr hWnd, int _)
        {
            if (hWnd == shellWindow) return true;
            if (!GTSafeNativeMethods.IsWindowVisible(hWnd)) return true;

            var length = GTSafeNativeMethods.GetWindowTextLength(hWnd);
            if (length == 0) return true;

            GTSafeNativeMethods.GetWindowThreadProcessId(hWnd, out var windowPid);

            if (windowPid != processId) return true;

            // GetWindowTextLength excludes the terminating null, so passing length + 1 lets
            // GetWindowText copy the whole title. Zero-length titles were filtered out above, so
            // windows without a title are never added.
            var stringBuilder = new StringBuilder(length);
            GTSafeNativeMethods.GetWindowText(hWnd, stringBuilder, length + 1);
            dictWindows.Add(hWnd, stringBuilder.ToString());

            return true;
        }, 0);

        return dictWindows;
    }

    delegate bool GTEnumWindowsProcess(IntPtr hWnd, int lParam);

    static class GTSafeNativeMethods
    {
        [DllImport("user32.dll")]
        internal static extern bool EnumWindows(GTEnumWindowsProcess enumFunc, int lParam);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetShellWindow();

        [DllImport("user32.dll")]
        internal static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll")]
        internal static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll")]
        internal static extern bool IsWindowVisible(IntPtr hWnd);
    }
}
