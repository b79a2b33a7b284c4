// Stand-in for ControlzEx.Theming: a theme is a resource dictionary that ThemeManager puts in place of the previous
// one among the application's merged dictionaries. A library theme is read from its XAML address (name from its
// "Theme.Name" string, else the file name); a theme built in code gets the MahApps.Brushes.* keys the program reads.
using System.Windows;
using System.Windows.Media;

namespace ControlzEx.Theming;

public class Theme
{
    public Theme(string name, string displayName, string baseColorScheme, string colorScheme, Color primaryAccentColor,
        Brush showcaseBrush, bool isRuntimeGenerated, bool isHighContrast)
    {
        Name = name;
        var dark = baseColorScheme == "Dark";
        Resources = new ResourceDictionary();
        Add("ThemeBackground", dark ? Colors.Black : Colors.White);
        Add("ThemeForeground", dark ? Colors.White : Colors.Black);
        Add("WindowTitle", primaryAccentColor);
        Add("WindowTitleHighlight", primaryAccentColor);
        foreach (var n in new[] { 4, 5, 6, 8 }) Add($"Gray{n}", Gray(dark ? 11 - n : n));
        Add("Gray.MouseOver", Gray(dark ? 3 : 8));
    }

    internal Theme(string name, ResourceDictionary resources)
    {
        Name = name;
        Resources = resources;
    }

    public string Name { get; }

    internal ResourceDictionary Resources { get; }

    private static Color Gray(int n)
    {
        var v = (byte)(0x33 + 22 * (n - 1));
        return Color.FromRgb(v, v, v);
    }

    private void Add(string key, Color color)
    {
        var brush = new SolidColorBrush(color);
        brush.Freeze();
        Resources["MahApps.Brushes." + key] = brush;
    }
}

public abstract class LibraryThemeProvider
{
}

public class LibraryTheme
{
    public LibraryTheme(Uri resourceAddress, LibraryThemeProvider libraryThemeProvider)
    {
        Resources = new ResourceDictionary { Source = resourceAddress };
        Name = Resources["Theme.Name"] as string ?? System.IO.Path.GetFileNameWithoutExtension(resourceAddress.AbsolutePath);
    }

    internal string Name { get; }

    internal ResourceDictionary Resources { get; }
}

public class ThemeManager
{
    private ResourceDictionary _applied;

    public static ThemeManager Current { get; } = new();

    public Theme AddTheme(Theme theme) => theme;

    public Theme AddLibraryTheme(LibraryTheme libraryTheme) => new(libraryTheme.Name, libraryTheme.Resources);

    public Theme ChangeTheme(Application app, Theme newTheme)
    {
        var merged = app.Resources.MergedDictionaries;
        if (_applied != null) merged.Remove(_applied);
        merged.Add(_applied = newTheme.Resources);
        return newTheme;
    }
}
