/*
 * Shows the start settings of a GTCreoViewModel supplied by the caller and lets the user pick the
 * standard Psf key from the active keys of a Psf group. FetchData reloads the model and binds a
 * freshly fetched GTPsfGroupViewModel to PsfKeys. FillDropDownList reads that binding to build the
 * start-key combo, so it must run after FetchData, as it does in the constructor. Checking the
 * toggle button rebuilds the combo.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GARDENOR.Shared.UI.Generics;
using Shared.DB.Enums;
using Shared.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Shared.i18n;
using GARDENOR.ViewModel;

namespace GARDENOR.Configurator.UI;

/// <summary>
///     Interaction logic for GTCreoStartControl.xaml
/// </summary>
public partial class GTCreoStartControl : GTUserControl
{
    public GTCreoStartControl(long id, GTAccessGroupType type, string name, GTCreoViewModel model) : base(id, type)
    {
        InitializeComponent();

        DataContext = model;

        GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);

        // Lists every GTPsfSyncType value, sorted by its display name attribute rather than by
        // numeric value.
        PsfSyncComboBox.ItemsSource = Enum.GetValues(typeof(Api.Enums.SUT.GTPsfSyncType)).Cast<Api.Enums.SUT.GTPsfSyncType>()
                                                                    .OrderBy(e => GTEnumHelperUtil.GetDisplayNameAttribute(e)).ToList();
        NameBlock.Header = name;

        FetchData();
        FillDropDownList();
    }

    /// <summary>
    /// Commits the current row edit of the DataGrid that raised the event.
    /// </summary>
    private void CancelEdit(object sender, RoutedEventArgs e)
    {
        (sender as DataGrid)!.CommitEdit(DataGridEditingUnit.Row, true);
    }

    private void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
    {
        (DataContext as GTCreoViewModel)?.FetchData(Id, Type);

        // A new group model is built on each call, so PsfKeys holds the result of the latest
        // fetch.
        var model = new GTPsfGroupViewModel();
        model.Fetch(Id, Type);
        PsfKeys.ItemsSource = model;
    }

    private void FillDropDownList()
    {
        var currentPsfKeysList = PsfKeys.ItemsSource as GTPsfGroupViewModel;
        var proeSetSetting     = (DataContext as GTCreoViewModel)?.ProeStdKey;

        ProeStartKeySelection.Items.Clear();

        // Index 0 is an empty entry and index 1 is the translated last-used entry, so active keys
        // start at index 2.
        ProeStartKeySelection.Items.Add("");
        ProeStartKeySelection.Items.Add(GTLangUtil.GetTranslation("Creo_PsfKey_Last_Used"));

        foreach (var item in currentPsfKeysList.Where(x => x.Active))
        {
            ProeStartKeySelection.Items.Add(item.PsfKey);
        }

        // More than three items means at least two active keys, and the user must choose. Exactly
        // three means one key, which is stored directly as ProeStdKey. Fewer means there are no
        // active keys.
        if (ProeStartKeySelection.Items.Count > 3)
        {
            ProeStartKeySelection.Visibility = Visibility.Visible;
            SinglePsfKey.Visibility          = Visibility.Collapsed;

            // A null setting searches for the empty entry and so selects index 0.
            var searchIdx = ProeStartKeySelection.Items.IndexOf(proeSetSetting ?? "");

            // A setting that is missing from the list and does not end in .psf selects the
            // last-used entry at index 1. A missing "abc.psf" instead gives -1, and nothing is
            // selected.
            if (searchIdx == -1 && proeSetSetting is not null && !proeSetSetting.EndsWith(".psf"))
            {
                ProeStartKeySelection.SelectedIndex = 1;
            }
            else
            {
                ProeStartKeySelection.SelectedIndex = searchIdx; // if existing item not exists nothing is selected
            }
        }
        else if (ProeStartKeySelection.Items.Count == 3)
        {
            (DataContext as GTCreoViewModel)!.ProeStdKey = ProeStartKeySelection.Items[2].ToString();

            ProeStartKeySelection.Visibility = Visibility.Collapsed;
            SinglePsfKey.Visibility          = Visibility.Visible;
        }
        else
        {
            ProeStartKeySelection.Visibility = Visibility.Collapsed;
            SinglePsfKey.Visibility          = Visibility.Visible;
        }
    }

    /// <summary>
    /// Clearing cells on every selection change keeps the grid from ever showing a selection.
    /// </summary>
    private void LicGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is DataGrid dataGrid)
        {
            dataGrid.UnselectAllCells();
        }
    }

    /// <summary>
    /// Rebuilds the combo so it reflects the key list and setting as they are at that moment.
    /// </summary>
    private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
    {
        FillDropDownList();
    }

}
