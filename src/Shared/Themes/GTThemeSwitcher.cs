/*
 * Registers three themes with the ControlzEx theme manager: a fixed dark-violet one and light and
 * dark themes loaded from XAML URIs given to the constructor. It switches the application between
 * them on the UI dispatcher and persists the chosen theme name in the starter config under
 * "theme". SetDefaultTheme reads that value back, and in hotline mode the violet theme is shown
 * although the requested name is still stored.
 */
using MahApps.Metro.Theming;
using NLog;
using System;
using System.Windows;
using System.Windows.Media;
using ControlzEx.Theming;
using GARDENOR.Context;
using Shared.Extensions;
using Shared.Threading;

namespace Shared.Themes
{
    public class GTThemeSwitcher
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly Theme _darkTheme;
        private readonly Theme _hotlineTheme;
        private readonly Theme _lightTheme;

        /// <summary>
        /// An empty XAML path leaves that theme null. Switching to it then throws at theme.Name,
        /// and LightTheme or DarkTheme catch the error, log it and return false.
        /// </summary>
        public GTThemeSwitcher(string lightThemeXml, string darkThemeXml)
        {
            _hotlineTheme = ThemeManager.Current.AddTheme(
                new Theme(
                    "CustomDarkViolet",
                    "CustomDarkViolet",
                    "Light",
                    "DarkViolet",
                    Colors.DarkViolet,
                    Brushes.DarkViolet,
                    true,
                    false));

            if (!darkThemeXml.IsEmpty())
                _darkTheme = ThemeManager.Current.AddLibraryTheme(
                    new LibraryTheme(new Uri(darkThemeXml), MahAppsLibraryThemeProvider.DefaultInstance));

            if (!lightThemeXml.IsEmpty())
                _lightTheme = ThemeManager.Current.AddLibraryTheme(
                    new LibraryTheme(new Uri(lightThemeXml), MahAppsLibraryThemeProvider.DefaultInstance));
        }

        public bool DarkTheme()
        {
            try
            {
                SwitchTheme(_darkTheme);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The light theme is chosen only if the stored value is exactly "LightTheme"; any other
        /// value selects dark. The light XAML theme must therefore carry that name for the choice
        /// to persist.
        /// </summary>
        public string GetCurrentTheme() => GTContextProvider.LazyLoadContext.StarterContext.Value.Config.Get("theme", "LightTheme");

        public bool LightTheme()
        {
            try
            {
                SwitchTheme(_lightTheme);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return false;
            }

            return true;
        }

        internal void SetDefaultTheme()
        {
            if (GetCurrentTheme() == "LightTheme")
                LightTheme();
            else
                DarkTheme();
        }

        private void SwitchTheme(Theme theme)
        {
            var themeName = theme.Name;
            // BeginInvoke is asynchronous, so the name is saved to config before the UI change has
            // run. GTDispatcherHelper must already be initialized, or this call throws.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                ThemeManager.Current.ChangeTheme(Application.Current,
                    GTAbstractGlobals.IsHotlineMode ? _hotlineTheme : theme);
            });
            GTContextProvider.LazyLoadContext.StarterContext.Value.Config.Set("theme", themeName);
        }
    }
}
