/*
 * Builds the form for creating a configuration unit (a group) and, on confirmation, persists it
 * and announces it to the rest of the app. The constructor fills the access-group and unit-type
 * pickers from the SUT database. Create closes the flyout, creates the unit, places it in the
 * tree, stores its access group and then broadcasts a change message. While the user has not
 * pressed a key in the tag box, the tag is derived from the name as it is typed.
 */
using static GARDENOR.Context.GTContextProvider;
using GARDENOR.ValidationContext;
using Shared.Extensions;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GARDENOR.Configurator.UI.Controls.Dialogs;

/// <summary>
/// Interaktionslogik für GTCreateGroupView.xaml
/// </summary>
public partial class GTCreateGroupView
{

	protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;
	protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;

	private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = LazyLoadContext.SutDbContext;
	private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = LazyLoadContext.UserDatabaseContext;


	public GTCreateGroupView()
	{
		InitializeComponent();

		// The entry with IntId -1 comes first as a placeholder, and the database groups are
		// appended after it.
		var groupList = new System.Collections.ObjectModel.ObservableCollection<GARDENOR.Shared.DB.DTO.GTTblAccessGroupDto> { new() { IntId = -1 } };
		foreach (var intAccessGroup in SutDbContext.Db.GetAllAuthorizationGroupViewModel())
		{
			groupList.Add(intAccessGroup);
		}

		AccessGroupBox.ItemsSource = groupList;
		if (groupList.Count > 1)
		{
			// This picks the second-lowest IntId. If every database id is above -1, the
			// placeholder is skipped and the lowest real group is preselected.
			AccessGroupBox.SelectedItem = groupList.OrderBy(x => x.IntId).Skip(1).First();
		}

		// "Last" is always offered first. The filter drops empty names and a database "Last" so it
		// is not listed twice.
		var unitTypsList = new System.Collections.ObjectModel.ObservableCollection<string> { "Last" };
		try
		{
			foreach (var unitType in SutDbContext.Db.GetAllUnitTypes().Where(x => !x.IsEmpty() && x != "Last"))
			{
				unitTypsList.Add(unitType);
			}
		}
		catch { }

		UnitTypeBox.ItemsSource = unitTypsList;
	}

	private void Close(object sender, RoutedEventArgs e)
	{
		global::Shared.Messages.Impl.GTMessenger.Send(
			new global::Shared.Messages.GTShowFlyout(global::Shared.Messages.GTShowFlyout.GTFlyoutPosition.Top, false));
	}

	private void Create(object sender, RoutedEventArgs e)
	{
		global::Shared.Messages.Impl.GTMessenger.Send(
			new global::Shared.Messages.GTShowFlyout(global::Shared.Messages.GTShowFlyout.GTFlyoutPosition.Top, false));

		// An empty tag falls back to the raw name.
		string tag = TagTxt.Text.IsEmpty() ? NameTxT.Text : TagTxt.Text;
		var unit = SutDbContext.Db.CreateUnit(NameTxT.Text, CommentTxT.Text, UnitTypeBox.Text, tag);
		// A missing IntSysEnvId becomes -1, and the group is locked only when BlnLocked is Yes.
		var group = new global::Shared.ViewModel.GTConfigGroup(unit.IntId, unit.TxtUnitName, unit.TxtComment, unit.UnitTyp, unit.IntSysEnvId ?? -1, global::Shared.DB.Enums.GTConfigType.Unit, unit.BlnLocked == global::Shared.Enums.SUT.GTYesNo.Yes, tag, true);
		// Units of type "Last" go to the always-last list, and all others are attached at the
		// root.
		if (unit.UnitTyp == "Last")
		{
			SutDbContext.Db.AddAlwaysLastUnit(group);
		}
		else
		{
			SutDbContext.Db.AddUnitToRoot(group);
		}

		// The `as` cast yields null when the selected box item is not an access-group DTO.
		SutDbContext.Db.SaveAccessGroupForGroup(unit.IntId, AccessGroupBox.SelectionBoxItem as GARDENOR.Shared.DB.DTO.GTTblAccessGroupDto, global::Shared.DB.Enums.GTAccessGroupType.Unit);
		global::Shared.Messages.Impl.GTMessenger.Send(
					new global::Shared.Messages.GTConfigGroupChangedMessage(group, global::Shared.DB.Enums.GTAccessGroupType.Unit));
	}

	private void NameTxT_OnTextChanged(object sender, TextChangedEventArgs e)
	{
		if (_tagWasChanged)
		{
			return;
		}

		// For example, "Große Tür" becomes "Grosse_Tuer" before special characters are replaced
		// with '_' and the text is lowercased.
		TagTxt.Text = NameTxT.Text.Trim()
			.Replace("ä", "ae")
			.Replace("ö", "oe")
			.Replace("ü", "ue")
			.Replace("ß", "ss")
			.Replace(' ', '_')
			.RemoveSpecialCharactersWithReplace('_').ToLower();
	}

	/// <summary>
	/// Once set, this is never reset, so auto-derivation of the tag stops for the life of the view.
	/// </summary>
	private bool _tagWasChanged = false;
	private void TagTxt_OnKeyUp(object sender, KeyEventArgs e)
	{
		// Any key release sets this, even one that does not edit the text.
		_tagWasChanged = true;
	}
}
