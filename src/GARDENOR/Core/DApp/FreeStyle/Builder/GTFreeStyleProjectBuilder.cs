/*
 * Builds FreeStyle projects in three steps. GetProjects reads them from the sut database,
 * CreateAllProjects keeps the ones the user may see, and Build wraps each one in a project with
 * its own app definition, its system settings and the builder's license context. In admin mode
 * every project is kept, and the FreeStyle system settings are not merged in.
 */
using AutoProjectApp.DApp;
using CommunityToolkit.Mvvm.DependencyInjection;
using Database.Model;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB;
using Shared.AppStatus;
using Shared.DApp.Generic;
using Shared.DApp.Generic.Interfaces;
using Shared.DB.Model;
using Shared.Enums.SUT;

namespace GARDENOR.Core.DApp.FreeStyle.Builder;

/// <summary>
/// Builds the FreeStyle ("Apps") projects stored in sut.db on the one fixed FreeStyle definition.
/// </summary>
[GTProjectBuilder]
public class GTFreeStyleProjectBuilder : GTAbstractProjectBuilder<GTFreeStyleLicenseContext, GTFreeStyleProjectDto>
{
    public GTFreeStyleProjectBuilder() : base(new GTFreeStyleLicenseContext())
    {
    }

    protected override List<GTFreeStyleProjectDto> GetProjects() => SutDbContext.Db.GetFreeStyleProjects();

    /// <summary>
    /// Example: an unlocked project with UseGroups No passes. With UseGroups Yes, it passes only if
    /// UserHasProjectRights is true for its ProjectId. A locked project passes only for admins.
    /// </summary>
    protected override List<IGTGenericProject> CreateAllProjects(List<GTFreeStyleProjectDto> projects) => projects
        .Where(p => AppContext.AppStatus.Contains(GTAppStates.Admin) ||
                    p.IsLocked != GTYesNo.Yes && (p.UseGroups != GTYesNo.Yes || UserHasProjectRights(p.ProjectId, GTProjectType.FreeStyle)))
        .Select(Build).ToList();

    public override IGTGenericProject DoCreateOne(GTFreeStyleProjectDto prj)
    {
        var res = Build(prj);
        // Build here always constructs a new project instead of returning null on failure, so the
        // result is stored without a null check.
        Ioc.Default.GetService<GTProjectRegistry>()?.StoreProject(res);
        return res;
    }

    private IGTGenericProject Build(GTFreeStyleProjectDto p)
    {
        var sysEnv = new GTTblFreeStyleSystemEnvs().AsInterface();
        // The standard settings are set first, so they are in place before the merge, and also for
        // admins, who skip the merge.
        sysEnv.StandardSystemEnvs = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
        if (!AppContext.AppStatus.Contains(GTAppStates.Admin))
        {
            sysEnv = sysEnv.MergeSystemEnvs(ValidationContext.SystemEnvHandler.GetSysEnv<IGTFreestyleSystemEnvs>());
        }
        // Each project gets its own definition made from its working directory and executable.
        // LicContext is the base-class context set up from the constructor.
        return new GTFreeStyleProject(new GTFreeStyleApp(new GTFreeStyleAppDefinition(p.WorkingDir, p.Executable)), p, sysEnv, LicContext);
    }
}
