using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.Auth;
using GARDENOR.Messages;
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Threading;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Messages.Impl;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace GARDENOR.ViewModel
{
  /// <summary>
  /// view model for the list of auth groups which are added to the selected role
  /// </summary>
  public class GTAuthGroupEntryViewModel
    : GTContextBasedObservableCollection<GTAuthGroupViewModel>
  {
    private ObservableCollection<GTSimpleAuthGroupDto> _allGroups;
    private long _roleId;

    public ObservableCollection<GTSimpleAuthGroupDto> GroupList
    {
      get
      {
        // Built fresh on every read, so it always excludes groups already linked to a row; an
        // empty placeholder row has IntId 0 and only hides a group whose IntId is 0. Throws if
        // read before FetchAllGroups has run.
        return new ObservableCollection<GTSimpleAuthGroupDto>(_allGroups.Where(x => this.All(y => y.Dto?.IntId != x.IntId)));
      }
    }

    /// <summary>
    /// we are only interested in the ViewModel during the auth tab creation
    /// because the interaction will be done in this model
    /// </summary>
    public GTAuthUserViewModel UserViewModel { get; set; }

    public GTAuthGroupEntryViewModel()
    {
      GTMessenger.Register<GTCustomAuthGroupChangedMessage>(this, OnSelectedGroupChanged);
      GTMessenger.Register<GTReloadCustomAuthGroupsMessage>(this, ReloadGroups);
    }

    /// <summary>
    /// Rebuilds the list for one role: linked groups first, then one empty placeholder row at the
    /// end for picking the next group.
    /// </summary>
    public void Fetch(long roleId, bool editable)
    {
      _roleId = roleId;
      //we can only interact with users, when the user is an operator or higher
      UserViewModel = editable
        ? Ioc.Default.GetService<GTAuthUserViewModel>()
        : new GTAuthUserViewModel();

      // Clears users left from the previously selected role, so users of two roles never mix.
      UserViewModel?.Reset();

      //to be sure that a new list is created
      this.Clear();

      FetchAllGroups();

      //there could be none yet
      var groups = StarterContext.AuthProviderHandler.GetAuthGroups(roleId);
      foreach (var group in groups)
      {
        Add(new(group, roleId));
        // Each linked group adds its users to the shared user list for this role.
        UserViewModel?.LoadAllUsers(roleId, group.GroupName, group.IntId);
      }

      // The trailing blank row is what the user fills to link another group.
      Add(new(new(), roleId));
    }

    public void FetchAllGroups()
    {
      var groups = SutDbContext.Db
        .GetCache<GTShadowCustomGroupEntity>()
        .Select(g => new GTSimpleAuthGroupDto
        {
          Comment = g.Description,
          GroupName = g.Name,
          IntId = g.IntId,
          Locked = g.Locked == GTYesNo.Yes,
          StringId = g.Id
        })
        .ToList();

      _allGroups = new(groups);
    }

    /// <summary>
    /// user has clicked the remove button
    /// </summary>
    /// <param name="id"></param>
    public void OnRemove(long id, bool editable)
    {
      var item = this.FirstOrDefault(x => x.Dto?.IntId == id);
      if (item == null)
      {
        return;
      }

      // Refetches afterwards instead of removing the single row, so the placeholder row and the
      // user list stay consistent.
      StarterContext.AuthProviderHandler.RemoveAuthGroupFromRole(id, item.RoleId);

      Fetch(item.RoleId, editable);
    }

    /// <summary>
    /// when we attach an auth group to a role and this group is not persistent,
    /// then we can remove it from the auth group assignment
    /// </summary>
    private void OnSelectedGroupChanged(object recipient, GTCustomAuthGroupChangedMessage message)
    {
      if (message == null)
      {
        return;
      }

      if (message.OldGroupId == 0)
      {
        //only add a new one when not present
        if (this.Count(x => (x.Dto == null || x.Dto?.IntId == 0) && x.RoleId == message.RoleId) > 1)
        {
          return;
        }

        //now add another one
        Add(new(new(), message.RoleId));
      }
      else
      {
        //remove old entry from database
        StarterContext.AuthProviderHandler.RemoveAuthGroupAssoc(message.OldGroupId, message.RoleId);
      }
    }

    /// <summary>
    /// Runs on the UI thread because Fetch changes the bound collection.
    /// </summary>
    [Dispatched]
    [SuppressMessage("GTStyle", "SA1117:Parameters should be on same line or separate lines", Justification = "Ignored")]
    private void ReloadGroups(
      object recipient,
      GTReloadCustomAuthGroupsMessage message)
      //because the fetch method is not part of a message
      => Fetch(_roleId, true);
  }
}
