/*
 * Resolves an installation's folder layout from one root directory and caches it. The root is
 * found by walking up from the running executable until a folder contains software\GARDENOR.exe or
 * GTSA.exe. The app system name is the root's last path segment. Most getters join that root with
 * an application folder and fixed subfolder names. The remote variants insert the app system name
 * so the same layout can be addressed under a sync server directory. Setters for user name, home
 * and AppData also export their values as process environment variables, and the getters prefer
 * those overrides to the OS defaults.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using NLog;
using Shared.DB.DTO;
using Shared.Extensions;
using Shared.i18n;

namespace Shared.Util;

public static class GTAppUtil
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(GTAppUtil).ToString());
    
    public const string GT = "GENIUS_TOOLS";
    public const string Gardenor = "GARDENOR";
    public const string Galrora = "GALRORA";
    private const string ExportDll = "exportToSQLite.exe";
    private const string AllUsers = "allusers";
    private const string DefaultDatabase = "sut.db";
    private const string Executable = "GARDENOR.exe";
    private const string ExitLogger = "exitLogger";
    private const string GlobalizeDir = "i18N";
    private const string ServerOnly = "serveronly";
    private const string TempSubFolder = "gardenor";
    private const string UserData = "userdata";
    private const string InstallDepot = "installdepot";
    private const string DataLib = "datalib";
    private const string MessageFolder = "_Information";
    private const string Users = "users";
    /// <summary>
    /// _appSystem and _rootDir are filled lazily and never reset, so the first resolved value lasts
    /// for the process; the other three fields hold overrides from the setters.
    /// </summary>
    private static string _appSystem;
    private static string _rootDir;
    private static string _userHome;
    private static string _userName;
    private static string _appData;

    public static string AppName => "GENIUS TOOLS Starter " + GetAppSystemCapitalized();

    /// <summary>
    /// Promotes staged images for several base paths. These are
    /// root/userdata/&lt;user&gt;/&lt;user&gt;, root/_Images/&lt;app system&gt;, one base per file
    /// in configuration/_Images (its name minus the last extension), and each unit's
    /// _Images/&lt;unit folder name&gt;. Configuration and unit bases are processed in parallel,
    /// and any failure within a base is swallowed by CheckNewImages.
    /// </summary>
    public static void CheckNewUserOrEnvImages(string applicationFolder)
    {
        CheckNewImages(GTFileUtil.PathCombine(GetUserData(), GetUserName()));
        CheckNewImages(GTFileUtil.PathCombine(GetRootDir(), "_Images", GetAppSystem()));
        string configImages = GTFileUtil.PathCombine(GetRootDir(), "configuration", "_Images");
        if (GTFileUtil.DirectoryExists(configImages))
            Parallel.ForEach(Directory.GetFiles(configImages),
                file => { CheckNewImages(GTFileUtil.PathCombine(GetRootDir(), "configuration", "_Images", Path.GetFileNameWithoutExtension(file))); });
        // Returning here only skips unit images, which are the last step.
        string unitsFolder = GetUnitsFolder(applicationFolder);
        if (!GTFileUtil.DirectoryExists(unitsFolder))
            return;
        Parallel.ForEach(Directory.EnumerateDirectories(unitsFolder),
            dir => { CheckNewImages(GTFileUtil.PathCombine(dir, "_Images", Path.GetFileName(dir))); });
    }

    /// <summary>
    /// Any exception while resolving the root or combining the path yields an empty string instead
    /// of propagating.
    /// </summary>
    public static string GetAppsFolder(string applicationFolder)
    {
        try
        {
            return GTFileUtil.PathCombine(GetRootDir(), applicationFolder, "apps");
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// For root C:\Tools\plant1 this gives plant1; the value is cached after the first call.
    /// </summary>
    public static string GetAppSystem() => _appSystem ??= Path.GetFileName(GetRootDir());

    /// <summary>
    /// Only the first character is upper-cased, so plant1 becomes Plant1; an empty or missing name
    /// throws inside the try and yields an empty string.
    /// </summary>
    public static string GetAppSystemCapitalized()
    {
        try
        {
            char upperStr = GetAppSystem()[0];
            return (upperStr.ToString().ToUpper() + GetAppSystem().Substring(1)).Trim();
        }
        catch
        {
            return "";
        }
    }

    /// <summary>
    /// Tries svg, then png, then jpg named after the app system in root/_Images and returns the
    /// first that exists. Returns empty when none exists, which the two Visibility helpers rely on.
    /// </summary>
    public static string GetAppSystemImage()
    {
        string svgImg = GTFileUtil.PathCombine(GetRootDir(), "_Images", GetAppSystem() + ".svg");
        if (File.Exists(svgImg))
            return svgImg;
        string pngImg = GTFileUtil.PathCombine(GetRootDir(), "_Images", GetAppSystem() + ".png");
        if (File.Exists(pngImg))
            return pngImg;
        string jpgImg = GTFileUtil.PathCombine(GetRootDir(), "_Images", GetAppSystem() + ".jpg");
        return File.Exists(jpgImg) ? jpgImg : string.Empty;
    }

    public static string GetAuthProviderFolder()
    {
        return GTFileUtil.PathCombine(GetRootDir(), "auth_provider");
    }
    
    public static string GetConfigEditor()
    {
        return GTFileUtil.PathCombine(GetRootDir(), "tools", "config-editor", "GTConfigEditor.exe");
    }

    public static string GetCurrentUserFolder(string applicationFolder) => GetCurrentUserFolder(GetRootDir(), applicationFolder);

    /// <summary>
    /// Layout is &lt;root&gt;/&lt;applicationFolder&gt;/configuration/users/&lt;user name&gt;,
    /// using the user name override when one is set.
    /// </summary>
    public static string GetCurrentUserFolder(string rootDir, string applicationFolder) => GTFileUtil.PathCombine(rootDir, applicationFolder, "configuration", Users, GetUserName());

    /// <summary>
    /// The folder is created when missing, so callers receive an existing directory. Local mode
    /// ignores rootDir and uses the cached root. Remote mode inserts the app system name, e.g.
    /// \\srv\sync with plant1 gives \\srv\sync\plant1\configuration\database\BackupDefaultAuth.
    /// </summary>
    public static string GetDatabaseBackupAuthFolder(string rootDir = null, bool isRemote = false)
    {
        string folder = isRemote
                            ? GTFileUtil.PathCombine(rootDir ?? GetRootDir(), GetAppSystem(), "configuration", "database", "BackupDefaultAuth")
                            : GTFileUtil.PathCombine(GetRootDir(), "configuration", "database", "BackupDefaultAuth");
        if (!GTFileUtil.DirectoryExists(folder))
            Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>
    /// Same local/remote rule and creation side effect as the auth backup folder, ending in
    /// BackupBeforeUpgrade.
    /// </summary>
    public static string GetDatabaseBackupFolder(string rootDir = null, bool isRemote = false)
    {
        string folder = isRemote
                            ? GTFileUtil.PathCombine(rootDir ?? GetRootDir(), GetAppSystem(), "configuration", "database", "BackupBeforeUpgrade")
                            : GTFileUtil.PathCombine(GetRootDir(), "configuration", "database", "BackupBeforeUpgrade");
        if (!GTFileUtil.DirectoryExists(folder))
            Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>
    /// Unlike the backup folders, local mode honours rootDir here. Remote mode appends the app
    /// system name only when the root does not already end with it, so \\srv\sync and
    /// \\srv\sync\plant1 both resolve to \\srv\sync\plant1\configuration\database.
    /// </summary>
    public static string GetDatabaseFolder(string rootDir = null, bool isRemote = false)
    {
        string root = rootDir ?? GetRootDir();
        string syncRoot = root.EndsWith(GetAppSystem()) ? root : GTFileUtil.PathCombine(root, GetAppSystem());

        return isRemote ? GTFileUtil.PathCombine(syncRoot, "configuration", "database") : GTFileUtil.PathCombine(root, "configuration", "database");
    }

    public static string GetDataFolder(string applicationFolder)
    {
        try
        {
            return GTFileUtil.PathCombine(GetRootDir(), applicationFolder, "data");
        }
        catch
        {
            return string.Empty;
        }
    }
    
    /// <summary>
    /// Searches the current directory, then the application base directory, then the root; null
    /// when none holds the export executable.
    /// </summary>
    public static string GetExportUtil() => SearchExportUtil(Environment.CurrentDirectory) 
                                            ?? SearchExportUtil(AppContext.BaseDirectory) 
                                            ?? SearchExportUtil(GetRootDir());
    
    /// <summary>
    /// Falls back to the executable's folder when no root is found. Falls back to the English file
    /// when the current language has none; that English path is returned even if it does not exist.
    /// </summary>
    public static string GetGlobalHelpFile(string file)
    {
        string dir = GetRootDir() ?? Path.GetDirectoryName(Process.GetCurrentProcess().MainModule?.FileName ?? ".");
        string help = GTFileUtil.PathCombine(dir, "help", GTLangUtil.CurrentLang ?? "en", file);
        return File.Exists(help) ? help : GTFileUtil.PathCombine(dir, "help", "en", file);
    }

    /// <summary>
    /// The last folder is the lowercase hex MD5 of the executable's full path, 32 characters, so
    /// each install location gets its own folder under &lt;config folder&gt;/GTSA.
    /// </summary>
    public static string GetGtsaConfigFolder()
    {
        StringBuilder sb = new();
        using (MD5 md5Hash = MD5.Create())
        {
            foreach (byte b in md5Hash.ComputeHash(Encoding.ASCII.GetBytes(Process.GetCurrentProcess().MainModule?.FileName ?? "unknown")))
                sb.Append(b.ToString("x2"));
            return GTFileUtil.PathCombine(GetConfigFolder(), "GTSA", sb.ToString());
        }
    }
    
    /// <summary>
    /// Nests a second MD5 hex folder derived from the database string inside the per-executable
    /// GTSA folder, giving each database a stable work folder per install.
    /// </summary>
    public static string GetGtsaDbWorkFolder(string db)
    {
        StringBuilder sb = new();
        MD5 md5Hash = MD5.Create();
        foreach (byte b in md5Hash.ComputeHash(Encoding.ASCII.GetBytes(db)))
            sb.Append(b.ToString("x2"));
        return GTFileUtil.PathCombine(GetGtsaConfigFolder(), sb.ToString());
    }
    
    /// <summary>
    /// Null input gives an empty string; otherwise the trimmed name is looked up under
    /// &lt;root&gt;/help, or under the current directory when no root is found, with English as
    /// fallback.
    /// </summary>
    public static string GetGtsaHelpFile(string file)
    {
        if (file is null)
            return string.Empty;
        file = file.Trim();
        string dir = GetRootDir() ?? Environment.CurrentDirectory;
        string help = GTFileUtil.PathCombine(dir, "help", GTLangUtil.CurrentLang ?? "en", file);
        return File.Exists(help) ? help : GTFileUtil.PathCombine(dir, "help", "en", file);
    }

    public static string GetHelpFile(string file)
    {
        if (file is null)
            return string.Empty;
        file = file.Trim();
        string dir = GetRootDir() is not null ? GTFileUtil.PathCombine(GetRootDir(), "software") : Environment.CurrentDirectory;
        string help = GTFileUtil.PathCombine(dir, "help", GTLangUtil.CurrentLang ?? "en", file);
        return File.Exists(help) ? help : GTFileUtil.PathCombine(dir, "help", "en", file);
    }

    public static string GetHelpRootFolder()
    {
        string dir = GetRootDir() is not null ? GTFileUtil.PathCombine(GetRootDir(), "software") : Environment.CurrentDirectory;
        return GTFileUtil.PathCombine(dir, "help");
    }

    public static string GetInstallFolder(string applicationFolder)
    {
        try
        {
            return GTFileUtil.PathCombine(GetRootDir(), applicationFolder, "install");
        }
        catch
        {
            return string.Empty;
        }
    }

    public static string GetProjectsFolder(string applicationFolder)
    {
        try
        {
            return GTFileUtil.PathCombine(GetRootDir(), applicationFolder, "configuration", "projects");
        }
        catch
        {
            return string.Empty;
        }
    }
    
    /// <summary>
    /// Unlike GetDatabaseFolder, remote mode always inserts the app system name, even when rootDir
    /// already ends with it.
    /// </summary>
    public static string GetProjectsImageFolder(string rootDir = null, bool isRemote = false)
        => isRemote 
               ? GTFileUtil.PathCombine(rootDir ?? GetRootDir(), GetAppSystem(), "configuration", "_Images") 
               : GTFileUtil.PathCombine(rootDir ?? GetRootDir(), "configuration", "_Images");

    /// <summary>
    /// Each call creates a new empty file with a GUID name in the temp folder and returns its path.
    /// </summary>
    public static string GetRandomBatchFile() => CreateFile(".bat");

    public static string GetRandomTempFile() => CreateFile(".tmp");

    public static string GetRootInformationDir() => GTFileUtil.PathCombine(GetRootDir(), MessageFolder);

    /// <summary>
    /// Same ends-with rule as GetDatabaseFolder: the app system name is added only when the sync
    /// server path does not already end with it.
    /// </summary>
    public static string GetServerOnlyFolder(string syncServerDir = null)
    {
        string syncServer = syncServerDir ?? GetRootDir();
        return syncServer.EndsWith(GetAppSystem()) 
                   ? GTFileUtil.PathCombine(syncServer, ServerOnly) 
                   : GTFileUtil.PathCombine(syncServer, GetAppSystem(), ServerOnly);
    }

    /// <summary>
    /// CreateDirectory does nothing when the folder exists, so repeated calls just return the path.
    /// </summary>
    public static string GetTempFolder()
    {
        string tmpDir = GTFileUtil.PathCombine(Path.GetTempPath(), TempSubFolder);
        Directory.CreateDirectory(tmpDir);
        return tmpDir;
    }

    /// <summary>
    /// A non-null dir starts a fresh upward root search from it instead of using the cached root.
    /// </summary>
    public static string GetUnitsFolder(string applicationFolder, string dir = null)
    {
        return GTFileUtil.PathCombine(GetRootDir(dir), applicationFolder, "configuration", "units");
    }


    /// <summary>
    /// Expands environment variables in the path and creates the folder if needed. It is then
    /// exported as APPDATA so child processes share it, and GetAppData prefers it from then on.
    /// </summary>
    public static void SetAppData(string newAppData)
    {
        string expandAppData = Environment.ExpandEnvironmentVariables(newAppData);
        if (!Directory.Exists(expandAppData))
            Directory.CreateDirectory(expandAppData);
        Environment.SetEnvironmentVariable("APPDATA", expandAppData);
        _appData = expandAppData;
    }
    
    /// <summary>
    /// Each UTF-8 byte of the password is XORed with the key character at index i modulo the key
    /// length. The Base64 of the result is stored in the GARDENOR_WT_PWD process environment
    /// variable. Decoding needs the same key and the reverse steps.
    /// </summary>
    public static void SetPasswordEncrypted(string pwd)
    {
        char[] key = "REPLACE_ME".ToCharArray();
        byte[] sBytes = Encoding.UTF8.GetBytes(pwd);
        byte[] result = new byte[sBytes.Length];
        for (int i = 0; i < sBytes.Length; i++)
            result[i] = (byte)(sBytes[i] ^ key[i % key.Length ]);
        Environment.SetEnvironmentVariable("GARDENOR_WT_PWD", Convert.ToBase64String(result));
    }

    /// <summary>
    /// Ensures a trailing separator, so C:\Users\me becomes C:\Users\me\ before being exported as
    /// HOME.
    /// </summary>
    public static void SetUserHome(string userHome)
    {
        _userHome = Environment.ExpandEnvironmentVariables(userHome);
        _userHome = _userHome.EndsWith(Path.DirectorySeparatorChar) ? _userHome : _userHome +  Path.DirectorySeparatorChar;
        Environment.SetEnvironmentVariable("HOME", _userHome);
    }

    /// <summary>
    /// Overrides the name used in every per-user path and exports it as GARDENOR_USER; a null or
    /// empty value makes GetUserName fall back to Environment.UserName.
    /// </summary>
    public static void SetUserName(string userName)
    {
        _userName = userName;
        Environment.SetEnvironmentVariable("GARDENOR_USER", _userName);
    }

    /// <summary>
    /// Both helpers test the same image lookup, so exactly one of them returns Visible.
    /// </summary>
    public static Visibility ShowAppSystemImage() => GetAppSystemImage().IsNotEmpty() ? Visibility.Visible : Visibility.Collapsed;

    public static Visibility ShowAppSystemText() => GetAppSystemImage().IsEmpty() ? Visibility.Visible : Visibility.Collapsed;

    /// <summary>
    /// The override is used only when it is set and IsPath accepts it; otherwise the OS roaming
    /// AppData folder is returned.
    /// </summary>
    internal static string GetAppData()
    {
        return _appData.IsNotEmpty() && IsPath(_appData)
                   ? _appData
                   : Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
    }

    /// <summary>
    /// With a sync server, configuration lives in the user's serveronly/userdata folder there;
    /// otherwise under &lt;AppData&gt;/GALRORA/GENIUS_TOOLS/GARDENOR.
    /// </summary>
    internal static string GetConfigFolder(string syncServer = null)
    {
        return syncServer is not null 
                   ? GetRemoteUserFolder(syncServer) 
                   : GTFileUtil.PathCombine(GetAppData(), Galrora, GT, Gardenor);
    }
    
    /// <summary>
    /// Maps each current unit's TxtConfigPath onto the units folder, returning an empty list when
    /// no unit is loaded.
    /// </summary>
    internal static IEnumerable<string> GetCurrentUnitFolders(string applicationFolder)
    {
        GARDENOR.GTGlobals globals = GARDENOR.Context.GTContextProvider.LazyLoadContext.Globals.Value;
        var units = globals.CurrentUnits;
        if (units.Count == 0)
            return new List<string>(0);
        List<string> unitFolders = new(units.Count);
        unitFolders.AddRange(units.Select(u => GTFileUtil.PathCombine(GetUnitsFolder(applicationFolder), u.Unit.TxtConfigPath)));
        return unitFolders;
    }

    internal static string GetDatabaseFile(string dbFileName = DefaultDatabase, string rootFolder = null, bool isRemote = false)
    {
        return GTFileUtil.PathCombine(GetDatabaseFolder(rootFolder, isRemote), dbFileName);
    }

    /// <summary>
    /// datalib sits beside the root, in the root's parent directory.
    /// </summary>
    internal static string GetDataLib() => GTFileUtil.PathCombine(GTPathUtil.GetParentDirectory(GetRootDir()), DataLib);

    internal static string GetExecutable(string rootDir = null) => GTFileUtil.PathCombine(rootDir ?? GetRootDir(), "software", Executable);

    internal static string GetExitLoggerFolder() => GTFileUtil.PathCombine(GetRootDir(), UserData, ExitLogger);

    /// <summary>
    /// Looks for installdepot two levels above the current directory, then two levels above the
    /// base directory, returning null when neither exists. Only an exception during these checks
    /// returns the root, or the base directory's parent, instead.
    /// </summary>
    internal static string GetInstallDepot()
    {
        string depotDir;
        try
        {
            depotDir = GTFileUtil.DirectoryExists(GTFileUtil.PathCombine(GTPathUtil.GetParentDirectory(GTPathUtil.GetParentDirectory(Environment.CurrentDirectory)), InstallDepot)) 
                           ? GTFileUtil.PathCombine(GTPathUtil.GetParentDirectory(GTPathUtil.GetParentDirectory(Environment.CurrentDirectory)), InstallDepot) : null;
            if (depotDir is not null)
                return depotDir;
            depotDir = GTFileUtil.DirectoryExists(GTFileUtil.PathCombine(GTPathUtil.GetParentDirectory(GTPathUtil.GetParentDirectory(AppContext.BaseDirectory)), InstallDepot)) 
                           ? GTFileUtil.PathCombine(GTPathUtil.GetParentDirectory(GTPathUtil.GetParentDirectory(AppContext.BaseDirectory)), InstallDepot) : null;
        }
        catch
        {
            depotDir = GetRootDir() ?? GTPathUtil.GetParentDirectory(AppContext.BaseDirectory);
        }
        return depotDir;
    }

    /// <summary>
    /// Translations are read from the i18N folder next to the executable, or under the base
    /// directory when the module path is unavailable.
    /// </summary>
    internal static string GetLocalizationDir()
    {
        string dir = Process.GetCurrentProcess().MainModule?.FileName;
        return GTFileUtil.PathCombine(Path.GetDirectoryName(dir) ?? AppContext.BaseDirectory, GlobalizeDir);
    }

    internal static string GetProjectFolder(string projectDir, string applicationFolder)
    {
        try
        {
            return GTFileUtil.PathCombine(GetProjectsFolder(applicationFolder), projectDir);
        }
        catch (Exception e)
        {
            Logger.Debug(e);
            return string.Empty;
        }
    }

    /// <summary>
    /// An explicit dir is searched every time and never cached. Without one, the search from the
    /// executable's folder is cached, but a null result is not, so the search repeats on the next
    /// call.
    /// </summary>
    internal static string GetRootDir(string dir = null)
    {
        if (dir is not null)
            return SearchForRootDir(dir);
        if (_rootDir is not null)
            return _rootDir;
        _rootDir = SearchForRootDir(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule?.FileName));
        return _rootDir;
    }

    internal static string GetStandardFolder(string applicationFolder) => GTFileUtil.PathCombine(GetRootDir(), applicationFolder, "configuration", "standard");

    internal static string GetUserData(string syncServerDir = null) => GTFileUtil.PathCombine(syncServerDir ?? GetRootDir(), UserData, GetUserName());

    /// <summary>
    /// allUsers selects the shared userdata/allusers folder instead of the current user's.
    /// </summary>
    internal static string GetUserFolder(bool allUsers = false)
    {
        return allUsers
                   ? GTFileUtil.PathCombine(GetRootDir(), UserData, AllUsers)
                   : GTFileUtil.PathCombine(GetRootDir(), UserData, GetUserName());
    }

    /// <summary>
    /// Same rule as GetAppData: a set override accepted by IsPath wins, else the OS user profile
    /// folder.
    /// </summary>
    internal static string GetUserHome()
    {
        return _userHome.IsNotEmpty() && IsPath(_userHome)
                   ? _userHome
                   : Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
    }

    internal static string GetUserName()
    {
        return _userName.IsNotEmpty() ? _userName : Environment.UserName;
    }
    
    /// <summary>
    /// The .new candidates run after the .~tmp ones, so when both exist for an extension the .new
    /// file ends up as the final image. The first exception silently skips the remaining promotions
    /// for this base.
    /// </summary>
    private static void CheckNewImages(string imagePathWithoutExtension)
    {
        try
        {
            CopyNewImage(imagePathWithoutExtension, ".jpg.~tmp", ".jpg");
            CopyNewImage(imagePathWithoutExtension, ".png.~tmp", ".png");
            CopyNewImage(imagePathWithoutExtension, ".gif.~tmp", ".gif");
            CopyNewImage(imagePathWithoutExtension, ".svg.~tmp", ".svg");
            CopyNewImage(imagePathWithoutExtension, ".jpg.new", ".jpg");
            CopyNewImage(imagePathWithoutExtension, ".png.new", ".png");
            CopyNewImage(imagePathWithoutExtension, ".gif.new", ".gif");
            CopyNewImage(imagePathWithoutExtension, ".svg.new", ".svg");
        }
        catch
        {
            // ignore
        }
    }

    private static void CopyNewImage(string file, string newFile, string fileext)
    {
        if (!File.Exists($"{file}{newFile}"))
            return;
        File.Delete($"{file}{fileext}");
        File.Move($"{file}{newFile}", $"{file}{fileext}");
    }

    private static string CreateFile(string extension)
    {
        Directory.CreateDirectory(GetTempFolder());
        string runGuid = Guid.NewGuid().ToString();
        string file = GTFileUtil.PathCombine(GetTempFolder(), runGuid + extension);
        using FileStream stream = File.Create(file);
        return file;
    }

    /// <summary>
    /// Always inserts the app system name: &lt;sync&gt;/&lt;app
    /// system&gt;/serveronly/userdata/&lt;user&gt;.
    /// </summary>
    private static string GetRemoteUserFolder(string syncServerDir = null) => GTFileUtil.PathCombine(syncServerDir ?? GetRootDir(), GetAppSystem(), ServerOnly, UserData, GetUserName());

    /// <summary>
    /// Only an exception from the FileInfo constructor makes this false; whether the path exists is
    /// not checked.
    /// </summary>
    private static bool IsPath(string path)
    {
        FileInfo fi;
        try
        {
            fi = new FileInfo(path);
        }
        catch
        {
            return false;
        }

        return fi is not null;
    }

    /// <summary>
    /// A copy in a software subfolder of dir takes precedence over one directly in dir.
    /// </summary>
    private static string SearchExportUtil(string dir)
    {
        if (dir is null)
            return null;
        if (File.Exists(GTFileUtil.PathCombine(dir, "software", ExportDll)))
            return GTFileUtil.PathCombine(dir, "software", ExportDll);
        return File.Exists(GTFileUtil.PathCombine(dir, ExportDll)) ? 
                   GTFileUtil.PathCombine(dir, ExportDll) : null;
    }

    /// <summary>
    /// Climbs one parent at a time until a folder directly holds software/GARDENOR.exe or GTSA.exe,
    /// and ends on null when the parent lookup returns null. Starting at C:\inst\plant1\software,
    /// it stops at C:\inst\plant1 if C:\inst\plant1\software\GARDENOR.exe exists.
    /// </summary>
    private static string SearchForRootDir(string dir)
    {
        while (dir is not null && !File.Exists(GTFileUtil.PathCombine(dir, "software", Executable)) && !File.Exists(GTFileUtil.PathCombine(dir, "GTSA.exe")))
            dir = GTPathUtil.GetParentDirectory(dir);
        return dir;
    }
}
