/*
 * Finds an AutoCAD-family install in the registry and builds its launch command; subclasses supply
 * the registry layout, the version comparison and path setting. Each strategy gets a registry
 * version and product code, then is bound to one definition through SetDefinition. Every member
 * that reads Definition needs that call first, because Definition starts as null. ReadRegistry
 * hands a fresh list to CreateDefinition, which adds whatever it finds.
 */
using App_AutoCad.DApp.AutoCad.Enums;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Util;

namespace GARDENOR.Core.DApp.AutoCad;

public abstract class GTAbstractAutoCadStrategy : IGTAutoCadStrategy
{
    protected GTGenericAutoCadAppDefinition Definition { get; set; } = null!;
    public string ProductCode { get; }
    public string RegVersion { get; }

    protected GTAbstractAutoCadStrategy(string regVersion, string productCode)
    {
        RegVersion = regVersion;
        ProductCode = productCode;
    }

    /// <summary>
    /// AutoCad, Architecture and Mechanical get a /product switch taken from the app id's
    /// application type attribute. AutoCadLt and any unlisted id get only the quoted call of the
    /// executable.
    /// </summary>
    public string GetAutoCadStartString()
    {
        var startString = "call \"" + GetExecFile() + "\"";
        switch (Definition.AppId)
        {
            case GTAutoCadAppId.AutoCad:
            case GTAutoCadAppId.Architecture:
            case GTAutoCadAppId.Mechanical:
                return startString + " /product " + GTEnumHelperUtil.GetApplicationTypeAttribute(Definition.AppId);
            case GTAutoCadAppId.AutoCadLt:
                return startString;
            default:
                return startString;
        }
    }

    public string GetExecFile()
    {
        return GTFileUtil.PathCombine(GetExecutionDir(), Definition.Exe);
    }

    public string GetExecutionDir()
    {
        return Definition.InstallPath;
    }

    public string GetRelease()
    {
        return Definition.Release;
    }

    public IEnumerable<IGTAppDefinition> ReadRegistry()
    {
        var retList = new List<IGTAppDefinition>();
        CreateDefinition(retList);

        return retList;
    }

    public void SetDefinition(GTGenericAutoCadAppDefinition d)
    {
        Definition = d;
    }

    /// <summary>
    /// The property is looked up on the runtime type, public or not. A missing name is silently
    /// ignored, and a property whose type does not accept a string makes SetValue throw.
    /// </summary>
    protected static void SetProperty(IGTAutoCadDefinition obj, string propName, string value)
    {
        var p = obj.GetType()
            .GetProperty(propName,
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance);

        if (p != null)
            p.SetValue(obj, value, null);
    }

    public abstract long ConvertToComparableVersion(string version);
    public abstract long GetComparableVersion();
    public abstract void SetByPath(string path);
    protected abstract void CreateDefinition(List<IGTAppDefinition> list);
}
