// Stand-in for MahApps.Metro MahAppsLibraryThemeProvider: the provider object handed to ControlzEx library themes.
using ControlzEx.Theming;

namespace MahApps.Metro.Theming;

public class MahAppsLibraryThemeProvider : LibraryThemeProvider
{
    public static MahAppsLibraryThemeProvider DefaultInstance { get; } = new();
}
