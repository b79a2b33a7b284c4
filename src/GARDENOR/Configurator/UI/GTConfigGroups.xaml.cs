/*
 * Shows a WPF browser page where the user picks one of four fixed resource groups from a side
 * list, and the matching grid or editor appears in a shared content host. The constructor builds
 * the group list from translated titles. It sorts the PSF key and license server lists by
 * position, display name and id. It also subscribes to database-loaded, sort-changed and
 * language-changed messages. The _selectedType field is the shared state: clicking a group sets
 * it, and LoadData reads it to pick the visible panel, replace Datagrid.Content and enable or
 * disable the delete buttons. Create and delete handlers first pass a license check or a yes/no
 * prompt and act only on an affirmative answer.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.Configurator.UI.Controls;
using GARDENOR.Context;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.ViewModel;
using MahApps.Metro.Controls.Dialogs;
using NLog;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Configurator.UI;

/// <summary>
///     Interaction logic for GTConfigGroups.xaml
/// </summary>
public partial class GTConfigGroups : GTGenericBrowserPage
{
    /// <summary>
    /// Named after the App type rather than this page, so entries from here are logged under that
    /// logger.
    /// </summary>
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString()); // logger
    private readonly CollectionView _licServerView;
    private readonly CollectionView _psfView;
    /// <summary>
    /// Item source of the AllGroups list; it is cleared and refilled when the language changes.
    /// </summary>
    private readonly GTGroupViewModel _allUserGroupTypes = new();
    /// <summary>
    /// Read by LoadData to decide which panel to show; written by the constructor and by
    /// OnAllGroupTypeFocused.
    /// </summary>
    private GTGroupType _selectedType;

    public GTConfigGroups()
    {
        InitializeComponent();
        GTContextProvider.LazyLoadContext.Globals.Value.TelemetryProxy.SendStoryLine("Resources_Click", "");
        Init(HelpBrowser);
        // LoadData has optional parameters so it can serve both as this message handler and as a
        // plain call, reloading whichever group is currently selected.
        GTMessenger.Register<GTDatabaseLoaded>(this, LoadData);

        //Create Ressources Items
        AllGroups.ItemsSource = _allUserGroupTypes;
        
        // Insertion order sets list indexes: AllUsers goes in first, so index 0 below matches the
        // AllUsers type chosen at the end of the constructor.
        _allUserGroupTypes.Add(
            new GTProjectGroup(GTLangUtil.GetTranslation("Groups_AllUsers_Title"), 0, true, null, GTGroupType.AllUsers));
        _allUserGroupTypes.Add(
            new GTProjectGroup(GTLangUtil.GetTranslation("Groups_AllComputer_Title"), 1, true, null, GTGroupType.AllComputer));
        _allUserGroupTypes.Add(
            new GTProjectGroup(GTLangUtil.GetTranslation("Groups_PsfKey_Title"), 1, true, null, GTGroupType.CreoPsfKey));
        _allUserGroupTypes.Add(
            new GTProjectGroup(GTLangUtil.GetTranslation("Groups_CreoLicServer_Title"), 1, true, null, GTGroupType.CreoLicServer));

        // The view wraps the ListView's ItemsSource, the PsfKeys of the GTCreoPsfKeysViewModel set as
        // DataContext in XAML, so sorting here orders PsfList. Ties on SortPos fall back to
        // DisplayName and then IntId, giving a stable order when positions repeat.
        _psfView = (CollectionView)CollectionViewSource.GetDefaultView(PsfList.ItemsSource);
        _psfView.SortDescriptions.Add(new SortDescription("SortPos", ListSortDirection.Ascending));
        _psfView.SortDescriptions.Add(new SortDescription("DisplayName", ListSortDirection.Ascending));
        _psfView.SortDescriptions.Add(new SortDescription("IntId", ListSortDirection.Ascending));
        // Same three-level sort as the PSF view, applied to the license server list's default
        // view.
        _licServerView = (CollectionView)CollectionViewSource.GetDefaultView(CreoLicServerList.ItemsSource);
        _licServerView.SortDescriptions.Add(new SortDescription("SortPos", ListSortDirection.Ascending));
        _licServerView.SortDescriptions.Add(new SortDescription("DisplayName", ListSortDirection.Ascending));
        _licServerView.SortDescriptions.Add(new SortDescription("IntId", ListSortDirection.Ascending));

        GTMessenger.Register<GTSortChangedMessage>(this, RefreshView);
        GTMessenger.Register<GTLangChangeMessage>(this, LangChanged);
        
        // Initial selection and load happen only when the list has entries; otherwise
        // _selectedType keeps its default and no panel is loaded.
        if (AllGroups.Items.Count <= 0) return;

        AllGroups.SelectedIndex = 0;
        _selectedType = GTGroupType.AllUsers;
        LoadData();
    }

    private void CreateLicServer(object sender, RoutedEventArgs e)
    {
        // The callback runs after the license warning; on any non-affirmative result nothing is
        // created. The grid and delete button change even if the DataContext is not the expected
        // view model and CreateNew is skipped.
        GTContextProvider.LazyLoadContext.StarterContext.Value.CheckAdvancedExtensions("Global_Lic_Warning","Global_Lic_Warning_CreoLicServer", ret =>
        {
            if (ret != MessageDialogResult.Affirmative) return;

            (CreoLicServer.DataContext as GTCreoLicServerViewModel)?.CreateNew();
            Datagrid.Visibility = Visibility.Visible;
            LicServerDeleteBtn.IsEnabled = true;
        });
    }

    private void CreatePf(object sender, RoutedEventArgs e)
    {
        GTContextProvider.LazyLoadContext.StarterContext.Value.CheckAdvancedExtensions("Global_Lic_Warning","Global_Lic_Warning_PsfKey", ret =>
        {
            if (ret != MessageDialogResult.Affirmative) return;
            (PsfKeys.DataContext as GTCreoPsfKeysViewModel)?.CreateNew();
            Datagrid.Visibility = Visibility.Visible;
            PsfDeleteBtn.IsEnabled = true;
        });
    }

    private void DeleteLicServer(object sender, RoutedEventArgs e)
    {
        // The current entry is captured before prompting, so the delete acts on this object even
        // if the selection changes while the dialog is open.
        var config = (CreoLicServer.DataContext as GTCreoLicServerViewModel)?.CurrentLicServer;
        if (config == null) return;
        GTMessenger.Send(new GTAskUserMessage("Creo_LicServer_Delete_Ask",
            "Creo_LicServer_Delete_Text",
            null,
            config.DisplayName,
            MessageDialogStyle.AffirmativeAndNegative,
            ret =>
            {
                if (ret != MessageDialogResult.Affirmative) return;
                // The DataContext is read again inside the callback; if it no longer holds the
                // expected view model, nothing is deleted.
                if ((CreoLicServer.DataContext as GTCreoLicServerViewModel) is not { } viewModel) return;
                viewModel.OnDelete(config);
                // After the delete, an empty list hides the grid and disables the button, so a
                // later delete cannot target a missing entry.
                if (CreoLicServerList.Items.Count > 0)
                {
                    Datagrid.Visibility = Visibility.Visible;
                }
                else
                {
                    Datagrid.Visibility = Visibility.Collapsed;
                    LicServerDeleteBtn.IsEnabled = false;
                }
            }, GTAskUserMessage.YesNoDialogSettings));
    }

    private void DeletePsf(object sender, RoutedEventArgs e)
    {
        // Same flow as DeleteLicServer, for the selected PSF key.
        var config = (PsfKeys.DataContext as GTCreoPsfKeysViewModel)?.CurrentPsf;
        if (config == null) return;
        GTMessenger.Send(new GTAskUserMessage("Creo_Psf_Delete_Ask",
            "Creo_Psf_Delete_Text",
            null,
            config.DisplayName,
            MessageDialogStyle.AffirmativeAndNegative,
            ret =>
            {
                if (ret != MessageDialogResult.Affirmative) return;
                if ((PsfKeys.DataContext as GTCreoPsfKeysViewModel) is not { } viewModel) return;
                viewModel.OnDelete(config);
                if (PsfList.Items.Count > 0)
                {
                    Datagrid.Visibility = Visibility.Visible;
                }
                else
                {
                    Datagrid.Visibility = Visibility.Collapsed;
                    PsfDeleteBtn.IsEnabled = false;
                }
            }, GTAskUserMessage.YesNoDialogSettings));
    }

    private void Expander_OnCollapsed(object sender, RoutedEventArgs e)
    {
        // Collapsed, the browser column shrinks to a fixed 26 pixels; expanding restores a 5-star
        // share capped at 450 pixels.
        BrowserGrid.Width = new GridLength(26);
    }

    private void Expander_OnExpanded(object sender, RoutedEventArgs e)
    {
        BrowserGrid.Width = new GridLength(5, GridUnitType.Star);
        BrowserGrid.MaxWidth = 450;
    }

    private void LangChanged(object recipient, GTLangChangeMessage message)
    {
        // The index is saved before Clear, because emptying the list drops the selection;
        // _selectedType is untouched, so the shown panel stays the same.
        var selectedIndex = AllGroups.SelectedIndex;
        _allUserGroupTypes.Clear();
        AllGroups.ItemsSource = _allUserGroupTypes; //XAML UPDATE

        // Same four entries in the same order as the constructor, so the saved index points to the
        // same group type after re-translation.
        _allUserGroupTypes.Add(
            new GTProjectGroup(GTLangUtil.GetTranslation("Groups_AllUsers_Title"), 0, true, null, GTGroupType.AllUsers));
        _allUserGroupTypes.Add(
            new GTProjectGroup(GTLangUtil.GetTranslation("Groups_AllComputer_Title"), 1, true, null, GTGroupType.AllComputer));
        _allUserGroupTypes.Add(
            new GTProjectGroup(GTLangUtil.GetTranslation("Groups_PsfKey_Title"), 1, true, null, GTGroupType.CreoPsfKey));
        _allUserGroupTypes.Add(
            new GTProjectGroup(GTLangUtil.GetTranslation("Groups_CreoLicServer_Title"), 1, true, null, GTGroupType.CreoLicServer));
        AllGroups.SelectedIndex = selectedIndex;
    }

    private void LoadData(object recipient = null, GTDatabaseLoaded obj = null)
    {
        // Every panel is hidden first and only the one for _selectedType is shown again; each call
        // creates a new grid control, so the previous grid's state is discarded.
        Datagrid.Visibility = Visibility.Collapsed;
        CreoLicServer.Visibility = Visibility.Collapsed;
        PsfKeys.Visibility = Visibility.Collapsed;

        switch (_selectedType)
        {
            case GTGroupType.AllUsers:
                Datagrid.Content = new GTAllUserGrid();
                Datagrid.Visibility = Visibility.Visible;
                break;
            case GTGroupType.AllComputer:
                Datagrid.Content = new GTAllComputerGrid();
                Datagrid.Visibility = Visibility.Visible;
                break;
            case GTGroupType.CreoPsfKey:
                PsfKeys.Visibility = Visibility.Visible;
                Datagrid.Content = new Controls.Ressources.GTCreoPsfKeysView();
                // With PSF keys present, the sort is reapplied and the first key is selected when
                // nothing is (index -1); with none, the grid stays collapsed and delete is
                // disabled.
                if (PsfList.Items.Count > 0)
                {
                    Datagrid.Visibility = Visibility.Visible;
                    _psfView.Refresh();
                    if (PsfList.SelectedIndex == -1)
                        PsfList.SelectedIndex = 0;

                    PsfDeleteBtn.IsEnabled = true;
                }
                else
                {
                    PsfDeleteBtn.IsEnabled = false;
                }

                break;
            case GTGroupType.CreoLicServer:
                CreoLicServer.Visibility = Visibility.Visible;
                Datagrid.Content = new Controls.Ressources.GTCreoLicServerView();
                // Same logic as the PSF case, though this branch does not refresh the license
                // server view before selecting.
                if (CreoLicServerList.Items.Count > 0)
                {
                    if (CreoLicServerList.SelectedIndex == -1)
                        CreoLicServerList.SelectedIndex = 0;

                    Datagrid.Visibility = Visibility.Visible;
                    LicServerDeleteBtn.IsEnabled = true;
                }
                else
                {
                    LicServerDeleteBtn.IsEnabled = false;
                }

                break;
        }
    }

    private void OnAllGroupTypeFocused(object sender, MouseButtonEventArgs e)
    {
        if (sender is not ContentControl content) return;
        // The direct cast throws if the clicked control's DataContext is not a GTProjectGroup.
        var data = (GTProjectGroup)content.DataContext;
        _selectedType = data.GroupType;
        LoadData();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        // Cleanup on unload goes through the base page's Dispose.
        Dispose(true);
    }

    private void RefreshView(object recipient, GTSortChangedMessage obj)
    {
        // Both views are refreshed so items whose SortPos changed move to their new place.
        _psfView.Refresh();
        _licServerView.Refresh();

        Logger.Debug(
            "-----------------------------------------------------------------------------------------------------------");

        // Iterates ItemsSource, not the sorted _psfView, so keys are logged in source order with
        // their current SortPos.
        foreach (var dto in from object o in PsfList.ItemsSource select o as GTCreoLicFilesDto)
            Logger.Debug("Psf Key {0} Position {1}", dto.DisplayName, dto.SortPos);

        Logger.Debug(
            "-----------------------------------------------------------------------------------------------------------");
    }
}

/// <summary>
/// Holds only a name, fixed at construction and read-only afterwards.
/// </summary>
internal class GTGlobalSettings
{
    public GTGlobalSettings(string name)
    {
        Name = name;
    }

    public string Name { get; }
}
