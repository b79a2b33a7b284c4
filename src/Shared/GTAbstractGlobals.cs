/*
 * Holds application-wide static state: the base URI for resource files, a hotline-mode flag, the
 * log file name, the selectable UI languages and the theme switcher. InitLangs fills
 * SelectableLangs from lang.xaml in the localization directory. Each key of that
 * ResourceDictionary becomes a language code, and the key's value becomes its display name.
 */
using System.Collections.ObjectModel;
using System.IO;
using NLog;
using Shared.Util;
using Shared.Themes;

namespace Shared;

/// <summary>
/// Global clazz
/// </summary>
public abstract class GTAbstractGlobals
{
    protected static readonly Logger Logger = LogManager.GetLogger(typeof(GTAbstractGlobals).ToString());

    public static Uri? BaseUri { get; set; }

    public static bool IsHotlineMode { get; set; } = false;

    public static string? LogfileName { get; protected set; }

    public static ObservableCollection<GTLangItem>? SelectableLangs { get; set; } = null;

    public static GTThemeSwitcher? ThemeManager { get; set; } = null;

    protected static void InitLangs()
    {
        // init languages
        try
        {
            var path = GTFileUtil.PathCombine(GTAppUtil.GetLocalizationDir(), "lang.xaml");

            // FileShare.ReadWrite lets the file be opened even while another process holds it open
            // for writing.
            using var stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            if (System.Windows.Markup.XamlReader.Load(stream) is not System.Windows.ResourceDictionary document)
            {
                // A file that parses to something other than a ResourceDictionary leaves
                // SelectableLangs unchanged, possibly null.
                return;
            }

            SelectableLangs = [];
            foreach (var lang in document.Keys)
            {
                SelectableLangs.Add(new GTLangItem(document[lang]?.ToString(), lang.ToString()));
            }
        }
        catch (Exception e)
        {
            // Any failure to open or parse the file falls back to a fixed German/English list, so
            // the language list is not left null in that case.
            Logger.Error(e);
            SelectableLangs = new()
            {
                new("Deutsch", "de"),
                new("English", "en")
            };
        }
    }
}
