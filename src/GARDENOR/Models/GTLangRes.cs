namespace GARDENOR.Models;

/// <summary>
/// Resource type for validation attributes (ErrorMessageResourceType): each property is the text
/// of the language key of its name in the current language, or the key when it has none.
/// </summary>
public static class GTLangRes
{
    public static string Validation_Required => Translate(nameof(Validation_Required));

    private static string Translate(string key) => System.Windows.Application.Current?.TryFindResource(key) as string ?? key;
}
