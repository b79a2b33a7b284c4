/*
 * Code-behind for the Creo project admin view. The constructor loads the project's view model and
 * PSF key group, points the help browser at the first tab's page and fills the start-key
 * selection. Host code plugs in the environment, install and Windchill controls through the
 * Set*Presenter methods. Tab changes switch the help page, and checking the toggle rebuilds the
 * start-key list.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GARDENOR.Configurator.UI;
using GARDENOR.Messages;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.UI.Generics;
using GARDENOR.ViewModel;
using MahApps.Metro.Controls;
using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.i18n;
using CommunityToolkit.Mvvm.DependencyInjection;
using TabControl = System.Windows.Controls.TabControl;
using DataGrid = System.Windows.Controls.DataGrid;

namespace GARDENOR.Shared.DApp.Creo.UI
{
    /// <summary>
    /// Interaction logic for GTCreoProjectAdminUi.xaml
    /// </summary>
    public partial class GTCreoProjectAdminUi : GTUserControl
    {
        public GTCreoProjectAdminUi(long id) : base(id, GTAccessGroupType.Project)
        {
            InitializeComponent();
            (DataContext as GTCreoProjectViewModel)?.FetchData(id);

            // The PSF group view model is resolved from the service container and fetched for this
            // project id before the dropdown is filled.
            Ioc.Default.GetService<GTPsfGroupViewModel>()?.Fetch(id, GTAccessGroupType.Project);

            GTMessenger.Send(new GTHelpBrowseMessage("proj_creo_creo.html"));

            FillDropDownList();
        }

        public void SetEnvPresenter(GTPrjEnvSettingsControl prjEnvSettingsControl)
        {
            EnvPresenter.Content = prjEnvSettingsControl;
        }

        public void SetInstallPresenter(GTCreoInstallPrjControl prjInstallControl)
        {
            InstallPresenter.Content = prjInstallControl;
        }

        public void SetWtPresenter(GTWindchillControl windchillControl)
        {
            WtPresenter.Content = windchillControl;
        }

        /// <summary>
        /// Commits the current row edit of the sending DataGrid instead of discarding it.
        /// </summary>
        private void CancelEdit(object sender, RoutedEventArgs e)
        {
            ((DataGrid)sender).CommitEdit(DataGridEditingUnit.Row, true);
        }

        /// <summary>
        /// The list always starts with an empty entry at index 0 and the translated last-used entry
        /// at index 1, then one entry per active PSF key, so the item count shows how many active
        /// keys exist.
        /// </summary>
        private void FillDropDownList()
        {
            var psfkeys = PsfKeys.ItemsSource as GTPsfGroupViewModel;
            var startkey = (DataContext as GTCreoProjectViewModel)?.ProeStdKey;
            ProeStartKeySelection.Items.Clear();
            ProeStartKeySelection.Items.Add("");
            ProeStartKeySelection.Items.Add(GTLangUtil.GetTranslation("Creo_PsfKey_Last_Used"));

            foreach (var psfKey in psfkeys.Where(x => x.Active))
            {
                ProeStartKeySelection.Items.Add(psfKey.PsfKey);
            }

            // With two or more active keys the combo box is shown. A null start key matches the
            // empty entry at index 0. An unmatched key not ending in .psf selects last-used, and
            // an unmatched .psf name leaves the selection unchanged.
            if (ProeStartKeySelection.Items.Count > 3)
            {
                ProeStartKeySelection.Visibility = Visibility.Visible;
                SinglePsfKey.Visibility = Visibility.Collapsed;
                if (ProeStartKeySelection.Items.IndexOf(startkey ?? "") is var match && match == -1)
                {
                    if(startkey != null && !startkey.EndsWith(".psf"))
                        ProeStartKeySelection.SelectedIndex = 1;
                }
                else {
                    ProeStartKeySelection.SelectedIndex = match;
                }
            } 
            else if (ProeStartKeySelection.Items.Count == 3)
            {
                (DataContext as GTCreoProjectViewModel).ProeStdKey = ProeStartKeySelection.Items[2].ToString();
                // With exactly one active key, that key was just written to ProeStdKey, and the
                // single-key control replaces the combo box.
                ProeStartKeySelection.Visibility = Visibility.Collapsed;
                SinglePsfKey.Visibility = Visibility.Visible;
            }
            else
            {
                // With no active keys the combo box is hidden and ProeStdKey is left unchanged.
                ProeStartKeySelection.Visibility = Visibility.Collapsed;
                SinglePsfKey.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Clears the selection on every change, so the license grid never shows selected cells.
        /// </summary>
        private void LicGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (sender as DataGrid)?.UnselectAllCells();
        }

        /// <summary>
        /// Tab indices 0 to 4 each map to a help page; any other index keeps the current page.
        /// </summary>
        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is TabControl tabControl)) return;
            switch (tabControl.SelectedIndex)
            {
                case 0:
                    GTMessenger.Send(new GTHelpBrowseMessage("proj_creo_creo.html"));
                    break;
                case 1:
                    GTMessenger.Send(new GTHelpBrowseMessage("proj_creo_start.html"));
                    break;
                case 2:
                    GTMessenger.Send(new GTHelpBrowseMessage("proj_creo_wind.html"));
                    break;
                case 3:
                    GTMessenger.Send(new GTHelpBrowseMessage("proj_variables.html"));
                    break;
                case 4:
                    GTMessenger.Send(new GTHelpBrowseMessage("proj_creo_install.html"));
                    break;
                default:
                    break;
            }
        }
        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            // Rebuilds the start-key list from the current active keys when the toggle is checked.
            FillDropDownList();
        }
    }
}
