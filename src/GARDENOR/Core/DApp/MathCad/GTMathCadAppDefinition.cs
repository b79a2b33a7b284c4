/*
 * Describes one MathCad install, keyed by its InstallPath. Release and version both come from the
 * install folder's name with the "Mathcad Prime " prefix removed. That release string is turned
 * into a number for comparisons. The constructor puts the definition into a "MathCad" project
 * group, and FindAll finds no further definitions.
 */
namespace GARDENOR.Core.DApp.MathCad;

using AutoProjectApp.DApp;
using Shared.DApp.Generic;
using global::Shared.DApp.Generic;
using global::Shared.DB.DTO;
using global::Shared.Util;
using System.Collections.Generic;
using System.IO;

#nullable enable

public class GTMathCadAppDefinition : GTAbstractDefinition, IGTMathCadDefinition
{
    #region Public constructors

    public GTMathCadAppDefinition() : base()
    {
        // The group uses GTAutoGroupPositions.MathCad for its position and a
        // GTGenericProjectCreator to build projects.
        AutoGroup = new GTProjectGroup("MathCad", GTAutoGroupPositions.MathCad, true, new GTGenericProjectCreator(), GTGroupType.Project);

        Name = "MathCad";
        SoftwareType = "MathCad";
    }
    #endregion Public constructors
    public string? InstallPath { get; set; }

    #region Public methods as IGTMathCadDefinition

    public override IEnumerable<IGTAppDefinition> FindAll()
    {
        // A new empty list is returned on every call.
        return new List<IGTAppDefinition>();
    }

    public override long GetComparableRelease()
    {
        var split = GetRelease().Split('.');

        try
        {
            return int.Parse(split[0]) * 1000 + int.Parse(split[1]) * 100L;
        }
        catch
        {
            return 0;
        }
    }

    public override long GetComparableVersion()
    {
        try
        {
            // GetRelease runs outside the try in GetComparableRelease, so a null InstallPath
            // throws there. That exception is caught here, and the version becomes 0.
            return GetComparableRelease();
        }
        catch
        {
            return 0;
        }
    }

    public string GetExecFile()
    {
        return GTFileUtil.PathCombine(InstallPath, ExeFile);
    }

    public string GetExecutionDir()
    {
        // The null-forgiving operator does no check; a definition without InstallPath returns
        // null.
        return InstallPath!;
    }

    public string GetInstallDir()
    {
        return InstallPath!;
    }

    public string GetRelease()
    {
        // Trim('\\') removes a trailing backslash so that GetFileName returns the folder name
        // rather than an empty string. GetVersion returns the same string.
        return Path.GetFileName(InstallPath!.Trim('\\')).Replace("Mathcad Prime ", "");
    }

    public string GetVersion()
    {
        return Path.GetFileName(InstallPath!.Trim('\\')).Replace("Mathcad Prime ", "");
    }

    public override bool IsHigherThan(string lowest)
    {
        // Both bound checks return true for any argument.
        return true;
    }

    public override bool IsLowerThan(string highest)
    {
        return true;
    }

    #endregion Public methods as IGTMathCadDefinition
    #region Private fields

    private const string ExeFile = "MathcadPrime.exe";

    #endregion Private fields
}
