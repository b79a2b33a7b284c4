/*
 * Folder-name constants for data, configuration, projects, units, users and similar areas.
 */
namespace Shared.Const;

public static class GTFolderConsts
{
    public const string AuthProvider = "auth_provider";
    public const string Configuration = "configuration";
    public const string Projects = "projects";
    public const string Data = "data";
    public const string Apps = "apps";
    public const string Units = "units";
    public const string Users = "users";
    public const string Standard = "standard";
    public const string Database = "database";
    /// <summary>
    /// The only value that is not plain lower case: it starts with an underscore and a capital
    /// letter.
    /// </summary>
    public const string Images = "_Images";
    public const string Software = "software";
    public const string Install = "install";
}
