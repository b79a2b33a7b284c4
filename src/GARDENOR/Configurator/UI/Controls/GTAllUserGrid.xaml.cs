using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.Context;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Messages;
using GARDENOR.ValidationContext;
using GARDENOR.ViewModel;
using LibGit2Sharp;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.EntityFrameworkCore;
using Microsoft.Win32;
using NLog;
using PostSharp.Aspects;
using PostSharp.Patterns.Threading;
using Shared.AppStatus;
using Shared.Const;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.Util;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Control = System.Windows.Controls.Control;
using ListView = System.Windows.Controls.ListView;
using UserControl = System.Windows.Controls.UserControl;

namespace GARDENOR.Configurator.UI.Controls;

/// <summary>
/// UI control for managing user entries in the GARDENOR Configurator.
/// </summary>
public partial class GTAllUserGrid : UserControl
{
	private const string UserViewKey = "userView";
	private const string UserViewValueCard = "card";
	private const string UserViewValueList = "list";
	private GARDENOR.ValidationContext.GTStarterContext StarterContext => _starterContextLazy.Value;
	protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;
	private GTUserContext UserContext => _userContextLazy.Value;
	protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;
	private GTValidationContext ValidationContext => _validationContextLazy.Value;
	private GTAppContext AppContext => GTContextProvider.AppContext;
	private static bool _isInit;
	private ListSortDirection _lastDirection;
	private GridViewColumnHeader? _lastHeader;
	private readonly Lazy<GTStarterContext> _starterContextLazy;
	private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy;
	private readonly Lazy<GTUserContext> _userContextLazy;
	private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy;
	private readonly Lazy<GTValidationContext> _validationContextLazy;
	private bool _userListLoaded;
	private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(App).ToString());

	/// <summary>
	/// Initializes a new instance of the <see cref="GTAllUserGrid"/> class.
	/// </summary>
	public GTAllUserGrid()
	{
		_starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
		_sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
		_userContextLazy = GTContextProvider.LazyLoadContext.UserContext;
		_userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;
		_validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;

		this.InitializeComponent();
		// Saving stays off until UserList_OnLoaded sets this flag.
		_userListLoaded = false;

		// register db load to refresh user grid
		GTMessenger.Register<GTDatabaseLoaded>(this, LoadUserGroup);
		GTMessenger.Register<GTXmlImportedMsg>(this, LoadUserGroup);

		// load users
		LoadUserGroup();

		// The saved view is read back from config; any value other than "card" selects the list
		// view.
		string userView = StarterContext.Config.Get(UserViewKey, UserViewValueCard);
		ChangeVisibility(userView);

		// Request button is hidden for Windows user authentication
		RequestButton.Visibility = SutDbContext.Db.GetSystemEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>(1L)?.AuthProvider == "Windows User"
			? Visibility.Collapsed
			: Visibility.Visible;
	}

	/// <summary>
	/// Adds a new user to the user grid.
	/// </summary>
	/// <param name="sender">The sender of the event.</param>
	/// <param name="e">The event data.</param>
	private void AddUser(object sender, RoutedEventArgs e)
	{
		var userGroupEntryViewModel = this.UserCards?.ItemsSource as GTUserGroupEntryViewModel;
		// The entry with Id 0 is the blank template for a new user; if the view model holds no
		// such entry, no flyout opens.
		var entryDto = userGroupEntryViewModel?.FirstOrDefault(x => x.Id == 0);

		if (entryDto == null)
		{
			return;
		}

		GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, new Dialogs.GTEditUserFlyOut(entryDto)));
	}

	/// <summary>
	/// Changes the visibility of the user view between card and list.
	/// </summary>
	/// <param name="userView">The user view to switch to.</param>
	private void ChangeVisibility(string userView)
	{
		if (string.Equals(userView, GTAllUserGrid.UserViewValueCard, StringComparison.OrdinalIgnoreCase))
		{
			this.SelectCards(null, null);
		}
		else
		{
			this.SelectList(null, null);
		}
	}

	/// <summary>
	/// Handles the column header click event to sort the list view.
	/// </summary>
	/// <param name="sender">The sender of the event.</param>
	/// <param name="e">The event data.</param>
	private void ColumnHeader_Click(
		object sender,
		RoutedEventArgs e)
	{
		if (e.OriginalSource is not GridViewColumnHeader headerClicked)
		{
			return;
		}

		// The padding header fills space to the right of the last column and has no column to
		// sort.
		if (headerClicked.Role == GridViewColumnHeaderRole.Padding)
		{
			return;
		}

		// A new column starts ascending; clicking the same column again flips the direction.
		ListSortDirection direction =
				   _lastHeader != headerClicked
					   ? ListSortDirection.Ascending
					   : _lastDirection == ListSortDirection.Ascending
						   ? ListSortDirection.Descending
						   : ListSortDirection.Ascending;
		// The header Tag holds the property name to sort by; a header without one does not sort.
		string? sortBy = headerClicked.Tag?.ToString();

		if (sortBy.IsEmpty())
		{
			return;
		}

		Sort(sortBy, direction);

		headerClicked.Column.HeaderTemplate =
			direction == ListSortDirection.Ascending
				? Resources["HeaderTemplateArrowUp"] as DataTemplate
				: Resources["HeaderTemplateArrowDown"] as DataTemplate;

		// Remove arrow from previously sorted header
		if (_lastHeader != null && _lastHeader != headerClicked)
		{
			_lastHeader.Column.HeaderTemplate = null;
		}

		_lastHeader = headerClicked;
		_lastDirection = direction;
	}

	/// <summary>
	/// Handles the delete button click event to remove a user.
	/// </summary>
	/// <param name="sender">The sender of the event.</param>
	/// <param name="e">The event data.</param>
	private void Delete(object sender, RoutedEventArgs e)
	{
		// A Tag of "0" is the placeholder entry for a new user, which has no stored row and so
		// cannot be deleted.
		if (sender is not Button btn || btn.Tag == null || btn.Tag.ToString() == "0")
		{
			return;
		}

		// The matching entry is looked up only to show its display name; if none matches, the
		// dialog shows an empty name but delete still runs on the Tag id.
		var entryTypeDto =
			Ioc.Default.GetService<GTUserGroupEntryViewModel>()?.First(x => x.Id.ToString() == btn.Tag.ToString());

		GTMessenger.Send(new GTAskUserMessage("Dialog_Delete_User", "Dialog_Delete_User_Permanent", null,
			entryTypeDto?.DisplayName ?? string.Empty, MessageDialogStyle.AffirmativeAndNegative, (ret) =>
			{
				if (ret != MessageDialogResult.Affirmative)
				{
					return;
				}

				// The Tag is parsed again only inside the callback, after the user has confirmed;
				// it was already checked to be non-null and not "0".
				Ioc.Default.GetService<GTUserGroupEntryViewModel>()?.OnDelete(int.Parse(btn.Tag.ToString()!));
			},
			GTAskUserMessage.YesNoDialogSettings));
	}

	/// <summary>
	/// Does the login operation.
	/// </summary>
	private void DoLogin()
	{
		var starter = GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.GetSystemEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>(1L);
		// With an SSO provider no dialog is shown: the Windows account name and an empty password
		// are passed straight on.
		if (starter?.AuthProvider?.Contains("SSO") == true)
		{
			this.HandleLoginResult(Environment.UserName, "");
		}
		else
		{
			GTMessenger.Send(
				new GTShowLoginMessage("Login_Title", "Login_Text",
					new LoginDialogSettings
					{
						ColorScheme = GTContextProvider.MainWindow.MetroDialogOptions.ColorScheme,
						DialogResultOnCancel = MessageDialogResult.Canceled,
						InitialUsername = string.Empty,
						EnablePasswordPreview = false,
						OwnerCanCloseWithDialog = true,
						RememberCheckBoxVisibility = Visibility.Collapsed,
						DefaultButtonFocus = MessageDialogResult.Affirmative,
						UsernameCharacterCasing = CharacterCasing.Normal,
						NegativeButtonVisibility = Visibility.Visible,
						NegativeButtonText =
								   GTLangUtil.GetTranslation("Global_Cancel")
					}, ret =>
					{
						// A null result means the dialog was cancelled, so no login is tried.
						if (ret == null)
						{
							return;
						}

						this.HandleLoginResult(ret.Username, ret.Password);
					}));
		}
	}

	/// <summary>
	/// Edits or creates a user entry.
	/// </summary>
	/// <param name="sender">The sender of the event.</param>
	/// <param name="e">The event data.</param>
	private void EditOrCreate(object sender, MouseButtonEventArgs e)
	{
		if (sender is not ContentControl control)
		{
			return;
		}

		if (AppContext.AppStatus.Contains(GTAppStates.AdminReadOnly))
		{
			return;
		}

		var entryDto = control.DataContext as GTSimpleGroupEntryDto;
		GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, new Dialogs.GTEditUserFlyOut(entryDto)));
	}

	/// <summary>
	/// Marks the user grid as initialized.
	/// </summary>
	private static void FetchData()
	{
		// The static flag is shared by all instances of this control and, once set, stays true.
		_isInit = false;
		_isInit = true;
	}

	/// <summary>
	/// Checks if the field text contains the filter text.
	/// </summary>
	/// <param name="fieldText">The text to check.</param>
	/// <param name="filter">The filter text.</param>
	/// <returns>True if the field text contains the filter text, otherwise false.</returns>
	private static bool FieldContains(string? fieldText, string filter)
	{
		// Both sides are upper-cased, so the match ignores case; a null field never matches.
		return fieldText?.ToUpper().Contains(filter.ToUpper()) == true;
	}

	/// <summary>
	/// Filters the users based on the input text.
	/// </summary>
	/// <param name="sender">The sender of the event.</param>
	/// <param name="e">The event data.</param>
	private void FilterUser(object sender, TextChangedEventArgs e)
	{
		if (this.UserList == null)
		{
			return;
		}

		var defaultView = CollectionViewSource.GetDefaultView(this.UserList.ItemsSource);
		// Filtering starts at three characters; any shorter text removes the filter and shows
		// every user.
		if (this.FilterBox.Text.Length < 3)
		{
			if (defaultView.Filter != null)
			{
				defaultView.Filter = null;
			}

			return;
		}

		string filter = this.FilterBox.Text;

		// This branch never runs, since text shorter than three characters has already returned
		// above.
		if (filter == "" && defaultView.Filter != null)
		{
			defaultView.Filter = null;
			return;
		}

		if (filter != "")
		{
			// The lambda captures this text, so each change to the box installs a new filter.
			defaultView.Filter = o =>
			{
				if (o is not GTSimpleGroupEntryDto dto)
				{
					return false;
				}

				return
					GTAllUserGrid.FieldContains(dto.Name, filter) ||
					GTAllUserGrid.FieldContains(dto.Email, filter) ||
					GTAllUserGrid.FieldContains(dto.Alias, filter) ||
					GTAllUserGrid.FieldContains(dto.AliasLong, filter) ||
					GTAllUserGrid.FieldContains(dto.AliasShort, filter);
			};
		}
	}

	/// <summary>
	/// Handles the result of the login operation.
	/// </summary>
	/// <param name="userName">The username.</param>
	/// <param name="pwd">The password.</param>
	private void HandleLoginResult(string userName, string pwd)
	{
		ValidationContext.CustomAuthRequester = new GTCustomAuthRequester(userName, pwd);

		// ExecuteLogin returns "1" on success, "2" when offline and "0" for a wrong name or
		// password; any other text is shown to the user as is.
		string rc = ValidationContext.CustomAuthRequester.ExecuteLogin();
		if (rc != "1")
		{
			string msg;
			switch (rc)
			{
				case "2":
					msg = GTLangUtil.GetTranslation("Login_Error_Offline");
					break;
				case "0":
					msg = GTLangUtil.GetTranslation("Login_Error_WrongUsernamePw");
					break;
				default:
					msg = rc;
					break;
			}
			GTMessenger.Send(new GTAskUserMessage("Global_Error", "Login_Failed_General",
					null, msg, MessageDialogStyle.Affirmative));
			// The requester is cleared on failure so the next request starts a new login instead
			// of using a rejected one.
			ValidationContext.CustomAuthRequester = null;

			return;
		}

		// The name from the current user context wins over the typed name when one is set.
		GTAppUtil.SetUserName(UserContext.CurrentUser?.Name ?? userName);
		GTAppUtil.SetPasswordEncrypted(pwd);

		UserDbContext.Db.SaveLastUsedUser(userName, true);
		GTContextProvider.LazyLoadContext.StarterContext.Value.AuthChanged = false;

		this.RequestUsers(null, null);
	}

	/// <summary>
	/// Loads the user group.
	/// </summary>
	/// <param name="recipient">The message recipient.</param>
	/// <param name="obj">The message object.</param>
	private void LoadUserGroup(object recipient, GTXmlImportedMsg? obj)
	{
		// Only an XML import of users reloads the grid; other imports are ignored.
		if (!obj!.IsUserImport)
		{
			return;
		}

		this.LoadUserGroup();
	}

	/// <summary>
	/// Loads the user group.
	/// </summary>
	/// <param name="recipient">The message recipient.</param>
	/// <param name="obj">The message object.</param>
	private void LoadUserGroup(object recipient = null, object obj = null)
	{
		GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
		{
			// When called by a message, the reload is skipped while the control is not in the
			// visual tree; the direct call in the constructor always loads.
			if (obj != null && !IsLoaded)
			{
				return;
			}

			GTAllUserGrid.FetchData();
			var userView = Ioc.Default.GetService<GTUserGroupEntryViewModel>();
			userView?.LoadAllUsers(true);
		});
	}

	/// <summary>
	/// Requests the users.
	/// </summary>
	/// <param name="sender">The sender of the event.</param>
	/// <param name="e">The event data.</param>
	private void RequestUsers(object sender, RoutedEventArgs e)
	{
		// Without an auth requester the user must log in first; a successful login calls back into
		// this method.
		if (ValidationContext.CustomAuthRequester == null)
		{
			DoLogin();
			return;
		}

		GTUserGroupEntryViewModel? vm = Ioc.Default.GetService<GTUserGroupEntryViewModel>();
		if (vm == null)
		{
			return;
		}

		GTMessenger.Send(new GTOpenProgressDialogMessage(GTShowMessageConst.None
			, GTLangUtil.GetTranslation("Dialog_Update_PleaseWait"),
			GTLangUtil.GetTranslation("Request_Users"), (() =>
			{
				// Each imported user is first stored as a shadow user in the database, then
				// mirrored into the view model.
				var userList = ValidationContext.CustomAuthRequester.GetAllUsers();
				foreach (GTShadowCustomUserEntity user in userList)
				{
					this.SutDbContext.Db.CreateShadowCustomUser(user);
					this.SaveUserItems(user, vm);
				}

				// The progress dialog is closed only after every user has been handled; an
				// exception in the loop skips this line.
				GTMessenger.Send(new GTCloseProgressDialogMessage(GTShowMessageConst.None, null));
			})));
	}

	/// <summary>
	/// Resets the selection in the list view.
	/// </summary>
	/// <param name="sender">The sender of the event.</param>
	/// <param name="e">The event data.</param>
	private void ResetSelection(object sender, SelectionChangedEventArgs e)
	{
		if (sender is ListBox lb)
		{
			lb.UnselectAll();
		}
	}

	/// <summary>
	/// Saves the user entry.
	/// </summary>
	/// <param name="sender">The sender of the event.</param>
	/// <param name="e">The event data.</param>
	private void Save(object sender, RoutedEventArgs e)
	{
		// Edits are ignored until the list has raised Loaded and FetchData has run, so values
		// pushed into controls while they are first bound are not saved.
		if (!this._userListLoaded || !_isInit)
		{
			return;
		}

		// Only a change made by the user counts: a TextBox or CheckBox without focus, or a
		// ComboBox with a closed drop-down, was changed by binding and is skipped.
		switch (sender)
		{
			case TextBox { IsFocused: false }:
			case CheckBox { IsFocused: false }:
			case ComboBox { IsDropDownOpen: false }:
				return;
		}

		if (sender is not Control control || control.DataContext is not GTSimpleGroupEntryDto entryTypeDto)
		{
			return;
		}

		// An entry without a name is not saved, so a card half-filled by the user is kept but not
		// written.
		if (entryTypeDto.Name.IsEmpty())
		{
			return;
		}

		// Every saved entry is forced to the no-group value -1 before OnSave, so a user edited
		// here is never left in a group.
		const long noGroup = -1;
		if (entryTypeDto.GroupId != noGroup)
		{
			entryTypeDto.GroupId = noGroup;
		}

		var vm = Ioc.Default.GetService<GTUserGroupEntryViewModel>();
		vm?.OnSave(entryTypeDto.Id);
	}

	/// <summary>
	/// Creates or updates the entry for the given user and saves it.
	/// </summary>
	/// <param name="user">The user entity.</param>
	/// <param name="vm">The user entry view model.</param>
	[Dispatched]
	private void SaveUserItems(GTShadowCustomUserEntity user, GTUserGroupEntryViewModel vm)
	{
		// An imported user overwrites the entry with the same name, else takes over the blank Id 0
		// entry, and only with neither is a new entry added.
		var entryTypeDto =
			vm.FirstOrDefault(x => x.Name == user.Name) ??
			vm.FirstOrDefault(x => x.Id == 0);
		if (entryTypeDto == null)
		{
			entryTypeDto = new GTSimpleGroupEntryDto(user.Name, user.Name,
				user.AlternateUserName1, user.FullName, "", user.Email, false, false, GTGroupType.User);
			vm.Add(entryTypeDto);
		}
		else
		{
			entryTypeDto.Name = user.Name;
			entryTypeDto.Alias = user.Name;
			entryTypeDto.AliasShort = user.AlternateUserName1;
			entryTypeDto.AliasLong = user.FullName;
			entryTypeDto.Email = user.Email;
		}
		// OnSave runs for both branches, so the entry is written whether it was created or
		// updated.
		vm.OnSave(entryTypeDto.Id);
	}

	/// <summary>
	/// Selects the card view.
	/// </summary>
	/// <param name="sender">The sender of the event.</param>
	/// <param name="e">The event data.</param>
	private void SelectCards(object sender, RoutedEventArgs e)
	{
		this.CardButton.IsChecked = true;
		this.ListView.Visibility = Visibility.Collapsed;
		this.CardView.Visibility = Visibility.Visible;

		StarterContext.Config.Set(UserViewKey, GTAllUserGrid.UserViewValueCard);

		GTMessenger.Send(new GTHelpBrowseMessage("res_user_card.html"));
	}

	/// <summary>
	/// Selects the list view.
	/// </summary>
	/// <param name="sender">The sender of the event.</param>
	/// <param name="e">The event data.</param>
	private void SelectList(object sender, RoutedEventArgs e)
	{
		this.ListButton.IsChecked = true;
		this.ListView.Visibility = Visibility.Visible;
		this.CardView.Visibility = Visibility.Collapsed;

		StarterContext.Config.Set(UserViewKey, GTAllUserGrid.UserViewValueList);

		GTMessenger.Send(new GTHelpBrowseMessage("res_user_list.html"));
	}

	/// <summary>
	/// Shows the user projects.
	/// </summary>
	/// <param name="sender">The sender of the event.</param>
	/// <param name="e">The event data.</param>
	private void ShowUserProjects(object sender, MouseButtonEventArgs e)
	{
		if (sender is not FrameworkElement fe)
		{
			return;
		}
		// A Tag of 0 marks an entry that is not stored yet, so it has no projects to show; the
		// cast throws if Tag is not a boxed long.
		if ((long)fe.Tag == 0)
		{
			return;
		}
		GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, new Dialogs.GTUserProjectDetails(((long)fe.Tag))));
	}

	/// <summary>
	/// Shows the user rights.
	/// </summary>
	/// <param name="sender">The sender of the event.</param>
	/// <param name="e">The event data.</param>
	private void ShowUserRights(object sender, MouseButtonEventArgs e)
	{
		if (sender is not FrameworkElement fe)
		{
			return;
		}
		// A Tag of 0 marks an entry that is not stored yet, so it has no rights to show.
		if ((long)fe.Tag == 0)
		{
			return;
		}

		GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, new Dialogs.GTUserRightDetails(((long)fe.Tag))));
	}

	/// <summary>
	/// Sorts the list view.
	/// </summary>
	/// <param name="sortBy">The column to sort by.</param>
	/// <param name="direction">The sort direction.</param>
	private void Sort(string sortBy, ListSortDirection direction)
	{
		var dataView = CollectionViewSource.GetDefaultView(this.UserList.ItemsSource);
		// Earlier sort keys are cleared, so only one column sorts at a time.
		dataView.SortDescriptions.Clear();
		var sortDescription = new SortDescription(sortBy, direction);
		dataView.SortDescriptions.Add(sortDescription);
		dataView.Refresh();
	}

	/// <summary>
	/// Uploads an image for a user.
	/// </summary>
	/// <param name="sender">The sender of the event.</param>
	/// <param name="e">The event data.</param>
	private void UploadImage(object sender, RoutedEventArgs e)
	{
		if (sender is not FrameworkElement btn)
		{
			return;
		}

		string? userDir = btn.Tag as string;

		string chosenFile;
		string destFileName = string.Empty;
		if (btn.DataContext is not GTSimpleGroupEntryDto dto)
		{
			return;
		}

		try
		{
			// The folder is created first so the file dialog can open in it.
			Directory.CreateDirectory(dto.ServerUserDir);
			var openFileDialog = new Microsoft.Win32.OpenFileDialog
			{
				InitialDirectory = dto.ServerUserDir,
				Filter = "Image files (*.jpg, *.jpeg, *.png, *gif, *.svg) | *.jpg; *.jpeg; *.png; *.gif; *.svg"
			};

			if (openFileDialog.ShowDialog() == true)
			{
				chosenFile = openFileDialog.FileName;

				string inputFileDirectoryName = Path.GetFullPath(GTPathUtil.GetParentDirectory(chosenFile));

				// Do not copy the file if it already located in the user directory
				string targetDirectory = Path.GetFullPath(dto.ServerUserDir);
				// The paths are compared as full paths and without case, so a file already in the
				// user directory is left where it is.
				if (string.Equals(inputFileDirectoryName, targetDirectory, StringComparison.OrdinalIgnoreCase))
				{
					return;
				}

				// The copy is named after the button Tag plus the chosen file's extension, for
				// example Tag "jdoe" and "a.png" give "jdoe.png".
				destFileName = GTFileUtil.PathCombine(dto.ServerUserDir, userDir + Path.GetExtension(chosenFile));

				if (File.Exists(destFileName))
				{
					// On an existing file the copy is deferred to the dialog callback, so it runs
					// after this method has returned and outside this try block.
					GTMessenger.Send(new GTAskUserMessage("Dialog_File_Already_Exists", "Dialog_File_Already_Exists_Overwrite", MessageDialogStyle.AffirmativeAndNegative, (MessageDialogResult ret) =>
					{
						if (ret != MessageDialogResult.Affirmative)
						{
							return;
						}
						File.Copy(chosenFile, destFileName, overwrite: true);
						chosenFile = destFileName;
					}, GTAskUserMessage.YesNoDialogSettings));
				}
				else
				{
					File.Copy(chosenFile, destFileName, overwrite: true);
				}
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show($"Can not upload user image {destFileName} to {dto.ServerUserDir}");
			Logger.Error("Can not upload user image {0}", destFileName);
			Logger.Debug(ex);
		}
	}

	/// <summary>
	/// Handles the Loaded event of the UserList control.
	/// </summary>
	/// <param name="sender">The sender of the event.</param>
	/// <param name="e">The event data.</param>
	private void UserList_OnLoaded(object sender, RoutedEventArgs e)
	{
		_userListLoaded = true;
	}
}
