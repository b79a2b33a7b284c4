using Shared.i18n;

namespace GARDENOR;

public static class GTLangExtensions
{
    /// <summary>
    /// The text of the language key in the current language, with the values filled in.
    /// </summary>
    public static string Translate(this string key, params object[] values) => GTLangUtil.GetTranslation(key, values);

    public static string GetTranslation(this string key, params object[] values) => GTLangUtil.GetTranslation(key, values);
}
