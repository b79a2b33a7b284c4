/*
 * Holds one group's sixteen boolean rights for binding, loading them from the database and writing
 * changes back one right at a time. The constructor subscribes to GTCurrentGroupChanged, so each
 * such message reloads the rights through Fetch for the new group id. Fetch clears _init, resets
 * every right to false, applies the stored rows by numeric right id, and then sets _init again.
 * While _init is false, ChangeSetting does nothing. This keeps the loading assignments from being
 * written back to the database.
 */
using PostSharp.Patterns.Model;

using Shared.ViewModel;

using CommunityToolkit.Mvvm.Messaging;

using GARDENOR.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.ViewModel;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTRoleRightViewModel : GTBindableBase
{
    /// <summary>
    /// Each GTCurrentGroupChanged message calls OnGroupChanged, so the shown rights follow the
    /// current group without the caller invoking Fetch.
    /// </summary>
    public GTRoleRightViewModel() => GTMessenger.Register<GTCurrentGroupChanged>(this, OnGroupChanged);

    /// <summary>
    /// Each right property matches one numeric right id, and Fetch and ChangeSetting must use the
    /// same id: for example, CanBorrowLicenses is id 4 in both, and ProjectConfigRight is id 0.
    /// </summary>
    public bool CanBorrowLicenses { get; set; }
    public bool CanDisableConfigs { get; set; }
    public bool CanDisableUserConfigs { get; set; }
    public bool CanOpenConfigs { get; set; }
    public bool CanSavePrivateConfigs { get; set; }
    public bool CanSeeAnalyze { get; set; }
    public bool CanSeeAutoProjects { get; set; }
    public bool CanSeeConfigs { get; set; }
    public bool CanSeeCustomizationUi { get; set; }
    public bool CanSeeLicenses { get; set; }
    public bool CanSeeProjectInformation { get; set; }
    public bool CanSeeProjectInformationTab { get; set; }
    public bool CanWorkOnServerRight { get; set; }

    public override string Error { get; }

    public bool GtfcAdminRight { get; set; }
    /// <summary>
    /// Returns an empty string for every column name, so no property ever reports a validation
    /// message.
    /// </summary>
    public override string this[string columnName] => string.Empty;
    public bool PauseSyncRight { get; set; }
    public bool ProjectConfigRight { get; set; }

    /// <summary>
    /// Persists the right named by propertyName for _groupId, using the same id table as Fetch.
    /// Names that match no case, and every call made while _init is false, cause no database write.
    /// </summary>
    protected override void ChangeSetting(string propertyName)
    {
        if (_init)
        {
            switch (propertyName)
            {
                case nameof(ProjectConfigRight):
                    SutDbContext.Db.ModifyGroupRightRight(_groupId, 0, ProjectConfigRight);
                    break;
                case nameof(PauseSyncRight):
                    SutDbContext.Db.ModifyGroupRightRight(_groupId, 1, PauseSyncRight);
                    break;
                case nameof(GtfcAdminRight):
                    SutDbContext.Db.ModifyGroupRightRight(_groupId, 2, GtfcAdminRight);
                    break;
                case nameof(CanWorkOnServerRight):
                    SutDbContext.Db.ModifyGroupRightRight(_groupId, 3, CanWorkOnServerRight);
                    break;
                case nameof(CanBorrowLicenses):
                    SutDbContext.Db.ModifyGroupRightRight(_groupId, 4, CanBorrowLicenses);
                    break;
                case nameof(CanSeeConfigs):
                    SutDbContext.Db.ModifyGroupRightRight(_groupId, 5, CanSeeConfigs);
                    break;
                case nameof(CanDisableConfigs):
                // Both disable flags share one case that writes ids 6 and 7 together. Changing
                // either flag also rewrites the other flag's current value.
                case nameof(CanDisableUserConfigs):
                    SutDbContext.Db.ModifyGroupRightRight(_groupId, 6, CanDisableConfigs);
                    SutDbContext.Db.ModifyGroupRightRight(_groupId, 7, CanDisableUserConfigs);
                    break;
                case nameof(CanSeeLicenses):
                    SutDbContext.Db.ModifyGroupRightRight(_groupId, 8, CanSeeLicenses);
                    break;
                case nameof(CanSeeAutoProjects):
                    SutDbContext.Db.ModifyGroupRightRight(_groupId, 9, CanSeeAutoProjects);
                    break;
                case nameof(CanSeeAnalyze):
                    SutDbContext.Db.ModifyGroupRightRight(_groupId, 10, CanSeeAnalyze);
                    break;
                case nameof(CanSeeCustomizationUi):
                    SutDbContext.Db.ModifyGroupRightRight(_groupId, 11, CanSeeCustomizationUi);
                    break;
                case nameof(CanSeeProjectInformation):
                    SutDbContext.Db.ModifyGroupRightRight(_groupId, 12, CanSeeProjectInformation);
                    break;
                case nameof(CanSeeProjectInformationTab):
                    SutDbContext.Db.ModifyGroupRightRight(_groupId, 13, CanSeeProjectInformationTab);
                    break;
                case nameof(CanOpenConfigs):
                    SutDbContext.Db.ModifyGroupRightRight(_groupId, 14, CanOpenConfigs);
                    break;
                case nameof(CanSavePrivateConfigs):
                    SutDbContext.Db.ModifyGroupRightRight(_groupId, 15, CanSavePrivateConfigs);
                    break;

            }
        }
    }

    /// <summary>
    /// Holds the group whose rights are shown and written, and only Fetch sets it. Before the first
    /// Fetch, _init is false, so no write can use the default id of 0.
    /// </summary>
    long _groupId;
    bool _init;

    public void Fetch(long groupId)
    {
        // Clearing _init first stops the resets and loaded values below from being sent back
        // through ChangeSetting.
        _init = false;
        this._groupId = groupId;
        var rights = SutDbContext.Db.GetRightGroupRights(groupId);
        // Resetting to false makes any right without a stored row read as not granted. It also
        // keeps values from the previously loaded group from carrying over.
        this.ProjectConfigRight = false;
        this.PauseSyncRight = false;
        this.GtfcAdminRight = false;
        this.CanWorkOnServerRight = false;
        this.CanBorrowLicenses = false;
        this.CanSeeConfigs = false;
        this.CanDisableConfigs = false;
        this.CanDisableUserConfigs = false;
        this.CanSeeLicenses = false;
        this.CanSeeAutoProjects = false;
        this.CanSeeAnalyze = false;
        this.CanSeeCustomizationUi = false;
        this.CanSeeProjectInformation = false;
        this.CanSeeProjectInformationTab = false;
        this.CanOpenConfigs = false;
        this.CanSavePrivateConfigs = false;

        foreach (var right in rights)
        {
            // Ids outside 0–15 match no case and are skipped. If two rows share an id, the later
            // row's value wins.
            var type = right.RightId;
            switch (type)
            {
                case 0:
                    this.ProjectConfigRight = right.TxtValue;
                    break;
                case 1:
                    this.PauseSyncRight = right.TxtValue;
                    break;
                case 2:
                    this.GtfcAdminRight = right.TxtValue;
                    break;
                case 3:
                    this.CanWorkOnServerRight = right.TxtValue;
                    break;
                case 4:
                    this.CanBorrowLicenses = right.TxtValue;
                    break;
                case 5:
                    this.CanSeeConfigs = right.TxtValue;
                    break;
                case 6:
                    // Ids 6 and 7 are loaded separately, even though ChangeSetting always saves
                    // them together.
                    this.CanDisableConfigs = right.TxtValue;
                    break;
                case 7:
                    this.CanDisableUserConfigs = right.TxtValue;
                    break;
                case 8:
                    this.CanSeeLicenses = right.TxtValue;
                    break;
                case 9:
                    this.CanSeeAutoProjects = right.TxtValue;
                    break;
                case 10:
                    this.CanSeeAnalyze = right.TxtValue;
                    break;
                case 11:
                    this.CanSeeCustomizationUi = right.TxtValue;
                    break;
                case 12:
                    this.CanSeeProjectInformation = right.TxtValue;
                    break;
                case 13:
                    this.CanSeeProjectInformationTab = right.TxtValue;
                    break;

                case 14:
                    this.CanOpenConfigs = right.TxtValue;
                    break;
                case 15:
                    this.CanSavePrivateConfigs = right.TxtValue;
                    break;
            }
        }
        // Writes are re-enabled only after every row has been applied. If GetRightGroupRights
        // throws, _init stays false, and later property changes are not saved.
        _init = true;
    }

    /// <summary>
    /// The recipient argument is not used; only the message's GroupId is passed to Fetch.
    /// </summary>
    void OnGroupChanged(object recipient, GTCurrentGroupChanged message)
    {
        Fetch(message.GroupId);
    }
}
