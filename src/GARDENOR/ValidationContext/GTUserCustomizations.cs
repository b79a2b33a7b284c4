/*
 * Passes customization, custom-project and favourite calls through to the shared GTFavDb. Only
 * adding or removing a customization also sends GTCustomizationsChangedMessage, so listeners hear
 * about key/value changes but not about custom project or favourite changes.
 */
using GARDENOR.Messages;
using GARDENOR.Shared.Config;
using GARDENOR.Shared.DApp.Generic;
using Shared.DB.Model;
using Shared.Messages.Impl;

namespace GARDENOR.ValidationContext;

/// <summary>
/// The user's project customizations, custom projects and favourites, kept in fav.db.
/// </summary>
public class GTUserCustomizations
{
    /// <summary>
    /// The property reads GTFavDb.Instance on every access, so each call uses whatever instance is
    /// current at that moment.
    /// </summary>
    private static GTFavDb Db => GTFavDb.Instance;

    public void AddUserCustomization(long pid, GTProjectType type, string key, string value)
    {
        // The write runs before the message is sent, so handlers that read back see the new value.
        Db.AddToCustomContext(pid, type, key, value);
        GTMessenger.Send(new GTCustomizationsChangedMessage());
    }

    public void RemoveUserCustomization(long pid, GTProjectType type, string key)
    {
        Db.RemoveUserCustomization(pid, type, key);
        GTMessenger.Send(new GTCustomizationsChangedMessage());
    }

    /// <summary>
    /// Loads every customization of the project and returns the first one whose key matches by
    /// ordinal, case-sensitive comparison, or null if none matches.
    /// </summary>
    public GTTblProjectCustom GetUserCustomization(long pid, GTProjectType type, string key) => Db.GetCustomizations(pid, type).FirstOrDefault(x => x.Key == key);

    public List<GTTblProjectCustom> GetCustomizations(long pid, GTProjectType type) => Db.GetCustomizations(pid, type);

    public List<GTCustomProject> GetCustomProjects(long pid, GTProjectType type) => Db.GetCustomProjects(pid, type);

    public long GetBasePrjId(long customPid) => Db.GetBasePrjId(customPid);

    public long SaveAsCustomProject(long pid, GTProjectType type, string name) => Db.SaveAsCustomProject(pid, type, name);

    public void SaveCustomProjectName(long customPid, string name) => Db.SaveCustomProjectName(customPid, name);

    public void DeleteCustomProject(long customPid) => Db.DeleteCustomPrj(customPid);

    public void SaveAsFav(long pid, GTProjectType type) => Db.SaveAsFav(pid, type);

    public void RemoveFav(long pid, GTProjectType type) => Db.RemoveFav(pid, type);

    public GTTblFavProjects GetFav(long pid, GTProjectType type) => Db.GetFav(pid, type);

    public List<GTTblFavProjects> GetFavs() => Db.GetFavs();

    public void SaveFavPos(List<GTCustomProjectGroupAssocEntity> items) => Db.SaveFavPos(items);
}
