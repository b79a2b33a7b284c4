/*
 * Abstract base for strategies that find installed applications in the registry and describe them
 * through a definition of type D. ReadRegistry hands a fresh list to the subclass's
 * CreateDefinition, and SetDefinition stores the definition that subclass getters read from.
 * ApplyLangValues rebuilds two language lists. AllLang is a fixed set. InstalledLang starts with
 * the empty, system and English entries and grows with languages recognised from subdirectory
 * names under the install directory's personality folder and under the optional corp and site
 * directories.
 */
using System.Reflection;
using Shared.DApp.Generic;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Core.DApp.CoCreate;

/// <inheritdoc cref="IGTCoCreateStrategy" />
public abstract class GTAbstractCoCreateStrategy<D>:IGTCoCreateStrategy where D : IGTCoCreateDefinition {
    
    public abstract long ConvertToComparableVersion(string version);

    public abstract long GetComparableVersion();
    /// <inheritdoc/>
    public abstract string GetExecFile();
    public abstract string GetExecutionDir();
    public abstract string GetInstallDir();
    /// <inheritdoc/>
    public abstract string GetRelease();
    /// <inheritdoc/>
    public abstract string GetVersion();
    /// <summary>
    /// Implementations append each definition they find to the given list; ReadRegistry returns
    /// whatever was added, or an empty list if nothing was.
    /// </summary>
    protected abstract void CreateDefinition(List<IGTAppDefinition> list);
    public List<string> AllLang { get; protected set; }
    protected D Definition { get; set; }
    public List<string> InstalledLang { get; protected set; }
    public string RegVersion { get; }
    protected GTAbstractCoCreateStrategy(string regVersion)
    {
        RegVersion = regVersion;
    }

    /// <summary>
    /// Both lists are replaced on each call. Any exception, such as a missing personality folder,
    /// is swallowed and ends the scan early: the corp and site folders are then never read, and
    /// InstalledLang keeps only the entries gathered so far.
    /// </summary>
    public void ApplyLangValues(string corpDir, string siteDir) {
        try {
            AllLang = new List<string> { "", "Ced_Lang_System", "Ced_Lang_English", "Ced_Lang_German", "Ced_Lang_Italian", "Ced_Lang_French", "Ced_Lang_Spanish","Ced_Lang_Japanese" };
            InstalledLang = new List<string>() { "", "Ced_Lang_System","Ced_Lang_English" };
            var directories = Directory.GetDirectories(GTFileUtil.PathCombine(GetInstallDir(), "personality"));
            AddLangValues(directories);
            if (!corpDir.IsEmpty()) {
                var corpDirectories = Directory.GetDirectories(corpDir);
                AddLangValues(corpDirectories);
            }
            if (!siteDir.IsEmpty()) {
                var siteDirectories = Directory.GetDirectories(siteDir);
                AddLangValues(siteDirectories);
            }
        }
        catch {
            //Ignored
        }
    }

    /// <summary>
    /// Both getters return the live lists, which stay null until ApplyLangValues has run.
    /// </summary>
    public List<string> GetInstalledLangs() => InstalledLang;
    public List<string> GetAllLangs() => AllLang;

    /// <inheritdoc/>
    public IEnumerable<IGTAppDefinition> ReadRegistry()
    {
        var list = new List<IGTAppDefinition>();
        CreateDefinition(list);
        return list;
    }
    /// <inheritdoc/>
    public void SetDefinition(IGTCoCreateDefinition d)=>Definition=(D) d;
    /// <summary>
    /// Looks the property up by name among public and non-public instance properties; a name with
    /// no match is ignored without error.
    /// </summary>
    protected static void SetProperty(IGTCoCreateDefinition obj, string propName, string value) {
        var prop = obj.GetType().GetProperty(propName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        if (prop != null) {
            prop.SetValue(obj, value, null);
        }

    }
    /// <summary>
    /// Only the last path segment is matched, case-insensitively, so a folder named German or
    /// GERMAN both add Ced_Lang_German. Unrecognised names are skipped, and so are names already in
    /// the list, so a language found in the install, corp and site folders appears only once.
    /// </summary>
    private void AddLangValues(IEnumerable<string> dirs) {
        foreach(var s in dirs.Select(Path.GetFileName))
        {
            switch(s.ToLower())
            {
                case "german":
                    if (InstalledLang.Contains("Ced_Lang_German")) continue;
                    InstalledLang.Add("Ced_Lang_German");
                    break;
                case "french":
                    if (InstalledLang.Contains("Ced_Lang_French")) continue;
                    InstalledLang.Add("Ced_Lang_French");
                    break;
                case "italian":
                    if (InstalledLang.Contains("Ced_Lang_Italian")) continue;
                    InstalledLang.Add("Ced_Lang_Italian");
                    break;
                case "spanish":
                    if (InstalledLang.Contains("Ced_Lang_Spanish")) continue;
                    InstalledLang.Add("Ced_Lang_Spanish");
                    break;
                case "japanese":
                    if(!InstalledLang.Contains("Ced_Lang_Japanese"))
                    {
                        InstalledLang.Add("Ced_Lang_Japanese");
                    }
                    break;
            }
        }
            
    }
}
