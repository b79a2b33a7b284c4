/*
 * Shows every computer in a filterable grid and sends the user's add, delete and save actions to
 * the GTComputerGroupEntryViewModel taken from the Ioc container. The constructor reloads the list
 * straight away, and again on each database-loaded or XML-imported message. Every reload goes
 * through LoadComputerGroup, which sets the shared _isInit flag before asking the view model to
 * load. Buttons in the grid carry a computer id in their Tag, and Delete and Save use that id as
 * the link between a button and a view model entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.Configurator.UI.Controls.Dialogs;
using GARDENOR.ViewModel;
using GARDENOR.Shared.DB.DTO;
using Shared.Messages.Impl;
using Shared.Messages;
using Shared.Threading;
using Shared.Extensions;
using DependencyObject = System.Windows.DependencyObject;

namespace GARDENOR.Configurator.UI.Controls;
public partial class GTAllComputerGrid : UserControl
{
    /// <summary>
    /// Static, so every instance shares it. It stays false until the first reload runs, and Save
    /// does nothing before then.
    /// </summary>
    static bool _isInit;

    public GTAllComputerGrid()
    {
        InitializeComponent();
        GTMessenger.Register<GTDatabaseLoaded>(this, LoadComputerGroup);
        GTMessenger.Register<GTXmlImportedMsg>(this, LoadComputerGroup);
        // Loads immediately as well, without waiting for either message.
        LoadComputerGroup();
        GTMessenger.Send(new GTHelpBrowseMessage("res_computer.html"));
    }

    void AddComputer(object sender, RoutedEventArgs e)
    {
        // Expects the grid's ItemsSource to be the view model itself and takes its entry with Id
        // 0. If there is none, no flyout opens.
        var entry = (ComputerList?.ItemsSource as GTComputerGroupEntryViewModel)?.FirstOrDefault(x => x.Id == 0);
        if (entry == null) return;
        GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, new GTEditComputerFlyOut(entry)));
    }

    void CancelEdit(object sender, RoutedEventArgs e)
    {
        ((DataGrid)sender).CommitEdit(DataGridEditingUnit.Row, true);
    }

    void Delete(object sender, RoutedEventArgs e)
    {
        var btn = sender as Button;
        // Tag holds the computer id as text. A missing Tag or an id of "0" is ignored.
        if (btn?.Tag == null || btn.Tag.ToString() == "0") return;

        var cpu = Ioc.Default.GetService<GTComputerGroupEntryViewModel>()?.First(x=> x.Id.ToString() == btn.Tag.ToString());

        // Deletion happens only inside the callback, and only on an Affirmative answer. The
        // display name fills the dialog and is empty if no entry was found.
        GTMessenger.Send(new GTAskUserMessage("Dialog_Delete_Computer", "Dialog_Delete_Computer_Permanent", null, cpu?.DisplayName ?? string.Empty, MahApps.Metro.Controls.Dialogs.MessageDialogStyle.AffirmativeAndNegative, (ret) =>
        {
            if (ret != MahApps.Metro.Controls.Dialogs.MessageDialogResult.Affirmative) return;
            Ioc.Default.GetService<GTComputerGroupEntryViewModel>()?.OnDelete(int.Parse(btn.Tag.ToString()));
        }, GTAskUserMessage.YesNoDialogSettings));
    }

    static void FetchData()
    {
        _isInit = false;
        _isInit = true;
    }

    static bool FieldContains(string fieldText, string filter)
    {
        // Compares upper-cased copies, so "pc" matches "OFFICE-PC". A null field never matches.
        return fieldText?.ToUpper().Contains(filter.ToUpper()) ?? false;
    }

    void FilterCmp(object sender, TextChangedEventArgs e)
    {
        if (ComputerList == null) return;
        var source = System.Windows.Data.CollectionViewSource.GetDefaultView(ComputerList.ItemsSource);
        // Fewer than three characters clears the filter: "ab" shows every row, while "abc" starts
        // filtering.
        if (FilterBox.Text.Length < 3)
        {
            source.Filter = null;
            return;
        }

        var filter = FilterBox.Text;
        if (filter == "")
        {
            source.Filter = null;
            return;
        }

        // While a filter is active, any item that is not a GTSimpleGroupEntryDto is hidden.
        source.Filter = o => o is GTSimpleGroupEntryDto asset1 && (FieldContains(asset1.Name, filter));
    }

    static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
    {
        if (depObj == null) yield break;
        // Depth-first: each matching child is yielded before its own descendants.
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
        {
            DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

            if (child is T) yield return (T)child;
            foreach (T childOfChild in FindVisualChildren<T>(child)) yield return childOfChild;
        }
    }

    static void LoadComputerGroup(object recipient, GTXmlImportedMsg obj)
    {
        // Imports made by the user do not trigger a reload.
        if (obj.IsUserImport) return;
        LoadComputerGroup();
    }
    static void LoadComputerGroup(object recipient = null, object obj = null)
    {
        // Runs on the UI thread, setting _isInit before the view model reloads all computers.
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            FetchData();
            Ioc.Default.GetService<GTComputerGroupEntryViewModel>()?.LoadAllComputers(true);
        });
    }

    void Save(object sender, RoutedEventArgs e)
    {
        if (!_isInit) return;
        var btn = sender as Control;
        if (btn == null) return;

        if (!(btn.DataContext is GTSimpleGroupEntryDto table)) return;
        if (table.Name.IsEmpty()) return;
        const long computerRootGroupId = -1;
        // Each saved entry is forced into root group -1 before OnSave is called.
        if (table.GroupId != computerRootGroupId) table.GroupId = computerRootGroupId;

        var ret = Ioc.Default.GetService<GTComputerGroupEntryViewModel>()?.OnSave(table.Id);
        if (ret == null) return;
        // Other buttons tagged with the returned id, not counting the clicked one, are shown when
        // that id is nonzero and hidden when it is 0.
        foreach (var control in FindVisualChildren<Button>(this).Where(b => b.Tag != null && b.Tag.ToString() == ret.Id.ToString()).Where(b => !Equals(b, btn)))
        {
            control.Visibility = ret.Id != 0 ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
