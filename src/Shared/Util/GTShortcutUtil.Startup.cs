using Microsoft.Win32;
using Shared.Enums.SUT;

namespace Shared.Util;

public static partial class GTShortcutUtil
{
    private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

    /// <summary>
    /// Registers exe to start at logon for the current user, or removes the entry unless
    /// autostart is Yes.
    /// </summary>
    public static void SetStartup(string appName, string exe, GTYesNo autostart)
    {
        using var key = Registry.CurrentUser.CreateSubKey(RunKey);
        if (autostart == GTYesNo.Yes)
            key.SetValue(appName, $"\"{exe}\"");
        else
            key.DeleteValue(appName, false);
    }
}
