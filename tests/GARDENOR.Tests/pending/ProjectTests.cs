using System.Reflection;
using System.Runtime.InteropServices;
using Api.Enums.SUT;
using GARDENOR.Context;
using GARDENOR.Core;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Core.DApp.Creo.Builder;
using GARDENOR.License;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Generic.ConfigTasks;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DB.Model;
using Shared.AppStatus;
using Shared.DApp.Generic;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Starter.License;
using Shared.Util;
using Xunit;

namespace GARDENOR.Tests;

// Tests of J02, J07/J39 and J15 that wait for the project-model, database, licence and UI folders to be in the build,
// and for the application context to be reachable without WPF (GTContextProvider registers MainWindow, and the
// loggers named with typeof(App) load App). Steps that need WPF's dispatcher (the view-model steps of a project's
// validation, so the config.pro/config.sup/mapkeys writers and the full start) or the registry that discovery reads
// are not run here; the tests start from the step after. They share the program's static environment (root folder,
// contexts, licence client resolver) with LicenseTests and DatabaseTests: run them in one collection.
public class ProjectTests : IDisposable
{
    private static readonly string Root = Directory.CreateTempSubdirectory("gardenor-prj").FullName;

    static ProjectTests()
    {
        var software = Directory.CreateDirectory(Path.Combine(Root, "software")).FullName;
        File.WriteAllText(Path.Combine(software, "GARDENOR.exe"), string.Empty);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Root, "appdata")).FullName);
        typeof(GTAppUtil).GetField("_rootDir", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, Root);
        try
        {
            NativeLibrary.SetDllImportResolver(typeof(GTLicenseManager).Assembly, (name, _, _) =>
                name == "gt_user_x86e_win64.dll" ? NativeLibrary.Load(Path.Combine(software, name)) : IntPtr.Zero);
        }
        catch (InvalidOperationException)
        {
        }

        var sut = Path.Combine(Directory.CreateDirectory(Path.Combine(Root, "configuration", "database")).FullName, "sut.db");
        SutEntities.CreateDatabase(sut);
        using var db = new SutEntities($"data source={sut};Password=<DATABASE_PASSWORD>");
        db.TblProject.Add(new GTTblProject { TxtProjectName = "Creo Demo", TxtApplProiName = "Creo Demo", TxtCreoappid = "0" });
        db.TblProject.Add(new GTTblProject { TxtProjectName = "Other", TxtApplProiName = "Other", TxtCreoappid = "0" });
        db.SaveChanges();
    }

    private readonly List<GTAskUserMessage> _asked = new();

    public ProjectTests()
    {
        GTContextProvider.AppContext.Init();
        GTMessenger.Register<GTAskUserMessage>(_asked, (_, m) => _asked.Add(m));
    }

    public void Dispose() => GTMessenger.Unregister<GTAskUserMessage>(_asked);

    // The builder's own filter as it runs for a command-line start; the projects are not made (that needs WPF).
    private sealed class CapturingCreoBuilder : GTCreoProjectBuilder
    {
        public List<GTCreoProjectDto> Seen { get; private set; }

        protected override List<IGTGenericProject> CreateAllProjects(List<GTCreoProjectDto> projects)
        {
            Seen = projects;
            return new List<IGTGenericProject>();
        }
    }

    // J02: -gardenor:p=<name> picks the named project of sut.db, whatever the letter case.
    [Fact]
    public void NamedProjectIsFoundCaseInsensitivelyForACommandLineStart()
    {
        GTContextProvider.AppContext.CmdArgs["gardenor:p"] = "creo DEMO";
        try
        {
            var builder = new CapturingCreoBuilder();
            Assert.Empty(builder.Create(false));
            Assert.Equal(new[] { "Creo Demo" }, builder.Seen.Select(p => p.TxtProjectName));
        }
        finally
        {
            GTContextProvider.AppContext.CmdArgs.Remove("gardenor:p");
        }
    }

    // J15: without a command-line project every project of sut.db goes to the builder.
    [Fact]
    public void WithoutANamedProjectEveryProjectOfSutDbIsBuilt()
    {
        var builder = new CapturingCreoBuilder();
        builder.Create(false);
        Assert.Equal(new[] { "Creo Demo", "Other" }, builder.Seen.Select(p => p.TxtProjectName).OrderBy(x => x));
    }

    // J15: a project's version range (lowest to highest ship code) picks the highest Creo build inside it.
    [Fact]
    public void CreoVersionRangePicksTheHighestBuildInsideTheRange()
    {
        var registry = GTAppDefinitionRegistry.GetRegistry();
        registry.ResetRegistry();
        var builds = new[] { "M040", "M080", "M120" }.Select(s => new GTCreo5Definition(GTCreoAppId.Parametric) { Shipcode = s }).ToList();
        registry.StoreDefinition(builds);
        var name = builds[0].GetName();

        Assert.Equal("M080", registry.GetHighestBetweenByNameAndRelease(typeof(GTCreo5Definition), name, "M050", "M100").GetVersion());
        Assert.Equal("M120", registry.GetHighestByNameAndRelease(typeof(GTCreo5Definition), name).GetVersion());
        Assert.Null(registry.GetHighestBetweenByNameAndRelease(typeof(GTCreo5Definition), name, "M130", "M200"));
        registry.ResetRegistry();
    }

    // J07/J39: the licensed process of a Creo start asks the refusing licence server, starts nothing, names the failed
    // features in the "no valid licence" dialog and deletes its batch file.
    [Fact]
    public void CreoStartIsRefusedWhenTheLicenceServerRefuses()
    {
        var servers = GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.GetAllGardenorLicServer();
        var server = new GARDENORLicServer { Id = 1, SystemEnvId = 1, Active = GTYesNo.Yes, MainServers = "27000@localhost" };
        servers.Add(server);
        var batch = Path.Combine(Root, "start.bat");
        File.WriteAllText(batch, "@echo off");
        try
        {
            GTContextProvider.LazyLoadContext.StarterContext.Value.LicenseManager = new GTLicenseManager(false);
            var creo = new GTCreoLicenseContext();
            using var process = new GTLicensedProcess<GTCreoLicenseContext>();
            process.Start(new GTStartBehavior<GTCreoLicenseContext>(1, creo, Root, batch, "xtop", GTAppStates.DoNotSend, "", _ => { }),
                new GTStarterAppLicenseContext(), true);

            Assert.Single(_asked);
            Assert.Contains("gardenor_creo", creo.GetFailedLicenses());
            Assert.False(File.Exists(batch));
        }
        finally
        {
            servers.Remove(server);
        }
    }
}
