/*
 * Lists the named computers in one computer group and lets an editable instance add and remove
 * them. The constructor subscribes to GTDatabaseLoaded, picks the view model and loads entries for
 * the group id. Database-loaded messages and Fetch both go through LoadComputerGroup, which hands
 * RefreshEntries to GTDispatcherHelper.CheckBeginInvokeOnUI. A read-only instance is visible only
 * while it has at least one entry.
 */
using GARDENOR.Configurator.UI.Controls.Dialogs;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.ViewModel;
using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace GARDENOR.Configurator.UI.Controls;

public partial class GTNamedComputerGrid : UserControl
{
	private readonly bool _isEditable;

	private readonly GTComputerGroupEntryViewModel _model;

	private long _groupId;

	public GTNamedComputerGrid(long groupId, bool editable)
	{
		InitializeComponent();

		// A reload of the database refreshes this grid's entries for the current group id.
		GTMessenger.Register<GTDatabaseLoaded>(this, LoadComputerGroup);

		if (!editable)
		{
			Visibility = Visibility.Collapsed;
		}
		DataGrid.IsEnabled = editable;
		AddButton.Visibility = editable ? Visibility.Visible : Visibility.Collapsed;
		_model = editable ? CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTComputerGroupEntryViewModel>() : new GTComputerGroupEntryViewModel();
		DataGrid.ItemsSource = _model;
		_groupId = groupId;
		_isEditable = editable;
		_model?.FetchNamedComputerGroupsEntries(_groupId);

		if (!_isEditable)
		{
			// The threshold here is one entry, and a null model collapses the control.
			Visibility = _model?.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
		}
	}

	public void Fetch(long groupId)
	{
		_groupId = groupId;
		LoadComputerGroup();
	}

	private void AddComputer(object sender, RoutedEventArgs e)
	{
		// The add control gets the current group id, so a Fetch to another group changes where new
		// computers go.
		GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, new GTAddNamedComputerControl(_groupId)));
	}

	private void CancelEdit(object sender, RoutedEventArgs e)
	{
		((DataGrid)sender).CommitEdit(DataGridEditingUnit.Row, true);
	}

	private void Delete(object sender, RoutedEventArgs e)
	{
		// A null or "0" Tag is ignored. Any other Tag must parse as a long, and the entry is
		// removed from this group with the Role access type.
		if (sender is Button { Tag: not null } b && b.Tag.ToString() != "0")
		{
			_model?.OnRemoveComputerFromGroup(long.Parse(b.Tag.ToString()), _groupId, GTAccessGroupType.Role);
		}
	}

	private static bool FieldContains(string? fieldText, string filter)
	{
		return fieldText?.ToUpper().Contains(filter.ToUpper()) ?? false;
	}

	private void FilterView(object sender, TextChangedEventArgs e)
	{
		if (DataGrid?.ItemsSource is not { } source)
		{
			return;
		}

		ICollectionView defaultView = CollectionViewSource.GetDefaultView(source);
		// Uses the same three-character threshold and five-field match as the member control.
		if (FilterBox.Text.Length < 3)
		{
			defaultView.Filter = null;

			return;
		}
		string filter = FilterBox.Text;
		if (filter == "")
		{
			defaultView.Filter = null;

			return;
		}
		defaultView.Filter = delegate (object o)
		{
			if (o is not GTSimpleGroupEntryDto gtSimpleGroupEntryDto)
			{
				return false;
			}
			return FieldContains(gtSimpleGroupEntryDto.Name, filter) || FieldContains(gtSimpleGroupEntryDto.Email, filter) || FieldContains(gtSimpleGroupEntryDto.Alias, filter) || FieldContains(gtSimpleGroupEntryDto.AliasLong, filter) || FieldContains(gtSimpleGroupEntryDto.AliasShort, filter);
		};
	}

	/// <summary>
	/// The default null parameters let Fetch call this directly while it also serves as the message
	/// handler.
	/// </summary>
	private void LoadComputerGroup(object recipient = null, GTDatabaseLoaded obj = null)
	{
		GTDispatcherHelper.CheckBeginInvokeOnUI(RefreshEntries);
	}

	private void RefreshEntries()
	{
		_model?.FetchNamedComputerGroupsEntries(_groupId);
		// Read-only visibility is recomputed after every reload.
		if (!_isEditable)
		{
			Visibility = _model?.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
		}
	}
}
