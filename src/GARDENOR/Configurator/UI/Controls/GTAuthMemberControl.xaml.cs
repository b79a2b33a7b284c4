/*
 * Shows and edits the members of one authorization group, identified by a group id. The
 * constructor picks the view model, binds it as both DataContext and QueryList source, and loads
 * the group through Fetch. Fetch clears _isInit while loading, so SaveShadowUser ignores text
 * changes made during the load. Grid events filter the user list and remove entries. They also
 * save groups behind a license prompt, write edited user fields to the SUT database, and copy a
 * picked image into the user's server directory.
 */
using GARDENOR.Auth;
using GARDENOR.Context;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.ValidationContext;
using GARDENOR.ViewModel;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Shared.DB.Enums;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace GARDENOR.Configurator.UI.Controls;

public partial class GTAuthMemberControl : UserControl
{
	/// <summary>
	/// Decides where the view model comes from and which columns are shown, and is passed on to
	/// every view model Fetch and OnRemove call.
	/// </summary>
	private readonly bool _editable;

	private readonly GTAuthGroupEntryViewModel? _model;

	/// <summary>
	/// True while the license dialog is open, so repeated save clicks do not stack dialogs; the
	/// dialog callback resets it.
	/// </summary>
	private bool _askUser;

	private long _groupId;

	/// <summary>
	/// False while a load is running; SaveShadowUser checks it to skip writes during a load.
	/// </summary>
	private bool _isInit;

	private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;

	private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;

	private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;

	public GTAuthMemberControl(long groupId, bool editable)
	{
		InitializeComponent();


		// A read-only control starts collapsed; Fetch later shows it only if there is more than
		// one entry.
		if (!editable)
		{
			Visibility = Visibility.Collapsed;
		}

		_editable = editable;
		// Editable controls take the view model from the default Ioc container, and read-only ones
		// build their own.
		_model = editable ? CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTAuthGroupEntryViewModel>() : new GTAuthGroupEntryViewModel();
		DataContext = _model;
		QueryList.ItemsSource = _model;
		// This runs before the column visibility is set and before the final _isInit = true, so a
		// load started here never triggers shadow-user saves.
		Fetch(groupId);

		UserPic.Visibility = editable ? Visibility.Visible : Visibility.Collapsed;
		SutAliasLong.Visibility = editable ? Visibility.Visible : Visibility.Collapsed;
		SutAliasShort.Visibility = editable ? Visibility.Visible : Visibility.Collapsed;
		Email.Visibility = editable ? Visibility.Visible : Visibility.Collapsed;
		GroupName.Visibility = editable ? Visibility.Visible : Visibility.Collapsed;
		DeleteColum.Visibility = editable ? Visibility.Visible : Visibility.Collapsed;

		UserList.IsEnabled = editable;
		QueryList.IsEnabled = editable;
		_isInit = true;
	}

	private GTStarterContext StarterContext => _starterContextLazy.Value;

	protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;

	protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;

	public void Fetch(long groupId)
	{
		_isInit = false;
		_groupId = groupId;

		// The header text depends on whether the custom auth provider or the LDAP provider is
		// active.
		LDAP.Header = StarterContext.AuthProviderHandler is GTCustomAuthProvider ? GTLangUtil.GetTranslation("AuthGroups_Header") : GTLangUtil.GetTranslation("Ldap_Header");
		(DataContext as GTAuthGroupEntryViewModel)?.Fetch(groupId, _editable);

		if (!_editable)
		{
			// A lifted comparison with a null model is false, so a null model collapses the
			// control, as do 0 or 1 entries.
			Visibility = _model?.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
		}
		_isInit = true;
	}

	/// <summary>
	/// Commits the sending grid's row edit; sender must be a DataGrid or the cast throws.
	/// </summary>
	private void CancelEdit(object sender, RoutedEventArgs e)
	{
		((DataGrid)sender).CommitEdit(DataGridEditingUnit.Row, true);
	}

	private void Delete(object sender, RoutedEventArgs e)
	{
		GTAuthGroupEntryViewModel gtAuthGroupEntryViewModel = DataContext as GTAuthGroupEntryViewModel;
		if (gtAuthGroupEntryViewModel == null)
		{
			return;
		}
		Button button = sender as Button;
		// A non-zero numeric Tag is an id that OnRemove removes. A null or "0" Tag drops the row's
		// view model from the local list and then reloads the whole group. A non-numeric Tag makes
		// long.Parse throw.
		if (button?.Tag != null && button.Tag.ToString() != "0")
		{
			gtAuthGroupEntryViewModel.OnRemove(long.Parse(button.Tag.ToString()), _editable);
			return;
		}
		gtAuthGroupEntryViewModel.Remove(button?.DataContext as GTAuthGroupViewModel);
		gtAuthGroupEntryViewModel.Fetch(_groupId, _editable);
	}

	/// <summary>
	/// Case-insensitive substring test where a null field never matches; for example, filter "smi"
	/// matches "John Smith".
	/// </summary>
	private static bool FieldContains(string? fieldText, string filter)
	{
		return fieldText?.ToUpper().Contains(filter.ToUpper()) ?? false;
	}

	private void FilterView(object sender, TextChangedEventArgs e)
	{
		if (UserList?.ItemsSource is not { } source)
		{
			return;
		}

		ICollectionView defaultView = CollectionViewSource.GetDefaultView(source);

		// Fewer than three characters clears the filter, so "ab" shows all rows and "abc" starts
		// filtering.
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

		// The filter captures the current text and keeps a DTO row if any of its five text fields
		// contains it; rows of any other type are hidden.
		defaultView.Filter = delegate (object o)
		{
			if (o is not GTSimpleGroupEntryDto gtSimpleGroupEntryDto)
			{
				return false;
			}
			return FieldContains(gtSimpleGroupEntryDto.Name, filter) || FieldContains(gtSimpleGroupEntryDto.Email, filter) || FieldContains(gtSimpleGroupEntryDto.Alias, filter) || FieldContains(gtSimpleGroupEntryDto.AliasLong, filter) || FieldContains(gtSimpleGroupEntryDto.AliasShort, filter);
		};
	}

	private void SaveGroup(object sender, RoutedEventArgs e)
	{

		if (sender is not Control { } frameworkElement)
		{
			return;
		}
		object dataContext = frameworkElement.DataContext;
		if (dataContext is not GTAuthGroupViewModel gtasgvm)
		{
			return;
		}

		if (gtasgvm.Dto == null)
		{
			return;
		}

		if (gtasgvm.Dto.GroupName.IsEmpty())
		{
			return;
		}

		// Without the AdvancedExt status, saving waits on a license dialog, and only an
		// Affirmative answer saves.
		if (!StarterContext.GardeNorStati.Contains(GTGardenorStatus.AdvancedExt))
		{
			if (_askUser)
			{
				return;
			}
			_askUser = true;

			GTContextProvider.LazyLoadContext.StarterContext.Value.CheckAdvancedExtensions("Global_Lic_Warning", (StarterContext.AuthProviderHandler is GTCustomAuthProvider) ? "Global_Lic_Warning_AuthUserGroups" : "Global_Lic_Warning_Ldap", delegate (MessageDialogResult ret)
				{
					if (ret == MessageDialogResult.Affirmative)
					{
						gtasgvm.SaveGroup();
					}
					_askUser = false;
					return;
				});
			return;
		}
		gtasgvm.SaveGroup();
	}

	private void SaveShadowUser(object sender, TextChangedEventArgs e)
	{
		// Skips updates while the control is loading.
		if (!_isInit)
		{
			return;
		}
		if ((sender as TextBox)?.DataContext is not GTSimpleGroupEntryDto gtSimpleGroupEntryDto)
		{
			return;
		}

		// The active auth provider type decides which shadow-user update is used.
		if (StarterContext.AuthProviderHandler is GTCustomAuthProvider)
		{
			SutDbContext.Db.UpdateShadowCustomUser(gtSimpleGroupEntryDto);
		}
		else
		{
			SutDbContext.Db.UpdateShadowUser(gtSimpleGroupEntryDto);
		}
	}

	private void UploadImage(object sender, RoutedEventArgs e)
	{
		if (sender is not Control { } flyout)
			return;

		// The flyout Tag becomes the base name of the copied file.
		string? what = flyout.Tag as string;

		var destFileName = string.Empty;

		try
		{
			if (flyout.DataContext is not GTSimpleGroupEntryDto dto)
				return;

			// Creates the folder so the dialog can open in it; a null ServerUserDir throws and is
			// logged below.
			Directory.CreateDirectory(dto.ServerUserDir!);

			var openFileDialog = new Microsoft.Win32.OpenFileDialog
			{
				InitialDirectory = dto.ServerUserDir,
				Filter = "Image files (*.jpg, *.png, *.svg) | *.jpg; *.png; *.svg"
			};
			if (!(openFileDialog.ShowDialog() ?? false))
				return;
			var chosenFile = openFileDialog.FileName;

			var fullParsedDirectory = Path.GetFullPath(chosenFile.GetParentDirectory());
			var fullUserDirectory = Path.GetFullPath(dto.ServerUserDir);

			// A file picked from the user directory itself is not copied onto itself.
			if (string.Equals(fullParsedDirectory, fullUserDirectory, StringComparison.OrdinalIgnoreCase))
				return;

			// With Tag "avatar" and the chosen file "me.png", the target is avatar.png in the user
			// directory.
			destFileName = GTFileUtil.PathCombine(dto.ServerUserDir, what + Path.GetExtension(chosenFile));

			// If the target exists, the copy happens only in the dialog callback, after the user
			// answers Affirmative.
			if (File.Exists(destFileName))
			{
				GTMessenger.Send(new GTAskUserMessage("Dialog_File_Already_Exists", "Dialog_File_Already_Exists_Overwrite", MessageDialogStyle.AffirmativeAndNegative,
					delegate (MessageDialogResult result)
					{
						if (result != MessageDialogResult.Affirmative)
							return;

						File.Copy(chosenFile, destFileName, true);
						chosenFile = destFileName;
						return;
					}, GTAskUserMessage.YesNoDialogSettings));
			}
			else File.Copy(chosenFile, destFileName, true);
		}
		catch (Exception ex)
		{
			// Only the target path is logged at error level; the exception goes to debug.
			Logger.Error("Can not upload user image {0}", destFileName);
			Logger.Debug(ex);
		}
	}
	private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(App).ToString());
}
