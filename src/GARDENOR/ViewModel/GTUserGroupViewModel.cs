/*
 * Holds bindable lists of project and user or computer entries, filled from database queries and
 * kept in step with edits. Each load clears the collection and refills it, so a list shows only
 * its latest query. Instance methods use the inherited SutDbContext, while the static add methods
 * use the lazily loaded context from GTContextProvider. Remove, delete and save find entries by Id
 * in the loaded list, so a load must run first.
 */
using GARDENOR.Context;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DB.Model;
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.DB.Model;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace GARDENOR.ViewModel
{
	public class GTGroupViewModel : ObservableCollection<GTProjectGroup>
	{
	}
	#region Entry View Models
	public class GTProjectGroupEntryViewModel : GTContextBasedObservableCollection<GTSimpleProjectDto>
	{
		public void LoadAllProjectsNotInGrouping(GTProjectGroupingDto group)
		{
			var projects = SutDbContext.Db.GetProjectsForCustomGroupAsSimpleGroup(group.IntId);
			FillList(projects);
		}

		/// <summary>
		/// Static and touches only the database, so this collection keeps its old contents until a
		/// load runs again.
		/// </summary>
		public static void OnAddProjectToGrouping(long id, GTProjectType projectType, GTProjectGroupingDto group)
		{
			GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.AddProjectToGrouping(id, projectType, group);
		}

		#region Private
		void FillList(IEnumerable<GTSimpleProjectDto> entries)
		{
			this.Clear();
			foreach (GTSimpleProjectDto entry in entries)
			{
				this.Add(entry);
			}
		}
		#endregion
	}

	public class GTUserGroupEntryViewModel : GTContextBasedObservableCollection<GTSimpleGroupEntryDto>
	{
		public void LoadAllNamedComputerNotInGroup(long groupId)
		{
			var computers = SutDbContext.Db.GetAllNamedComputerNotInGroupAsList(groupId);
			FillList(computers);
		}

		public void LoadAllNamedUsersNotInGroup(long groupId)
		{
			var users = SutDbContext.Db.GetAllNamedUsersNotInGroupAsList(groupId);
			FillList(users);
		}

		public void LoadAllUsers(bool addEmpty)
		{
			var users = SutDbContext.Db.GetAllUsersAsList();
			FillList(users);
			// Appended after FillList so the clear does not drop it; the blank entry carries Id
			// -1.
			if(addEmpty) this.Add(new GTSimpleGroupEntryDto("", GTGroupType.User, -1));
		}

		public static void OnAddNamedComputerToGroup(long id, long groupId)
		{
			GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.AddNamedComputerToGroup(id, groupId);
		}

		public static void OnAddNamedUserToGroup(long id, long groupId)
		{
			GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.AddNamedUserToGroup(id, groupId);
		}

		public void OnRemoveUserFromGroup(long uid, long rid, GTAccessGroupType type)
		{
			// Only the Role type removes anything in the database; for other types only the list
			// entry goes.
			if (type == GTAccessGroupType.Role)
			{
				SutDbContext.Db.RemoveUserFromRole(uid, rid);
			}
			// First throws if uid is not loaded; for roles this happens after the database removal
			// has already run.
			var entry = this.First(x => x.Id == uid);
			this.Remove(entry);
		}

		internal void FetchNamedUserGroupsEntries(long id)
		{
			var computers = SutDbContext.Db.GetNamedUserGroupsEntriesAsList(id);
			FillList(computers);
		}

		internal void FetchUnitEntries(long id)
		{
			var computers = SutDbContext.Db.GetAllUsersNotInUnitAsList();
			FillList(computers);
		}

		internal void OnDelete(long id)
		{
			// Looking the entry up first means an unknown id throws before the user is deleted
			// from the database.
			var entry = this.First(x => x.Id == id);
			SutDbContext.Db.DeleteUser(id);
			this.Remove(entry);
		}

		internal GTSimpleGroupEntryDto OnSave(long id)
		{
			GTSimpleGroupEntryDto entry = this.First(x => x.Id == id);
			entry = SutDbContext.Db.SaveUser(entry);
			entry.UpdateUser();
			// Id 0 marks the unsaved new-user row; after saving it, a fresh blank row with Id 0 is
			// appended.
			if(id == 0)
				this.Add(new GTSimpleGroupEntryDto("", GTGroupType.User, 0));

			return entry;
		}

		#region Private
		/// <summary>
		/// Entries from an earlier load never mix with new ones; a null sequence throws after the
		/// clear, leaving the list empty.
		/// </summary>
		void FillList(IEnumerable<GTSimpleGroupEntryDto> entries)
		{
			this.Clear();
			foreach (GTSimpleGroupEntryDto entry in entries)
			{
				this.Add(entry);
			}
		}
		#endregion
	}

	//USer Groups
	public class GTUserGroupPrjEntryViewModel : GTUserGroupEntryViewModel
	{

	}

	public class GTUserGroupRightEntryViewModel : GTUserGroupEntryViewModel
	{
		public void DeleteUserFomGroup(long userId, long groupId)
		{
			// Changes only the database; the entry stays in this collection.
			SutDbContext.Db.RemoveUserFromRightGroup(userId, groupId);
		}
	}
	#endregion
}
