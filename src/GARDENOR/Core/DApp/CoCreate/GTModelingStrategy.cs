using System.Diagnostics;
using Microsoft.Win32;
using Shared.DApp.Generic;
using Shared.Util;

namespace GARDENOR.Core.DApp.CoCreate;
/// <inheritdoc cref="GTAbstractCoCreateStrategy{GTAbstractModelingAppDefinition}"/>
public class GTModelingStrategy:GTAbstractCoCreateStrategy<GTAbstractModelingAppDefinition>
{
    private readonly string[] _loc = {@"SOFTWARE\CoCreate\SolidDesigner\",@"SOFTWARE\WOW6432Node\CoCreate\SolidDesigner\"};
    public GTModelingStrategy(string regVersion):base(regVersion)
    {
    }
    /// <inheritdoc/>
    protected override void CreateDefinition(List<IGTAppDefinition> list)
    {
        foreach (var loc in _loc)
        {
            try
            {
                var baseKey = GTRegistryReaderUtil.ReadLocalMachine($@"{loc}{RegVersion}");
                // This skips only this location, so when the native key is missing the WOW6432Node view
                // is still tried.
                if (baseKey == null) continue;
                // A missing value or key throws here; the catch below then drops this location and
                // moves on to the next one.
                var currentVersion = baseKey.GetValue("CurrentVersion").ToString();
                var regKey = GTRegistryReaderUtil.ReadLocalMachine($@"{loc}{currentVersion}");
                var configLang = regKey.GetValue("ConfigLang").ToString();
                var demomode = regKey.GetValue("DEMOMODE").ToString();
                var description = regKey.GetValue("Description").ToString();
                var licenseServer = regKey.GetValue("LicenseServer").ToString();
                var path = regKey.GetValue("PathName").ToString();
                var type = regKey.GetValue("SoftwareType").ToString();
                var title = regKey.GetValue("Title").ToString();
                // Activator needs a public parameterless constructor on the definition's type.
                var d = (IGTModelingDefinition) Activator.CreateInstance(Definition.GetType());
                d.ConfigLang = configLang;
                d.Demomode = demomode;
                d.Description = description;
                d.LicServer = licenseServer;
                d.PathName = path;
                d.InstallType = type;
                d.Title = title;
                d.SoftwareVersion = currentVersion;
                if (File.Exists(d.GetExecFile())) list.Add(d);

            }
            catch
            {
            }
        }
    }
    public override long ConvertToComparableVersion(string version)
    {
        var splitVersion = version.Split('.');
        if (splitVersion.Length != 4)
        {
            return 0;
        }

        // Five digits per part, since a file version part goes up to 65535.
        return ((int.Parse(splitVersion[0]) * 100000L + int.Parse(splitVersion[1])) * 100000L + int.Parse(splitVersion[2])) * 100000L + int.Parse(splitVersion[3]);
    }

    /// <inheritdoc/>
    public override long GetComparableVersion()
    {
        // Reads Release, not SoftwareVersion, so the comparison depends on Release holding a
        // four-part version.
        return ConvertToComparableVersion(Definition.Release);
    }
    /// <inheritdoc/>
    public override string GetExecFile() => GTFileUtil.PathCombine(GetExecutionDir(),Definition.Exe);
    /// <inheritdoc/>
    public override string GetExecutionDir()=>Definition.PathName;
    /// <inheritdoc/>
    public override string GetInstallDir()=>Definition.PathName;
    /// <inheritdoc/>
    public override string GetRelease()=>Definition.SoftwareVersion?[..4];
    /// <inheritdoc/>
    public override string GetVersion() => Definition.SoftwareVersion?[..4];
    /// <summary>
    /// Reads the file version of binx64\SolidDesigner.exe under the given folder and stores it on
    /// Definition by property name, together with the folder. A missing executable throws from
    /// FileVersionInfo before either property is set.
    /// </summary>
    public void SetByPath(string path)
    {
        SetProperty(Definition, "SoftwareVersion", FileVersionInfo.GetVersionInfo(GTFileUtil.PathCombine(path, "binx64", "SolidDesigner.exe")).FileVersion);
        SetProperty(Definition, "PathName", path);
    }
}
