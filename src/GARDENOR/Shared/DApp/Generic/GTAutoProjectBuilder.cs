namespace GARDENOR.Shared.DApp.Generic;

#nullable enable

using System.Collections.Generic;
using global::Shared.DApp;
using global::Shared.DApp.Generic;
using global::Shared.License;
using Starter;

/// <summary>
/// Project builder whose projects come only from DoCreateAutoProject; no stored configurations are
/// read.
/// </summary>
public abstract class GTAutoProjectBuilder<Lc, Pc> : GTAbstractProjectBuilder<Lc, Pc> where Lc : GTAbstractLicenseContext where Pc : class, IGTProjectConfiguration
{
    protected abstract List<IGTGenericProject> DoCreateAutoProject();

    /// <summary>
    /// The record of an auto project: the next auto-project id of this build and its application's name, so
    /// that the registry and the groupings keep the auto projects apart and -p=NAME finds them.
    /// </summary>
    protected static GARDENOR.Shared.DB.DTO.GTCreoProjectDto NewAutoProjectDto(IGTAppDefinition definition) => new()
    {
        ProjectId = global::Shared.DApp.Interfaces.GTAutoProjectIds.GetInstance().NextId(),
        ProjectName = definition.GetName(),
        DisplayName = definition.GetName()
    };

    #region Protected methods

    protected override List<IGTGenericProject> CreateAllProjects(List<Pc> projects)
    {
        // The stored project list is ignored; auto projects are created only when the user may see
        // them.
        return UserContext.UserRights.CanSeeAutoProject ? DoCreateAutoProject() : new List<IGTGenericProject>();
    }
    protected override List<Pc> GetProjects()
    {
        // No stored configurations, so the list passed to CreateAllProjects is always empty.
        return new List<Pc>();
    }

    protected override bool IsActive()
    {
        return UserContext.UserRights.CanSeeAutoProject;
    }

    #endregion Protected methods

    #region Protected constructors

    protected GTAutoProjectBuilder(Lc licContext) : base(licContext)
    {

    }

    #endregion Protected constructors

}
