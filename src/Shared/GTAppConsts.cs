/*
 * Shared constant strings: the application name, authentication labels, configuration keys, theme
 * names and the relative database directory. It also holds the fixed list of known top-level
 * folder names.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Shared;

public static class GTAppConsts
{
    public const string AlwaysLastUnit = "Last";
    public const string AppName = "GENIUS TOOLS Starter";
    public const string DefaultWindowsAuth = "Windows User";
    public const string SsoAuth = "SSO";
    public const string Deprecated = "DEPRECATED";
    public const string GardenorDbDir = "configuration\\database";
    public const string LangConfigKey = "lang";
    public const string LightTheme = "LightTheme";
    public const string DarkTheme = "DarkTheme";
    public const string ThemeConfigKey = "theme";
    /// <summary>
    /// The list is wrapped in a ReadOnlyCollection, so callers cannot add or remove folder names
    /// even by casting it to a list type.
    /// </summary>
    public static readonly IReadOnlyList<string> KnownFolder =
        new ReadOnlyCollection<string>(
            [
                "_Images",
                "_Information",
                "configuration",
                "i18N",
                "software",
                "userdata"
            ]);

    public const string Pwd = "<PASSWORD>";
    public const string Pwd2 = "<PASSWORD_2>";
}
