/*
 * Code-behind for a tabbed WPF information view over a modeling view model. The constructor fills
 * the license, user-UI and save tabs from the model and hides tabs when the user directory is
 * empty or the current user lacks a right. It then restores the tab index stored for the project
 * in a shared selection helper, or falls back to the first visible tab. A double-click handler
 * turns a clicked text block into a folder path, chosen by the block's Tag, and opens it through
 * the shell.
 */
using System;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.DependencyInjection;
using CreoApp.DApp.Creo.UI.Starter.Helper;
using GARDENOR.Context;
using GARDENOR.Core.DApp.CoCreate;
using GARDENOR.Shared.DApp.CoCreate.UI.Starter;
using GARDENOR.Starter.UI;
using NLog;
using Shared.Extensions;
using Shared.Util;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using GARDENOR.ValidationContext;

namespace GARDENOR.Shared.DApp.CoCreate.UI
{
    public partial class GTModelingInformation
    {
        private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

        private readonly GTModelingViewModel _model;
        /// <summary>
        /// The user context is resolved on first access to UserContext, which is during the rights
        /// checks below.
        /// </summary>
        private readonly Lazy<GTUserContext> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;

        private GTUserContext UserContext => _userContextLazy.Value;

        public GTModelingInformation(GTModelingViewModel model)
        {
            InitializeComponent();
            _model = model;
            DataContext = model;
            LicenseContent.Content = new GTCedLicenseContent(model);
            UiContent.Content = new GTSaveRestoreModelingUserUi(new GTModelingUserFolder(model.UserDir));

            // Either an empty user directory or the missing custom-UI right below collapses UiTab.
            if (model.UserDir.IsEmpty())
            {
                UiTab.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (!UserContext.UserRights.CanSeeLicenses)
            {
                LicTab.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (!UserContext.UserRights.CanSeeProjectInformation)
            {
                InfoTab.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (!UserContext.UserRights.CanSeeUserCustomUi)
            {
                UiTab.Visibility = System.Windows.Visibility.Collapsed;
            }

            var selectedGeneric = Ioc.Default.GetService<GTSelectedInfoHelper>();

            // If the project is gone, construction stops here, so the save tab stays empty and no
            // tab index is set.
            if (!model.Prj.TryGetTarget(out var prj))
            {
                return;
            }
            SaveContent.Content = new GTSaveCustomPrjControl(prj);

            // The `is true` test makes a missing helper service count the same as no stored index
            // for this project.
            if (selectedGeneric?.TryGetValue(prj, out var index) is true)
            {
                model.SelectedIndex = index;
                return;
            }

            // For example, with InfoTab hidden and LicTab visible, SelectedIndex becomes 1.
            SelectFirstVisibleTab(model);
        }

        private void OpenFolder(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2)
            {
                return;
            }

            if (sender is not TextBlock textBlock)
            {
                return;
            }

            _model.Prj.TryGetTarget(out var prj);
            if (prj == null)
            {
                return;
            }

            try
            {
                // "project", "data" and "apps" resolve Text against folders for "elements_direct",
                // and any other Tag treats Text as a setting resolved by the project's app.
                string result = textBlock.Tag.ToString() switch
                {
                    "project" => GTAppUtil.GetProjectFolder(textBlock.Text, "elements_direct"),
                    "data"    => GTFileUtil.PathCombine(new[] { GTAppUtil.GetDataFolder("elements_direct"), textBlock.Text }),
                    "apps"    => GTFileUtil.PathCombine(new[] { GTAppUtil.GetAppsFolder("elements_direct"), textBlock.Text }),
                    _         => prj.App.ResolveSetting(textBlock.Text)
                };

                // Paths that are not existing directories, including plain files, are ignored
                // without logging.
                if (!Directory.Exists(result))
                {
                    return;
                }

                // Shell execution opens the directory in the system's default file browser.
                Process.Start(new ProcessStartInfo
                {
                    FileName        = result,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                Logger.Error("Could not open folder. Error: {0}", ex);
            }
        }

        private void SelectFirstVisibleTab(GTModelingViewModel model)
        {
            // The indexes 0 to 3 follow the tab order Info, License, UI, Save, and if no tab is
            // visible SelectedIndex keeps its value.
            if (InfoTab.Visibility == System.Windows.Visibility.Visible)
            {
                model.SelectedIndex = 0;
            }
            else if (LicTab.Visibility == System.Windows.Visibility.Visible)
            {
                model.SelectedIndex = 1;
            }
            else if (UiTab.Visibility == System.Windows.Visibility.Visible)
            {
                model.SelectedIndex = 2;
            }
            else if (SaveTab.Visibility == System.Windows.Visibility.Visible)
            {
                model.SelectedIndex = 3;
            }
        }
    }
}
