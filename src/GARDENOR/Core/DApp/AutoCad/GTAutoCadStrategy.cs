/*
 * Finds a non-LT AutoCAD product install in the local machine registry and creates a definition
 * carrying its install path and release. Versions compare as the numeric release plus the app id's
 * numeric product id.
 */
using System.IO;
using Microsoft.Win32;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Util;

namespace GARDENOR.Core.DApp.AutoCad;

public class GTAutoCadStrategy : GTAbstractAutoCadStrategy
{
    private readonly string _installLoc = "Location";
    private readonly string _loc = "SOFTWARE\\Autodesk\\AutoCAD";
    private readonly string _release = "UPIRELEASE";

    public GTAutoCadStrategy(string regVersion, string productCode) : base(regVersion, productCode)
    {
    }

    protected override void CreateDefinition(List<IGTAppDefinition> list)
    {
        try
        {
            var read = GTRegistryReaderUtil.ReadLocalMachine(_loc + "\\" + RegVersion);
            if (read == null)
                return;

            // The subkey must start with "ACAD-", then the product code, the app id's product id
            // and a colon. If none matches, the list is left unchanged.
            var firstItem = read.GetSubKeyNames().FirstOrDefault(x =>
                x.StartsWith("ACAD-" + ProductCode + GTEnumHelperUtil.GetProductId(Definition.AppId) + ":"));

            if (firstItem == null)
                return;

            var key = read.OpenSubKey(firstItem);
            if (key == null)
                return;
            var installPath = key.GetValue(_installLoc).ToString();
            var release = key.GetValue(_release).ToString();

            // The copy is built with the bound app id so it matches the same product. A missing
            // Location or UPIRELEASE value throws on ToString and is swallowed by the catch.
            var definition = (IGTAutoCadDefinition)Activator.CreateInstance(Definition.GetType(), Definition.AppId)!;
            definition.InstallPath = installPath;
            definition.Release = release;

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
        // For example, version "2023" with a product id of "5" gives 2028. A non-numeric release
        // or product id throws FormatException.
        var productIdAsInt = int.Parse(GTEnumHelperUtil.GetProductId(Definition.AppId));
        return int.Parse(version) + productIdAsInt;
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
