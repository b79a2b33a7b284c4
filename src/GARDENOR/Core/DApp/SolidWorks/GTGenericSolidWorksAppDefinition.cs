/*
 * Describes one SolidWorks installation as an application definition whose version, paths,
 * languages and discovery are all answered by a strategy object. The constructor links the
 * strategy back to this definition, sets the release string, name and executable name, and builds
 * the automatic project group. After that, each query method forwards to the strategy. Version
 * range checks convert the given bound with the same strategy, so both sides are compared as
 * numbers.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GARDENOR.Context;
using GARDENOR.Shared.DApp.Generic;
using Shared.AppStatus;
using Shared.DApp.Generic;
using Shared.DB.DTO;

namespace GARDENOR.Core.DApp.SolidWorks;

[SuppressMessage("Performance", "CA1822:Member als statisch markieren", Justification = "<Pending>")]
public abstract class GTGenericSolidWorksAppDefinition : GTAbstractDefinition, IGTSolidWorksDefinition
{
    //private constants =========================================================

    private const string ExeName = "SLDWORKS.exe";

    //abstract solidworks properties ============================================

    public abstract string LicVersion { get; } //e.g. SwD22

    //solidworks properties =====================================================

    protected int ComparableVersion { get; }

    public string DisplayName { get; set; } //e.g. 2019 SP4.0
    public string Exe { get; }

    /// <summary>
    /// Provides the path, where solidworks is located.
    /// </summary>
    public string SolidWorksFolder { get; set; }

    public IGTSolidWorksStrategy Strategy { get; }

    //constructors ==============================================================

    protected GTGenericSolidWorksAppDefinition(IGTSolidWorksStrategy strategy, string releaseString) : base(GTAppStates.SolidWorksSyncRunning)
    {
        // The strategy gets its back reference before Release, AutoGroup, Name and Exe are
        // assigned, so those members are still unset while SetDefinition runs.
        Strategy = strategy;
        strategy.SetDefinition(this);

        Release = releaseString;
        // The automatic group is named SolidWorks, sorted at the default position of the
        // SolidWorks grouping, and creates projects through a SolidWorks project creator.
        AutoGroup = new GTProjectGroup("SolidWorks", global::Shared.Enums.GTEnumHelperUtil.GetDefaultSortPos(global::Shared.Enums.GTProjectGrouping.SolidWorks), true, new GTSolidWorksProjectCreator(), GTGroupType.Project);
        Name = "SolidWorks";
        SoftwareType = "";
        Exe = ExeName;
    }

    public override bool IsHigherThan(string lowest)
    {
        // Inclusive comparison: an installation whose comparable version equals the converted
        // lower bound also counts as higher.
        return Strategy.GetComparableVersion() >= Strategy.ConvertToComparableVersion(lowest);
    }

    public override bool IsLowerThan(string highest)
    {
        // Inclusive as well: a version equal to the converted upper bound counts as lower, so a
        // range with equal bounds still matches that one version.
        return Strategy.GetComparableVersion() <= Strategy.ConvertToComparableVersion(highest);
    }

    //sovereigns methods ========================================================

    public override IEnumerable<IGTAppDefinition> FindAll()
    {
        // The strategy finds the installed versions by reading the registry, so calling this on
        // any instance gives the same kind of result.
        return Strategy.ReadRegistry();
    }

    public override long GetComparableRelease()
    {
        // Release and version comparison return the same strategy number, so sorting by either
        // gives the same order.
        return Strategy.GetComparableVersion();
    }

    public override long GetComparableVersion()
    {
        return Strategy.GetComparableVersion();
    }

    public string GetExecFile()
    {
        return Strategy.GetExecFile();
    }

    public string GetRelease()
    {
        return Strategy.GetRelease();
    }

    /// <summary>
    /// Provides the version depending on solidworks version.
    /// </summary>
    /// <returns></returns>
    public string GetVersion()
    {
        return Strategy.GetVersion();
    }

    public List<App_SolidWorks.DApp.SolidWorks.Enums.GTSolidWorksLang> GetAllLang()
    {
        return Strategy.GetAllLangs();
    }

    public string GetExecutionDir()
    {
        return Strategy.GetExecutionDir();
    }

    public List<App_SolidWorks.DApp.SolidWorks.Enums.GTSolidWorksLang> GetInstalledLang()
    {
        return Strategy.GetInstalledLangs();
    }

    public void InitByPath(string path)
    {
        Strategy.SetByPath(path);
    }
}
