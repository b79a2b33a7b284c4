using System.Collections.Concurrent;
using App_CED.DApp.CoCreate.Enum;
using App_CED.Database;
using CommunityToolkit.Mvvm.DependencyInjection;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.Logging;
using GARDENOR.Shared.Messages;
using NLog;
using Shared.AppStatus;
using Shared.Const;
using Shared.DApp.Generic;
using Shared.DApp.Generic.Interfaces;
using Shared.DB.Model;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Messages.Impl;

namespace GARDENOR.Core.DApp.CoCreate;

/// <summary>
/// Builds the Modeling projects stored in sut.db (CED projects of type Modeling), merged with the
/// CoCreate system settings, each on the installed Modeling release that its version names.
/// </summary>
[GTProjectBuilder]
public class GTModelingProjectBuilder : GTAbstractProjectBuilder<GTCedLicenseContext, GTTblCedProjectDTO>
{
    private const string ProductName = "Creo Elements/Direct Modeling";
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    public GTModelingProjectBuilder() : base(new GTCedLicenseContext())
    {
    }

    protected override List<GTTblCedProjectDTO> GetProjects() => new GTCedDatabase().GetProjects().Where(p => p.Type == GTCedType.Modeling).ToList();

    protected override List<IGTGenericProject> CreateAllProjects(List<GTTblCedProjectDTO> projects)
    {
        var prjs = new ConcurrentBag<IGTGenericProject>();
        Parallel.ForEach(projects, p =>
        {
            if (!AppContext.AppStatus.Contains(GTAppStates.Admin))
            {
                // Locked projects and grouped projects without the user's rights are left out.
                if (p.Locked == GTYesNo.Yes || p.UseGroups == GTYesNo.Yes && !UserHasProjectRights(p.Id, GTProjectType.Modeling)) return;
                GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.Project, p.DisplayName));
            }
            var prj = Build(p);
            if (prj != null) prjs.Add(prj);
        });
        return prjs.ToList();
    }

    public override IGTGenericProject DoCreateOne(GTTblCedProjectDTO prj)
    {
        var res = Build(prj);
        if (res != null) Ioc.Default.GetService<GTProjectRegistry>()?.StoreProject(res);
        return res;
    }

    /// <summary>
    /// Outside admin mode the project is a clone merged with the system settings; a project without an
    /// installed release is logged and skipped (null).
    /// </summary>
    private GTModelingProject Build(GTTblCedProjectDTO p)
    {
        try
        {
            var sysEnv = new GTTblCedSystemEnv().AsInterface();
            sysEnv.StandardSystemEnvs = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
            var prj = p;
            if (!AppContext.AppStatus.Contains(GTAppStates.Admin))
            {
                sysEnv = sysEnv.MergeSystemEnvs(ValidationContext.SystemEnvHandler.GetSysEnv<IGTCedSystemEnvs>());
                prj = ((GTTblCedProjectDTO)p.Clone()).CedMergeWithSysEnv(sysEnv);
            }
            return new GTModelingProject(new GTModelingApp(SearchDefinition(prj)), prj, sysEnv, LicContext);
        }
        catch (Exception e)
        {
            GTProjectLogger.GetInstance().AddMessage(p.Id, GTProjectType.Modeling, GTProjectLogger.GenerateHeader(p.Name));
            GTProjectLogger.GetInstance().AddMessage(p.Id, GTProjectType.Modeling, "ERROR: No Creo Elements/Direct Modeling found. Project will be skipped.", "Install_Dir: " + p.InstallDir);
            GTProjectLogger.GetInstance().LogProjectToFile(p.Id, GTProjectType.Modeling, p.Name);
            Logger.Debug("ERROR: In project {0}, {1}. Cause {2}", p.Id, p.Name, e);
            return null;
        }
    }

    /// <summary>
    /// Admins get an empty definition of the stored version; Path and WF2025 take the install folder of the
    /// project; Highest (no definition class) takes the highest installed release.
    /// </summary>
    private GTAbstractModelingAppDefinition SearchDefinition(GTTblCedProjectDTO prj)
    {
        var type = prj.Version.GetDefinitionAttribute();
        if (AppContext.AppStatus.Contains(GTAppStates.Admin))
            return (GTAbstractModelingAppDefinition)Activator.CreateInstance(type ?? typeof(GTModeling205Definition));
        if (prj.Version is GTCedVersion.Path or GTCedVersion.WF2025)
        {
            var def = new GTModeling205Definition();
            def.InitByPath(prj.InstallDir);
            return def;
        }
        var registry = GTAppDefinitionRegistry.GetRegistry();
        return (GTAbstractModelingAppDefinition)(type == null ? registry.GetHighestByName(ProductName) : registry.GetHighestByNameAndRelease(type, ProductName))
               ?? throw new InvalidOperationException($"{prj.Version} is not installed");
    }
}
