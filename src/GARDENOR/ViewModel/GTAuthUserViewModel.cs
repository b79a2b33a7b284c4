using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Threading;
using Shared.DB.DTO;
using Shared.Extensions;
using Shared.Messages.Impl;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

namespace GARDENOR.ViewModel
{
  /// <summary>
  /// this entry is for the user selection in the groups
  /// </summary>
  /// <remarks>
  /// we need to request the users for group and also to limit the message to the selected
  /// role
  /// </remarks>
  public class GTAuthUserViewModel
    : GTContextBasedObservableCollection<GTSimpleGroupEntryDto>
  {
    private long _roleId;

    public void LoadAllUsers(long roleId, string groupName, long groupId)
    {
      //when a new role is selected, we want also to clear the list
      if (_roleId != roleId)
      {
        Clear();
        _roleId = roleId;
      }

      // The user lookup runs off the UI thread; FillList is dispatched back to it.
      Task.Run(() =>
      {
        var users = StarterContext.AuthProviderHandler
          .GetAllUsersForAuthGroup(groupName, groupId);

        FillList(users, roleId, groupName);
      });
    }

    [SuppressMessage("GTStyle", "SA1117:Parameters should be on same line or separate lines", Justification = "Ignored")]
    public void RemoveOldGroupName(
      long roleId,
      string groupName)
    {
      if (_roleId != roleId)
      {
        return;
      }

      var removeList = new List<GTSimpleGroupEntryDto>();
      // Contains is a substring match, so a group name inside a longer name also matches; the
      // exact split below only removes whole names.
      foreach (var user in this.Where(x => x.GroupName.Contains(groupName)))
      {
        var groups = user.GroupName
          .Split('|')
          .Select(x => x.Trim())
          .ToList();

        groups.Remove(groupName);

        // Names are stored joined as "a | b"; after removing "a" the value becomes "b", and a user
        // left with no group is dropped.
        user.GroupName = string.Join(" | ", groups);
        if (user.GroupName.IsEmpty())
        {
          removeList.Add(user);
        }
      }

      foreach (var rem in removeList)
      {
        this.Remove(rem);
      }
    }

    public void Reset()
    {
      _roleId = 0;
      Clear();
    }

    [Dispatched]
    private void FillList(
      IEnumerable<GTSimpleGroupEntryDto> entries,
      long roleId,
      string groupName)
    {
      //we also have the problem, that it is possible, that the GTWindowsUser are
      //faster finished
      if (_roleId != roleId)
      {
        return;
      }

      foreach (var entry in entries)
      {
        try
        {
          //the entry is already present
          var item = this.First(x => string.Equals(x.Name, entry.Name, StringComparison.OrdinalIgnoreCase));
          var gr = item.GroupName
            .Split('|')
            .Select(x => x.Trim()).ToArray();

          if (!gr.Contains(groupName))
          {
            //we have to add the group name, which is not 100% perfect, when the user
            //enters two groups with the same ame
            item.GroupName += $" | {groupName}";
          }
        }
        catch
        {
          //the item was not found
          entry.GroupId = roleId;
          entry.GroupName = groupName;
          Add(entry);
        }
      }
    }
  }
}
