/*
 * Finds an AutoCAD LT install in the local machine registry and builds a fresh definition of the
 * bound type for it. Its comparable version is the definition's release string parsed as an
 * integer.
 */
using System.IO;
using Microsoft.Win32;
using Shared.DApp.Generic;
using Shared.Util;

namespace GARDENOR.Core.DApp.AutoCad;

public class GTAutoCadLtStrategy : GTAbstractAutoCadStrategy
{
    private const string Loc = "SOFTWARE\\Autodesk\\AutoCAD LT";
    private const string InstallLoc = "Location";

    public GTAutoCadLtStrategy(string regVersion, string productCode) : base(regVersion, productCode)
    {
    }

    protected override void CreateDefinition(List<IGTAppDefinition> list)
    {
        try
        {
            var read = GTRegistryReaderUtil.ReadLocalMachine(Loc + "\\" + RegVersion);
            if (read == null)
                return;

            // With ProductCode "6" the prefix is "ACADLT-6101:". If no subkey matches, First
            // throws and the catch leaves the list unchanged; a missing Location value does the
            // same.
            var firstItem = read.GetSubKeyNames().First(x => x.StartsWith("ACADLT-" + ProductCode + "101:"));
            var key = read.OpenSubKey(firstItem);
            if (key == null)
                return;

            var installPath = key.GetValue(InstallLoc).ToString();
            // A new instance of the bound definition's runtime type takes the path, so the bound
            // definition is left as it was. The new instance is listed only if its executable
            // exists.
            var definition = (IGTAutoCadDefinition)Activator.CreateInstance(Definition.GetType())!;
            definition.InstallPath = installPath;

            if (File.Exists(definition.GetExecFile()))
                list.Add(definition);
        }
        catch
        {
            // do nothing
        }
    }


    public override long ConvertToComparableVersion(string version)
    {
        return int.Parse(version);
    }

    public override long GetComparableVersion()
    {
        return ConvertToComparableVersion(Definition.Release);
    }

    public override void SetByPath(string path)
    {
        SetProperty(Definition, nameof(IGTAutoCadDefinition.InstallPath), path);
    }
}
