/*
 * Handles the UI language: reads and stores the "lang" setting in the starter config, loads
 * lang.<two-letter>.xaml from the localization directory into the application's merged resource
 * dictionaries, and looks up translated strings in application resources. SetDefaultLanguage
 * resolves the culture name, which also writes it back and updates CurrentLang, then loads the
 * file. A missing file makes SetLanguageResourceDictionary fall back to SwitchLanguage("en").
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using GARDENOR.Context;
using Shared.Util;

namespace Shared.i18n
{
    public static class GTLangUtil
    {
        public const string EmptyFormat = "Global_Empty";

        public static string CurrentLang { get; private set; }

        public static string GetCurrentCultureName()
        {
            // On first use the current UI culture, for example "de-DE", becomes the stored value,
            // and CurrentLang keeps only its first two letters, "de".
            var resultLang = GTContextProvider.LazyLoadContext.StarterContext.Value.Config.Get("lang", CultureInfo.CurrentUICulture.Name);
            GTContextProvider.LazyLoadContext.StarterContext.Value.Config.Set("lang", resultLang);
            CurrentLang = resultLang.Length > 2 ? resultLang[..2] : resultLang;
            return resultLang;
        }

        public static void SetDefaultLanguage()
        {
            SetLanguageResourceDictionary(GetLocXamlFilePath("lang", GetCurrentCultureName()));
        }

        public static void SwitchLanguage(string lang)
        {
            // An unknown culture name throws here, before any dictionary or setting changes.
            // Unlike GetCurrentCultureName, CurrentLang receives the full string passed in.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
            SetLanguageResourceDictionary(GetLocXamlFilePath("lang", lang));
            CurrentLang = lang;
            GTContextProvider.LazyLoadContext.StarterContext.Value.Config.Set("lang", lang);
        }

        internal static string GetTranslation(string key, params object[] values)
        {
            try
            {
                string? result = Application.Current.TryFindResource(key)?.ToString();
                if (result == null)
                    return "No translation found for " + key;

                // With arguments, the result is formatted and literal "\n" sequences become real
                // newlines; without arguments the raw resource text is returned unchanged.
                if (values != null && values.Length > 0)
                    return string.Format(result, values).Replace("\\n", "\n");

                return result;
            }
            catch
            {
                try
                {
                    // The retry treats values[0] as the real argument array, for calls that passed
                    // an array boxed as one object. Example: a template with {0} and {1} called
                    // with (object)new object[]{1, 2} first fails formatting, then succeeds here.
                    // If this fails too, the result is an empty string.
                    string? result1 = Application.Current.TryFindResource(key)?.ToString();
                    return string.Format(result1!, (values != null ? (object[]) values[0] : null) ?? Array.Empty<object>()).Replace("\\n", "\n");
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        private static string GetLocXamlFilePath(string element, string inFiveCharLang)
        {
            // Example: "de-DE" becomes "lang.de.xaml", and "en" stays "lang.en.xaml"; everything
            // after the first '-' is dropped.
            var result = element + "." + inFiveCharLang + ".xaml";

            if (inFiveCharLang.IndexOf("-", StringComparison.Ordinal) >= 0)
            {
                result = element + "." +
                         inFiveCharLang.Substring(0, inFiveCharLang.IndexOf("-", StringComparison.Ordinal)) + ".xaml";
            }

            return GTFileUtil.PathCombine(GTAppUtil.GetLocalizationDir(), result);
        }

        private static void SetLanguageResourceDictionary(string inFile)
        {
            if (File.Exists(inFile))
            {
                var languageDictionary = new ResourceDictionary {Source = new Uri(inFile)};
                // Finds the first merged dictionary whose ResourceDictionaryName starts with
                // "Loc-" and does not end with "default", and replaces it in place. That keeps its
                // lookup precedence and leaves default dictionaries untouched. The loaded file
                // must define such a name itself; otherwise the next switch cannot find it and
                // appends another dictionary.
                var langPoz = -1;
                for (var i = 0; i < Application.Current.Resources.MergedDictionaries.Count; i++)
                {
                    var res = Application.Current.Resources.MergedDictionaries[i];
                    if (res.Contains("ResourceDictionaryName") &&
                        res["ResourceDictionaryName"].ToString()
                            .StartsWith("Loc-") &&
                        !res["ResourceDictionaryName"].ToString()
                            .EndsWith("default"))
                    {
                        langPoz = i;
                        break;
                    }
                }

                if (langPoz == -1)
                    Application.Current.Resources.MergedDictionaries.Add(languageDictionary);
                else
                    Application.Current.Resources.MergedDictionaries[langPoz] = languageDictionary;
            }
            else
            {
                SwitchLanguage("en");
            }
        }
        
    }
}
