/*
 * Holds one user or computer entry of a group list, with its name, aliases and account flags, and
 * recomputes DisplayName whenever Name or an alias changes through its setter. Validation runs in
 * two places: the string indexer returns a translated message for the "Name" column, and
 * ChangeSetting sets IsValid. Both first check for an empty name and then ask SutDbContext.Db
 * whether the name is already taken for the entry's Type. A parameterized command fills Name or
 * Alias from the current user name or the machine name. UpdateUser resolves a per-user directory
 * and picks an image file from it.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.ViewModel;
using NLog;
using PostSharp.Patterns.Model;
using PostSharp.Aspects;
using Shared.DB.DTO;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Util;
using Shared.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Shared.DB;

namespace GARDENOR.Shared.DB.DTO;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTSimpleGroupEntryDto : GTBindableBase
{

    private string _alias;
    private string _aliasLong;

    private string _aliasShort;

    private string _name;

    private ICommand _textBoxButtonCmdWithParameter;

    /// <summary>
    /// Short form with all text fields empty, flags false and Id 0, so ChangeSetting and CheckName
    /// treat the entry as new.
    /// </summary>
    public GTSimpleGroupEntryDto(string name, GTGroupType type, long groupId)
        : this(name, "", "", "", "", "", false, false, type, 0, groupId, "")
    {
    }

    public GTSimpleGroupEntryDto(string name, string alias, string aliasShort, string aliasLong, string comment, string email,
        bool locked, bool isGardenorAdmin, GTGroupType type, long id = 0, long groupId = -1, string groupName = "")
    {
        // Backing fields are assigned directly, so SetProperty does not run during construction;
        // CalcDisplayName at the end computes DisplayName once from the final values.
        _name = name;
        _alias = alias;
        _aliasShort = aliasShort;
        _aliasLong = aliasLong;
        Comment = comment;
        Email = email;
        Locked = locked;
        IsGardenorAdmin = isGardenorAdmin;
        Type = type;
        Id = id;
        GroupId = groupId;
        GroupName = groupName;
        CalcDisplayName();
    }

    public string Alias
    {
        get => _alias;
        set
        {
            // The field is stored before CalcDisplayName runs, so DisplayName is derived from the
            // new value.
            SetProperty(ref _alias, value);
            CalcDisplayName();
        }
    }

    /// <summary>
    ///   Replaces DisplayName, if there is one.
    /// </summary>
    public string AliasLong
    {
        get => _aliasLong;
        set
        {
            SetProperty(ref _aliasLong, value);
            CalcDisplayName();
        }
    }

    /// <summary>
    ///   The short alias of a user
    /// </summary>
    public string AliasShort
    {
        get => _aliasShort;
        set
        {
            SetProperty(ref _aliasShort, value);
            CalcDisplayName();
        }
    }

    public string Comment { get; set; }

    public string DisplayName { get; set; }

    public string Email { get; set; }

    public override string Error => string.Empty;
    public long GroupId { get; set; }
    public string GroupName { get; set; }
    public long Id { get; set; }
    public bool IsGardenorAdmin { get; set; }
    public bool IsSelected { get; set; } = false;

    public override string this[string columnName]
    {
        get
        {
            // Only Name is validated; null for any other column means no error.
            if (columnName != "Name")
            {
                return null;
            }

            // For an empty name, CheckName decides whether the emptiness counts as an error.
            if (Name.IsEmpty())
            {
                return CheckName();
            }

            switch (Type)
            {
                case GTGroupType.AllUsers:
                case GTGroupType.User:
                    // Unlike ChangeSetting, this duplicate check does not depend on Id being 0;
                    // AllUsers is checked the same way as User.
                    if ( SutDbContext.Db.UsernameExists(Id, Name))
                    {
                        return GTLangUtil.GetTranslation("Validation_User_Already_Exists");
                    }

                    break;
                case GTGroupType.Computer:
                    if(SutDbContext.Db.ComputerNameExists(Id, Name))
                    {
                        return GTLangUtil.GetTranslation("Validation_Cmp_Already_Exists");
                    }
                    break;
            }

            return null;
        }
    }

    public bool Locked { get; set; }

    public string Name
    {
        get => _name;
        set
        {
            SetProperty(ref _name, value);
            CalcDisplayName();
        }
    }

    public string ServerUserDir { get; set; }

    public ICommand TextBoxButtonCmdWithParameter
    {
        get
        {
            if (_textBoxButtonCmdWithParameter == null)
            {
                // Built lazily on the first get and then reused for every later call.
                _textBoxButtonCmdWithParameter = new GTSimpleCommand
                {
                    CanExecuteDelegate = _ => true,
                    ExecuteDelegate = x =>
                    {
                        var p = x as string;

                        // A null or non-string parameter leaves the entry unchanged.
                        if (p == null)
                        {
                            return;
                        }

                        switch (Type)
                        {
                            case GTGroupType.User:
                            case GTGroupType.AllUsers:
                                // The parameter "Alias" fills Alias; any other string fills Name.
                                // Both get the current user name, and then OnSave(Id) runs if the
                                // view model is registered. The Computer case ignores the
                                // parameter and does not call OnSave. Other types do nothing.
                                if (p == "Alias")
                                {
                                    Alias = GTAppUtil.GetUserName();
                                }
                                else
                                {
                                    Name = GTAppUtil.GetUserName();
                                }
                                Ioc.Default.GetService<GTUserGroupEntryViewModel>()?.OnSave(Id);
                                break;
                            case GTGroupType.Computer:
                                Name = System.Environment.MachineName;
                                break;
                        }
                        
                    }
                };
            }

            return _textBoxButtonCmdWithParameter;
        }
    }

    public GTGroupType Type { get; }

    public ObservableCollection<GTUserRightGroupDto> UserGroupsViewModel { get; set; }

    public string UserImage { get; set; }

    protected override void ChangeSetting(string propertyName)
    {
        if (propertyName == "isValid")
        {
            return;
        }

        if (Name.IsEmpty())
        {
            IsValid = false;
            return;
        }

        switch (Type)
        {
            case GTGroupType.AllUsers:
            case GTGroupType.User:
                // The duplicate lookup runs only for new entries (Id 0). An existing entry with
                // any non-empty name is valid here, even though the indexer may still show a
                // duplicate message for it.
                if (Id == 0 && SutDbContext.Db.UsernameExists(Id, Name))
                {
                    IsValid = false;
                    return;
                }
                break;
            case GTGroupType.Computer:
                if(Id == 0 && SutDbContext.Db.ComputerNameExists(Id, Name))
                {
                    IsValid = false;
                    return;
                }
                break;
        }

        IsValid = true;
    }

    public GTSimpleGroupEntryDto Clone()
    {
        // The copy is shallow: it shares UserGroupsViewModel and the cached command. That
        // command's delegate is bound to the original instance, so running it through the clone
        // changes the original.
        return (GTSimpleGroupEntryDto)MemberwiseClone();
    }

    public void UpdateUser()
    {
        var userFolder = GTAppUtil.GetUserFolder();

        try
        {
            // First throws when no server has IsMain set; the catch then falls back to the local
            // user folder. A null server list leaves baseDir null and keeps the local folder.
            var baseDir = SyncContext.GetSyncServer?.First(x => x.IsMain).TxtPath;
            if (baseDir != null && (SyncContext.GetSyncServer?.First(x => x.IsMain).Active == GTYesNo.Yes))
            {
                // The main server's TxtPath is combined with the app system, and the result is
                // passed to GetUserData.
                userFolder = GTAppUtil.GetUserData(GTFileUtil.PathCombine(
                    SyncContext.GetSyncServer
                        .First(x => x.IsMain).TxtPath,
                    GTAppUtil.GetAppSystem()));
            }
        }
        catch
        {
            userFolder = GTAppUtil.GetUserFolder();
        }

        // The user directory is the parent of the resolved folder combined with the lowercased
        // name, so Name "Anna" gives a directory ending in "anna".
        string basePath = GTPathUtil.GetParentDirectory(userFolder) ?? String.Empty;
        var userName = Name.ToLower();
        ServerUserDir = GTFileUtil.PathCombine(basePath, userName);

        // The svg check comes first, but a png, jpg or gif found later overwrites it, giving the
        // precedence png, jpg, gif, svg. If no file exists, UserImage keeps its previous value.
        if (!userName.IsEmpty() && File.Exists(GTFileUtil.PathCombine(ServerUserDir, userName + ".svg")))
        {
            UserImage = GTFileUtil.PathCombine(ServerUserDir, userName + ".svg");
        }

        if (!userName.IsEmpty() && File.Exists(GTFileUtil.PathCombine(ServerUserDir, userName + ".png")))
        {
            UserImage = GTFileUtil.PathCombine(ServerUserDir, userName + ".png");
        }
        else if (!userName.IsEmpty() && File.Exists(GTFileUtil.PathCombine(ServerUserDir, userName + ".jpg")))
        {
            UserImage = GTFileUtil.PathCombine(ServerUserDir, userName + ".jpg");
        }
        else if (!userName.IsEmpty() && File.Exists(GTFileUtil.PathCombine(ServerUserDir, userName + ".gif")))
        {
            UserImage = GTFileUtil.PathCombine(ServerUserDir, userName + ".gif");
        }

        // Each call replaces the collection with a new empty one.
        UserGroupsViewModel = new ObservableCollection<GTUserRightGroupDto>();
    }

    private void CalcDisplayName()
    {
        // For example, Name "jdoe" with empty aliases gives "jdoe". Alias "JD" gives "JD".
        // AliasLong "John Doe" gives "John Doe" whatever Alias is. AliasShort is not used.
        var name = Alias.IsEmpty() ? Name : Alias;
        DisplayName = AliasLong.IsEmpty() ? name : AliasLong;
    }

    private string CheckName()
    {
        // An existing entry with an empty name is always an error. A new entry is flagged only if
        // another field is filled, so a completely blank new row returns null.
        if (Id != 0)
        {
            return GTLangUtil.GetTranslation("Validation_Required");
        }

        if (!Alias.IsEmpty() || IsGardenorAdmin || !Comment.IsEmpty() || !Email.IsEmpty() || Locked)
        {
            return GTLangUtil.GetTranslation("Validation_Required");
        }

        return null;
    }
}
