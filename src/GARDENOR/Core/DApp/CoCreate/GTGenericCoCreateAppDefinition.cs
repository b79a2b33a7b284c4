/*
 * Base definition for an installed application that delegates its paths, versions, languages and
 * registry search to a strategy of type S. The constructor registers the new object with its
 * strategy, so the strategy's getters read this definition's fields. GetComparableRelease and
 * GetComparableVersion both return the strategy's comparable version.
 */
using System.Collections.Generic;
using GARDENOR.Shared.DApp.Generic;
using Shared.AppStatus;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.CoCreate;
/// <inheritdoc cref="GARDENOR.Shared.DApp.Generic.GTAbstractDefinition" />
/// <inheritdoc cref="IGTCoCreateDefinition" />
/// <inheritdoc cref="IGTAppDefinition" />
public abstract class GTGenericCoCreateAppDefinition<S> : GTAbstractDefinition, IGTCoCreateDefinition 
    where S : IGTCoCreateStrategy 
{
    protected double ComparableVersion { get; set; }
    public string Exe { get; protected set; }
    public string SoftwareVersion { get; set; }
    public S Strategy { get; }
    public string Title { get; set; }
    protected GTGenericCoCreateAppDefinition(S strategy, GTAppStates flag) : base(flag)
    {
        Strategy = strategy;
        // This runs inside the base-class constructor, before any derived constructor body has set
        // its fields.
        strategy.SetDefinition(this);
        
    }
    /// <inheritdoc/>
    public override IEnumerable<IGTAppDefinition> FindAll() => Strategy.ReadRegistry();
    /// <inheritdoc/>
    public override long GetComparableRelease() => Strategy.GetComparableVersion();
    /// <inheritdoc/>
    public override long GetComparableVersion() => Strategy.GetComparableVersion();
    public string GetExecFile() => Strategy.GetExecFile();
    /// <inheritdoc/>
    public string GetRelease() => Strategy.GetRelease();
    /// <inheritdoc/>
    public string GetVersion() => Strategy.GetVersion();
    /// <summary>
    /// Both bounds are inclusive: when the comparable values are equal, IsHigherThan and
    /// IsLowerThan both return true.
    /// </summary>
    public override bool IsHigherThan(string lowest) => Strategy.GetComparableVersion() >= Strategy.ConvertToComparableVersion(lowest);
    public override bool IsLowerThan(string highest) => Strategy.GetComparableVersion() <= Strategy.ConvertToComparableVersion(highest);
    public List<string> GetAllLang() => Strategy.GetAllLangs();
    public string GetExecutionDir() => Strategy.GetExecutionDir();

    public string GetInstallDir() => Strategy.GetInstallDir();

    public List<string> GetInstalledLang() => Strategy.GetInstalledLangs();

}
