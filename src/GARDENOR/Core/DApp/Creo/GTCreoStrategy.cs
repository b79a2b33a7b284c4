/*
 * Finds installed Creo releases and produces what is needed to start them: executable and
 * directory paths, a batch `call` line, a PSF start file, the installed language list and a number
 * for comparing versions. The abstract strategy reads everything from a definition object that
 * must be stored through SetDefinition before any path or version method runs. Concrete strategies
 * differ mainly in how they discover installs. The old strategy walks registry subkeys under
 * several PTC roots and fills new definitions by reflection. The Plus strategy scans a per-user
 * program folder and reads the release from the version resource of xtop.exe. Each per-release
 * definition class picks its strategy in its constructor and delegates version comparison to it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Api.DApp.Creo;
using Api.Enums.SUT;
using GARDENOR.Context;
using Microsoft.Win32;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Core.DApp.Creo;

/// <summary>
/// Base strategy that holds the current definition and derives every path, command and language
/// list from it. AllLang and InstalledLang stay null until ApplyLangValues runs.
/// </summary>
public abstract class GTAbstractCreoStrategy : IGTCreoStrategy
{
    #region Public Methods

    /// <summary>
    /// Maps a release or shipcode string to a long in which a larger value means a newer build. The
    /// implementations here return 0 for any input they cannot parse, so unparsable versions sort
    /// below every real one.
    /// </summary>
    public abstract long ConvertToComparableVersion(string version);

    /// <summary>
    /// Builds absolute file URIs for both directories and asks the install URI for the relative
    /// path to the common-files URI. InstallDir and CommonFilesLocation must therefore be absolute
    /// paths. Only the escaped space is turned back; other characters escaped by Uri stay escaped
    /// in the result.
    /// </summary>
    public virtual string GetCommonsDirRelative()
    {
        System.Uri installDirUri = new System.Uri(this.Definition.InstallDir);
        System.Uri commonsDirUri = new System.Uri(this.Definition.CommonFilesLocation);

        return installDirUri.MakeRelativeUri(commonsDirUri).ToString().Replace("%20", " ");
    }

    public abstract long GetComparableVersion();

    /// <summary>
    /// AllLang gets every enum value. InstalledLang always starts with None and System, then gains
    /// one id per recognised folder name under InstallDir\text. Unknown folders are skipped. Any
    /// exception, such as a missing text folder, is swallowed. If that happens before the list is
    /// rebuilt, InstalledLang keeps its previous value, which is null on a first call.
    /// </summary>
    public void ApplyLangValues()
    {
        try
        {
            var items = Enum.GetValues(typeof(GTCreoLangId)).Cast<GTCreoLangId>();
            this.AllLang = items.ToList();

            var resDirsPath = GTFileUtil.PathCombine(this.Definition.InstallDir, "text");
            var dirs = Directory.GetDirectories(resDirsPath);
            var names = dirs.Select(Path.GetFileName).ToArray();

            // A capacity of 13 covers None, System and the eleven folder names matched below.
            this.InstalledLang = new List<GTCreoLangId>(13) { GTCreoLangId.None, GTCreoLangId.System };

            foreach (var name in names)
            {
                // ToLower makes the match case-insensitive. The Contains guards keep an id from
                // appearing twice even if two folders map to it.
                switch (name.ToLower())
                {
                    case "chinese_cn":
                        if (!this.InstalledLang.Contains(GTCreoLangId.Chinesise))
                        {
                            this.InstalledLang.Add(GTCreoLangId.Chinesise);
                        }

                        break;
                    case "chinese_tw":
                        if (!this.InstalledLang.Contains(GTCreoLangId.ChinesiseSimple))
                        {
                            this.InstalledLang.Add(GTCreoLangId.ChinesiseSimple);
                        }

                        break;
                    case "french":
                        if (!this.InstalledLang.Contains(GTCreoLangId.France))
                        {
                            this.InstalledLang.Add(GTCreoLangId.France);
                        }

                        break;
                    case "german":
                        if (!this.InstalledLang.Contains(GTCreoLangId.German))
                        {
                            this.InstalledLang.Add(GTCreoLangId.German);
                        }

                        break;
                    case "italian":
                        if (!this.InstalledLang.Contains(GTCreoLangId.Italian))
                        {
                            this.InstalledLang.Add(GTCreoLangId.Italian);
                        }

                        break;
                    case "japanese":
                        if (!this.InstalledLang.Contains(GTCreoLangId.Japanise))
                        {
                            this.InstalledLang.Add(GTCreoLangId.Japanise);
                        }

                        break;
                    case "korean":
                        if (!this.InstalledLang.Contains(GTCreoLangId.Corean))
                        {
                            this.InstalledLang.Add(GTCreoLangId.Corean);
                        }

                        break;
                    case "portuguese_br":
                        if (!this.InstalledLang.Contains(GTCreoLangId.Portuguese))
                        {
                            this.InstalledLang.Add(GTCreoLangId.Portuguese);
                        }

                        break;
                    case "russian":
                        if (!this.InstalledLang.Contains(GTCreoLangId.Russian))
                        {
                            this.InstalledLang.Add(GTCreoLangId.Russian);
                        }

                        break;
                    case "spanish":
                        if (!this.InstalledLang.Contains(GTCreoLangId.Spanish))
                        {
                            this.InstalledLang.Add(GTCreoLangId.Spanish);
                        }

                        break;
                    case "usascii":
                        if (!this.InstalledLang.Contains(GTCreoLangId.English))
                        {
                            this.InstalledLang.Add(GTCreoLangId.English);
                        }

                        break;
                }
            }

            // Sorting by numeric enum value makes the order independent of the order in which the
            // directory listing returns folders.
            this.InstalledLang = this.InstalledLang.OrderBy(x => (int)x).ToList();
        }
        catch
        {
            // ignored
        }
    }

    /// <summary>
    /// Arguments come from the application's command line, filtered with ":". If reading them fails
    /// they are empty, and a non-empty commandArgs replaces them. The non-borrow line passes the
    /// PSF path, pro_wait and the arguments. The borrow line passes only -borrow and pro_wait, so
    /// psf and args are dropped. useAlternativeExe has no effect in this base version. The trailing
    /// %* forwards the enclosing batch script's own arguments.
    /// </summary>
    public virtual string GetCreoStartString(string psf, bool borrow, string commandArgs, bool useAlternativeExe)
    {
        string args;

        try
        {
            args = this.AppContext.CmdArgs.FilteredArgsAsString(":");
        }
        catch (Exception)
        {
            args = string.Empty;
        }

        if (!commandArgs.IsEmpty())
        {
            args = commandArgs;
        }

        if (!borrow)
        {
            return $"call \"{this.GetExecFile()}\"  \"{psf}\" pro_wait {args} %*";
        }

        return $"call \"{this.GetExecFile()}\" -borrow pro_wait %*";
    }

    /// <summary>
    /// Goes one level up from the install directory into the sibling Common Files tree to reach the
    /// status tool.
    /// </summary>
    public string GetPfPlStatus()
    {
        return GTFileUtil.PathCombine(this.GetInstallDir(), "..", "Common Files", "x86e_win64", "obj",
            "plpf_status.exe");
    }

    /// <summary>
    /// The executable name from the definition is resolved inside the bin folder returned by
    /// GetExecutionDir.
    /// </summary>
    public virtual string GetExecFile()
    {
        return GTFileUtil.PathCombine(this.GetExecutionDir(), this.Definition.Exe);
    }

    public virtual string GetExecutionDir()
    {
        return GTFileUtil.PathCombine(this.Definition.InstallDir, "bin");
    }

    public virtual string GetInstallDir()
    {
        return this.Definition.InstallDir;
    }

    /// <summary>
    /// Uses only the first character of Release. For example, "4.0" gives "creo4".
    /// </summary>
    public virtual string GetProeRelease()
    {
        return "creo" + this.Definition.Release.Substring(0, 1);
    }

    /// <summary>
    /// psf is a file name joined to either the system temp folder or the bin folder.
    /// </summary>
    public virtual string GetPsfFile(string psf, bool useTempLocation)
    {
        if (useTempLocation)
        {
            return GTFileUtil.PathCombine(Path.GetTempPath(), psf);
        }

        return GTFileUtil.PathCombine(this.GetExecutionDir(), psf);
    }

    public virtual string GetRelease()
    {
        return this.Definition.Release;
    }

    public virtual string GetTextDir()
    {
        return GTFileUtil.PathCombine(this.Definition.CommonFilesLocation, "text");
    }

    /// <summary>
    /// A non-empty Shipcode wins over Release.
    /// </summary>
    public virtual string GetVersion()
    {
        if (!this.Definition.Shipcode.IsEmpty())
        {
            return this.Definition.Shipcode;
        }

        return this.GetRelease();
    }

    public abstract string GetWtTemplate();

    public abstract IEnumerable<IGTAppDefinition> ReadRegistry();

    /// <summary>
    /// Every path and version method reads the definition stored here, so this must be called
    /// first.
    /// </summary>
    public void SetDefinition(GTGenericCreoAppDefinition definition)
    {
        this.Definition = definition;
    }

    public abstract void SetByPath(string path);

    public List<GTCreoLangId> GetInstalledLangs()
    {
        return this.InstalledLang;
    }

    public List<GTCreoLangId> GetAllLangs()
    {
        return this.AllLang;
    }

    public List<GTCreoLangId> AllLang { get; protected set; }

    public List<GTCreoLangId> InstalledLang { get; protected set; }

    public abstract void WritePsfKey(GTCreoApp app, string gardenorPsf);

    #endregion

    /// <summary>
    /// Both the WOW6432Node and native registry views are searched. ReadRegistry appends the
    /// product name directly to each entry. For the two entries ending in "PTC ", this makes the
    /// name part of the same key segment.
    /// </summary>
    protected readonly string[] RegistryLocations =
    {
        @"SOFTWARE\WOW6432Node\PTC\", @"SOFTWARE\WOW6432Node\PTC\PTC ",
        @"SOFTWARE\PTC\", @"SOFTWARE\PTC\PTC "
    };

    /// <summary>
    /// GetKeyValue takes a path that includes the hive name, while ReadLocalMachine takes one
    /// relative to HKLM, so the same key is addressed in two forms.
    /// </summary>
    protected const string LocalMachineRoot = @"HKEY_LOCAL_MACHINE\";

    protected GTGenericCreoAppDefinition Definition { get; set; }

    /// <summary>
    /// Read from the global provider on every access rather than cached.
    /// </summary>
    protected GTAppContext AppContext => GTContextProvider.AppContext;

    /// <summary>
    /// Treats each subkey name as one installed build. For each, it creates a new definition of the
    /// same runtime type as Definition, then copies every registry value whose name matches a
    /// property on it. The build is added only if Validate passes. Null names are skipped. Results
    /// are appended to the caller's list, so repeated calls accumulate entries.
    /// </summary>
    protected void ApplyRegistryValues(ICollection<IGTAppDefinition> list, string regPath,
        IEnumerable<string> subKeyNames)
    {
        foreach (var verKey in subKeyNames)
        {
            if (verKey == null)
            {
                continue;
            }

            // The runtime type needs a constructor that takes the AppId, like the definition
            // classes below.
            IGTCreoDefinition foundDefinition = (IGTCreoDefinition)Activator.CreateInstance(this.Definition.GetType(),
                this.Definition.AppId);
            var verKeyReg = GTRegistryReaderUtil.ReadLocalMachine(regPath + "\\" + verKey + "\\");

            var subKeyValueBasePath = $@"{LocalMachineRoot}{regPath}\{verKey}\";

            foreach (var valueKeyName in verKeyReg.GetValueNames())
            {
                var swGtPtcValue = GTRegistryReaderUtil.GetKeyValue(subKeyValueBasePath,
                    valueKeyName);

                SetProperty(foundDefinition, valueKeyName, swGtPtcValue);
            }

            if (Validate(foundDefinition))
            {
                list.Add(foundDefinition);
            }
        }
    }

    /// <summary>
    /// Looks up the property by exact name among public and non-public instance properties. Names
    /// with no matching property are ignored, so unrelated registry values are simply dropped. A
    /// string is passed, so a target property of another type makes SetValue throw.
    /// </summary>
    protected static void SetProperty(IGTCreoDefinition obj, string propName, string value)
    {
        var prop = obj.GetType().GetProperty(propName,
            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic |
            System.Reflection.BindingFlags.Instance);

        if (prop != null)
        {
            prop.SetValue(obj, value, null);
        }
    }

    /// <summary>
    /// Requires both the common-files directory and the executable to exist. This drops registry
    /// entries whose files are no longer present.
    /// </summary>
    protected static bool Validate(IGTCreoDefinition foundDefinition)
    {
        return GTFileUtil.DirectoryExists(foundDefinition.CommonFilesLocation)
               && File.Exists(foundDefinition.GetExecFile());
    }

    /// <summary>
    /// Overwrites the file in ASCII. SHIPCODE is omitted only when it is null; an empty shipcode
    /// still writes "SHIPCODE=". The %...% tokens are written literally for Creo's launcher to
    /// expand. This layout puts MECH_LP under the mech folder, while the Plus layout uses
    /// applications\simulate.
    /// </summary>
    protected void WriteOldPsfKey(GTCreoApp app, string gardenorPsf)
    {
        const int bufferLength = 65536;

        using TextWriter writer = new StreamWriter(gardenorPsf, false, Encoding.ASCII, bufferLength);
        writer.WriteLine(@"// PTC - PSF file: gardenor");
        writer.WriteLine(@"//");
        writer.WriteLine(@"PRODUCT=" + app.AppDefinition.GetName());
        writer.WriteLine($@"DESC=Creo - GENIUS TOOLS Starter {typeof(App).Assembly.GetName().Version}");
        if (app.AppDefinition.Shipcode != null)
        {
            writer.WriteLine(@"SHIPCODE=" + app.AppDefinition.Shipcode);
        }

        writer.WriteLine(@"CREO_COMMON_FILES=" + app.AppDefinition.GetCommonsDirRelative());
        writer.WriteLine(@"//");
        writer.WriteLine(@"ENV=MECH_LP=%PRO_DIRECTORY%\mech");
        writer.WriteLine(@"ENV=MECH_HOME=%MECH_LP%\%PRO_MACHINE_TYPE%");
        writer.WriteLine(@"RUN=""%MECH_LP%\install\nt\pro_mech_env.bat""");
        writer.WriteLine(
            @"RUN=""%PRO_DIRECTORY%\%PRO_MACHINE_TYPE%\nms\nmsd.exe"" -noservice -timeout %NMSD_TIMEOUT% &");
        writer.WriteLine(@"RUN=""%PRO_DIRECTORY%\%PRO_MACHINE_TYPE%\obj\xtop.exe""");
        writer.WriteLine(@"// USER - PSF");
        writer.WriteLine(@"// Add User specific environment or run applications below here");
    }

    public static int GetMainVersion(string release)
    {
        try
        {
            var releaseParts = release.Split('.');
            if (releaseParts.Length != 4)
            {
                return 0;
            }

            return int.Parse(releaseParts[0]);
        }
        catch
        {
            return 0;
        }
    }
}

/// <summary>
/// Strategy for per-user installs. It discovers folders on disk instead of in the registry, reads
/// Release from the version resource of xtop.exe, and can start Creo through a desktop shortcut or
/// a registry command.
/// </summary>
internal class GTCreoPlusStrategy : GTAbstractCreoStrategy
{
    public override long ConvertToComparableVersion(string version)
    {
        var release = version.Split('.');

        // Any part count other than four yields 0.
        if (release.Length != 4)
        {
            return 0;
        }

        try
        {
            // A major part with a word before the number, such as "Creo 11", falls back to the
            // token after the space. Without a space, the index throws and the catch returns 0.
            if (!int.TryParse(release[0], out var majorRelease))
            {
                majorRelease = int.Parse(release[0].Split(' ')[1]);
            }

            // Same weights as GTCreoNewStrategy, so releases of both strategies compare: three
            // digits per part and five for the build suffix.
            var exp = ((majorRelease * 1000L + int.Parse(release[1])) * 1000L + int.Parse(release[2])) * 1000L;

            var fr = release[3].Split('_');
            // Only the text before the first space in the fourth part is used as the number.
            var qq = fr[0].Split(' ');

            exp = (exp + int.Parse(qq[0])) * 100000L;

            // With no underscore, or more than one, no suffix is added and the lowest five digits
            // stay zero.
            if (fr.Length != 2)
            {
                return exp;
            }

            // A non-numeric suffix is ignored rather than failing the whole conversion.
            return int.TryParse(fr[1], out var hh) ? exp + hh : exp;
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// This strategy compares by Release, whereas the old strategy compares by Shipcode.
    /// </summary>
    public override long GetComparableVersion()
    {
        return this.ConvertToComparableVersion(this.Definition.Release);
    }

    /// <summary>
    /// Argument handling matches the base method. useAlternativeExe is checked first and returns
    /// the control-center command on its own, without a call prefix, PSF or arguments.
    /// </summary>
    public override string GetCreoStartString(string psf, bool borrow, string commandArgs, bool useAlternativeExe)
    {
        string args;

        try
        {
            args = this.AppContext.CmdArgs.FilteredArgsAsString(":");
        }
        catch (Exception)
        {
            args = string.Empty;
        }

        if (!commandArgs.IsEmpty())
        {
            args = commandArgs;
        }

        if (useAlternativeExe)
        {
            return this.GetControlCenterExe();
        }

        if (!borrow)
        {
            return $"call \"{this.GetExecFile()}\"  \"{psf}\" pro_wait {args} %*";
        }

        return $"call \"{this.GetExecFile()}\" -borrow pro_wait %*";
    }

    public override string GetProeRelease()
    {
        return "creo" + this.Definition.Release.Substring(0, 2);
    }

    public override string GetWtTemplate()
    {
        return "GARDENOR.Resources.db3_creo9.vm";
    }

    /// <summary>
    /// Scans the folder beside the roaming application-data folder, under Local\Programs\PTC\Creo,
    /// for directories whose path contains "CreoPlus_" (case-sensitive). Each folder becomes a
    /// definition with paths, display name and Release set. Unlike the registry path, no Validate
    /// check is made. Per-folder failures, such as a missing xtop.exe, skip only that folder. The
    /// enumeration itself is outside the try, so a missing Creo folder ends the call with an
    /// exception.
    /// </summary>
    public override IEnumerable<IGTAppDefinition> ReadRegistry()
    {
        List<IGTAppDefinition> list = new();

        var versionFolders = Directory
            .EnumerateDirectories(GTFileUtil.PathCombine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "..", "Local", "Programs", "PTC", "Creo"))
            .Where(x => x.Contains("CreoPlus_"));

        foreach (var folder in versionFolders)
        {
            try
            {
                var foundDefinition = (IGTCreoDefinition)Activator.CreateInstance(this.Definition.GetType(),
                    this.Definition.AppId);

                SetProperty(foundDefinition, "CommonFilesLocation",
                    GTFileUtil.PathCombine(folder, "Common Files"));
                SetProperty(foundDefinition, "InstallDir",
                    GTFileUtil.PathCombine(folder, this.Definition.AppId.GetApplicationTypeAttribute()));
                SetProperty(foundDefinition, "InstallLocation",
                    GTFileUtil.PathCombine(folder, this.Definition.AppId.GetApplicationTypeAttribute()));
                SetProperty(foundDefinition, "DisplayName",
                    "PTC " + this.Definition.AppId.GetStringAttribute());

                var loc = GTFileUtil.PathCombine(folder, "Common Files", "x86e_win64", "obj",
                    "xtop.exe");

                var version = FileVersionInfo.GetVersionInfo(loc)
                    .ProductVersion;

                if (version != null && version.Contains(' '))
                {
                    version = version.Split(' ')[1];
                }

                SetProperty(foundDefinition, "Release", version);

                list.Add(foundDefinition);
            }
            catch
            {
                // no-op
            }
        }

        return list;
    }

    /// <summary>
    /// Fills the current definition the same way ReadRegistry fills each found folder. The version
    /// read is not wrapped in a try, so a missing xtop.exe makes FileVersionInfo throw to the
    /// caller.
    /// </summary>
    public override void SetByPath(string path)
    {
        SetProperty(this.Definition, "CommonFilesLocation", GTFileUtil.PathCombine(path, "Common Files"));
        SetProperty(this.Definition, "InstallDir",
            GTFileUtil.PathCombine(path, this.Definition.AppId.GetApplicationTypeAttribute()));
        SetProperty(this.Definition, "InstallLocation",
            GTFileUtil.PathCombine(path, this.Definition.AppId.GetApplicationTypeAttribute()));

        SetProperty(this.Definition, "DisplayName",
            "PTC " + this.Definition.AppId.GetStringAttribute());

        var loc = GTFileUtil.PathCombine(path, "Common Files", "x86e_win64", "obj", "xtop.exe");

        var version = FileVersionInfo.GetVersionInfo(loc)
            .ProductVersion;

        if (version != null && version.Contains(' '))
        {
            version = version.Split(' ')[1];
        }

        SetProperty(this.Definition, "Release", version);
    }

    /// <summary>
    /// Same content as WriteOldPsfKey, except MECH_LP points to applications\simulate.
    /// </summary>
    public override void WritePsfKey(GTCreoApp app, string gardenorPsf)
    {
        const int bufferLength = 65536;

        using TextWriter writer = new StreamWriter(gardenorPsf, false, Encoding.ASCII, bufferLength);
        writer.WriteLine(@"// PTC - PSF file: gardenor");
        writer.WriteLine(@"//");
        writer.WriteLine(@"PRODUCT=" + app.AppDefinition.GetName());
        writer.WriteLine($@"DESC=Creo - GENIUS TOOLS Starter {typeof(App).Assembly.GetName().Version}");
        if (app.AppDefinition.Shipcode != null)
        {
            writer.WriteLine(@"SHIPCODE=" + app.AppDefinition.Shipcode);
        }

        writer.WriteLine(@"CREO_COMMON_FILES=" + app.AppDefinition.GetCommonsDirRelative());
        writer.WriteLine(@"//");
        writer.WriteLine(@"ENV=MECH_LP=%PRO_DIRECTORY%\applications\simulate");
        writer.WriteLine(@"ENV=MECH_HOME=%MECH_LP%\%PRO_MACHINE_TYPE%");
        writer.WriteLine(@"RUN=""%MECH_LP%\install\nt\pro_mech_env.bat""");
        writer.WriteLine(
            @"RUN=""%PRO_DIRECTORY%\%PRO_MACHINE_TYPE%\nms\nmsd.exe"" -noservice -timeout %NMSD_TIMEOUT% &");
        writer.WriteLine(@"RUN=""%PRO_DIRECTORY%\%PRO_MACHINE_TYPE%\obj\xtop.exe""");
        writer.WriteLine(@"// USER - PSF");
        writer.WriteLine(@"// Add User specific environment or run applications below here");
    }

    /// <summary>
    /// Prefers the target and arguments of a Creo+.lnk shortcut on the desktop. If there is no
    /// shortcut, or reading it fails, it falls back to the default value of the secFile open
    /// command in HKEY_CLASSES_ROOT. It returns an empty string when that key or value is absent.
    /// </summary>
    private string GetControlCenterExe()
    {
        var shortcutPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "Creo+.lnk");

        if (File.Exists(shortcutPath))
        {
            try
            {
                var target = GTShortcutUtil.GetLinkTargetAndArguments(shortcutPath);

                return target;
            }
            catch
            {
                // ignored
            }
        }

        var info = Registry.ClassesRoot.OpenSubKey(@"secFile\Shell\Open\Command\");

        return info?.GetValue("")?.ToString() ?? string.Empty;
    }
}

/// <summary>
/// Release "2.0" with number 30, compared by shipcode through the old strategy. Equals matches only
/// the same class with an equal Release string. The hash is built from per-class constants, so all
/// instances of one class share it, which keeps it consistent with Equals.
/// </summary>
internal class GTCreo2Definition : GTGenericCreoAppDefinition
{
    public GTCreo2Definition(GTCreoAppId appId) : base(new GTCreoOldStrategy(), appId, ReleaseString, ReleaseNumber)
    {
    }

    private const int ReleaseNumber = 30;
    private const string ReleaseString = "2.0";
    public override string BorrowBat => "ptcborrow.bat";
    public override string LicVersion => "33.0";

    public override bool Equals(object obj)
    {
        return obj is GTCreo2Definition appDefinition && this.Release.Equals(appDefinition.Release);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(this.BorrowBat, this.LicVersion);
    }

    /// <summary>
    /// Inclusive (&gt;=). Both sides are converted by this definition's strategy, so lowest must
    /// use the same format, which is a shipcode for the old strategy.
    /// </summary>
    public override bool IsHigherThan(string lowest)
    {
        return this.Strategy.GetComparableVersion() >= this.Strategy.ConvertToComparableVersion(lowest);
    }

    /// <summary>
    /// Inclusive (&lt;=), so a build equal to highest counts as lower.
    /// </summary>
    public override bool IsLowerThan(string highest)
    {
        return this.Strategy.GetComparableVersion() <= this.Strategy.ConvertToComparableVersion(highest);
    }
}

/// <summary>
/// Release "3.0" with number 31 and license version 34.0, compared by shipcode through the old
/// strategy.
/// </summary>
internal class GTCreo3Definition : GTGenericCreoAppDefinition
{
    public GTCreo3Definition(GTCreoAppId appId) : base(new GTCreoOldStrategy(), appId, ReleaseString, ReleaseNumber)
    {
    }

    private const int ReleaseNumber = 31;
    private const string ReleaseString = "3.0";
    public override string BorrowBat => "ptcborrow.bat";
    public override string LicVersion => "34.0";

    public override bool Equals(object obj)
    {
        return obj is GTCreo3Definition appDefinition && this.Release.Equals(appDefinition.Release);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(this.BorrowBat, this.LicVersion);
    }

    /// <summary>
    /// With the old strategy, shipcode "M030" scores 77*1000+30 = 77030, so passing "M020" (77020)
    /// returns true.
    /// </summary>
    public override bool IsHigherThan(string lowest)
    {
        return this.Strategy.GetComparableVersion() >= this.Strategy.ConvertToComparableVersion(lowest);
    }

    public override bool IsLowerThan(string highest)
    {
        return this.Strategy.GetComparableVersion() <= this.Strategy.ConvertToComparableVersion(highest);
    }
}

/// <summary>
/// Release "4.0" with number 32 and license version 35.0, still on the old shipcode-based strategy.
/// </summary>
internal class GTCreo4Definition : GTGenericCreoAppDefinition
{
    public GTCreo4Definition(GTCreoAppId appId) : base(new GTCreoOldStrategy(), appId, ReleaseString, ReleaseNumber)
    {
    }

    private const int ReleaseNumber = 32;
    private const string ReleaseString = "4.0";
    public override string BorrowBat => "ptcborrow.bat";
    public override string LicVersion => "35.0";

    public override bool Equals(object obj)
    {
        return obj is GTCreo4Definition appDefinition && this.Release.Equals(appDefinition.Release);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(this.BorrowBat, this.LicVersion);
    }

    public override bool IsHigherThan(string lowest)
    {
        return this.Strategy.GetComparableVersion() >= this.Strategy.ConvertToComparableVersion(lowest);
    }

    public override bool IsLowerThan(string highest)
    {
        return this.Strategy.GetComparableVersion() <= this.Strategy.ConvertToComparableVersion(highest);
    }
}

/// <summary>
/// Release "5" with number 33 and license version 36.0, the first of these classes using the new
/// strategy.
/// </summary>
internal class GTCreo5Definition : GTGenericCreoAppDefinition
{
    public GTCreo5Definition(GTCreoAppId appId) : base(new GTCreoNewStrategy(), appId, ReleaseString, ReleaseNumber)
    {
    }

    private const int ReleaseNumber = 33;
    private const string ReleaseString = "5";
    public override string BorrowBat => "ptcborrow.bat";
    public override string LicVersion => "36.0";

    public override bool Equals(object obj)
    {
        return obj is GTCreo5Definition appDefinition && this.Release.Equals(appDefinition.Release);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(this.BorrowBat, this.LicVersion);
    }

    public override bool IsHigherThan(string lowest)
    {
        return this.Strategy.GetComparableVersion() >= this.Strategy.ConvertToComparableVersion(lowest);
    }

    public override bool IsLowerThan(string highest)
    {
        return this.Strategy.GetComparableVersion() <= this.Strategy.ConvertToComparableVersion(highest);
    }
}

/// <summary>
/// Release "6" with number 34 and license version 37.0, on the new strategy.
/// </summary>
internal class GTCreo6Definition : GTGenericCreoAppDefinition
{
    public GTCreo6Definition(GTCreoAppId appId) : base(new GTCreoNewStrategy(), appId, ReleaseString, ReleaseNumber)
    {
    }

    private const int ReleaseNumber = 34;
    private const string ReleaseString = "6";
    public override string BorrowBat => "ptcborrow.bat";
    public override string LicVersion => "37.0";

    public override bool Equals(object obj)
    {
        return obj is GTCreo6Definition appDefinition && this.Release.Equals(appDefinition.Release);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(this.BorrowBat, this.LicVersion);
    }

    public override bool IsHigherThan(string lowest)
    {
        return this.Strategy.GetComparableVersion() >= this.Strategy.ConvertToComparableVersion(lowest);
    }

    public override bool IsLowerThan(string highest)
    {
        return this.Strategy.GetComparableVersion() <= this.Strategy.ConvertToComparableVersion(highest);
    }
}

/// <summary>
/// Release "7" with number 35 and license version 38.0, on the new strategy.
/// </summary>
internal class GTCreo7Definition : GTGenericCreoAppDefinition
{
    public GTCreo7Definition(GTCreoAppId appId) : base(new GTCreoNewStrategy(), appId, ReleaseString, ReleaseNumber)
    {
    }

    private const int ReleaseNumber = 35;
    private const string ReleaseString = "7";
    public override string BorrowBat => "ptcborrow.bat";
    public override string LicVersion => "38.0";

    public override bool Equals(object obj)
    {
        return obj is GTCreo7Definition appDefinition && this.Release.Equals(appDefinition.Release);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(this.BorrowBat, this.LicVersion);
    }

    public override bool IsHigherThan(string lowest)
    {
        return this.Strategy.GetComparableVersion() >= this.Strategy.ConvertToComparableVersion(lowest);
    }

    public override bool IsLowerThan(string highest)
    {
        return this.Strategy.GetComparableVersion() <= this.Strategy.ConvertToComparableVersion(highest);
    }
}

/// <summary>
/// Release "9" with number 37 and license version 40.0, using the nine strategy.
/// </summary>
internal class GTCreo9Definition : GTGenericCreoAppDefinition
{
    public GTCreo9Definition(GTCreoAppId appId) : base(new GTCreoNineStrategy(), appId, ReleaseString, ReleaseNumber)
    {
    }

    private const int ReleaseNumber = 37;
    private const string ReleaseString = "9";
    public override string BorrowBat => "ptcborrow.bat";
    public override string LicVersion => "40.0";

    public override bool Equals(object obj)
    {
        return obj is GTCreo9Definition appDefinition && this.Release.Equals(appDefinition.Release);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(this.BorrowBat, this.LicVersion);
    }

    public override bool IsHigherThan(string lowest)
    {
        return this.Strategy.GetComparableVersion() >= this.Strategy.ConvertToComparableVersion(lowest);
    }

    public override bool IsLowerThan(string highest)
    {
        return this.Strategy.GetComparableVersion() <= this.Strategy.ConvertToComparableVersion(highest);
    }
}

/// <summary>
/// Release "10" with number 38 and license version 41.0, using the ten strategy.
/// </summary>
internal class GTCreo10Definition : GTGenericCreoAppDefinition
{
    public GTCreo10Definition(GTCreoAppId appId) : base(new GTCreoTenStrategy(), appId, ReleaseString, ReleaseNumber)
    {
    }

    private const int ReleaseNumber = 38;
    private const string ReleaseString = "10";
    public override string BorrowBat => "ptcborrow.bat";
    public override string LicVersion => "41.0";

    public override bool Equals(object obj)
    {
        return obj is GTCreo10Definition appDefinition && this.Release.Equals(appDefinition.Release);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(this.BorrowBat, this.LicVersion);
    }

    public override bool IsHigherThan(string lowest)
    {
        return this.Strategy.GetComparableVersion() >= this.Strategy.ConvertToComparableVersion(lowest);
    }

    public override bool IsLowerThan(string highest)
    {
        return this.Strategy.GetComparableVersion() <= this.Strategy.ConvertToComparableVersion(highest);
    }
}

/// <summary>
/// Release "8" with number 36 and license version 39.0, on the new strategy.
/// </summary>
internal class GTCreo8Definition : GTGenericCreoAppDefinition
{
    public GTCreo8Definition(GTCreoAppId appId) : base(new GTCreoNewStrategy(), appId, ReleaseString, ReleaseNumber)
    {
    }

    private const int ReleaseNumber = 36;
    private const string ReleaseString = "8";
    public override string BorrowBat => "ptcborrow.bat";
    public override string LicVersion => "39.0";

    public override bool Equals(object obj)
    {
        return obj is GTCreo8Definition appDefinition && this.Release.Equals(appDefinition.Release);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(this.BorrowBat, this.LicVersion);
    }

    public override bool IsHigherThan(string lowest)
    {
        return this.Strategy.GetComparableVersion() >= this.Strategy.ConvertToComparableVersion(lowest);
    }

    public override bool IsLowerThan(string highest)
    {
        return this.Strategy.GetComparableVersion() <= this.Strategy.ConvertToComparableVersion(highest);
    }
}

/// <summary>
/// Strategy that finds installs through the registry and compares builds by shipcode.
/// </summary>
internal class GTCreoOldStrategy : GTAbstractCreoStrategy
{
    /// <summary>
    /// Expects a letter followed by digits. The letter's character code is weighted by 1000 and the
    /// digits are added, except that a leading 'U' counts as 0. For example, "M030" gives 77030 and
    /// "U040" gives 40. Null or dotted input yields 0. An empty string or a non-numeric tail throws
    /// and is caught as 0.
    /// </summary>
    public override long ConvertToComparableVersion(string version)
    {
        try
        {
            if (version == null || version.Contains('.'))
            {
                return 0;
            }

            return (long)(version[0] == 'U' ? 0ul : 1000ul * version[0]) + int.Parse(version.Substring(1));
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// Uses Shipcode, not Release, so a definition with no shipcode compares as 0.
    /// </summary>
    public override long GetComparableVersion()
    {
        return this.ConvertToComparableVersion(this.Definition.Shipcode);
    }

    public override string GetWtTemplate()
    {
        return "GARDENOR.Resources.db3.vm";
    }

    /// <summary>
    /// Searches each of the four roots at root + Name + "\" + Release and treats every subkey there
    /// as one build. Nothing is deduplicated, so a build that validates under more than one root is
    /// added once per root.
    /// </summary>
    public override IEnumerable<IGTAppDefinition> ReadRegistry()
    {
        List<IGTAppDefinition> list = new();

        foreach (var loc in this.RegistryLocations)
        {
            var regPath = loc + this.Definition.Name + @"\" + this.Definition.Release;
            var regKey = GTRegistryReaderUtil.ReadLocalMachine(regPath);
            var subKeyNames = GTRegistryReaderUtil.GetSubKeyNames(regKey);

            this.ApplyRegistryValues(list, regPath, subKeyNames);
        }

        return list;
    }

    /// <summary>
    /// Sets only the directory paths and display name. Release and Shipcode keep their existing
    /// values.
    /// </summary>
    public override void SetByPath(string path)
    {
        SetProperty(this.Definition, "CommonFilesLocation", GTFileUtil.PathCombine(path, "Common Files"));
        SetProperty(this.Definition, "InstallDir",
            GTFileUtil.PathCombine(path, this.Definition.AppId.GetApplicationTypeAttribute()));
        SetProperty(this.Definition, "InstallLocation",
            GTFileUtil.PathCombine(path, this.Definition.AppId.GetApplicationTypeAttribute()));

        SetProperty(this.Definition, "DisplayName",
            "PTC " + this.Definition.AppId.GetStringAttribute());
    }

    /// <summary>
    /// Uses the shared layout with MECH_LP under the mech folder.
    /// </summary>
    public override void WritePsfKey(GTCreoApp app, string gardenorPsf)
    {
        this.WriteOldPsfKey(app, gardenorPsf);
    }
}
