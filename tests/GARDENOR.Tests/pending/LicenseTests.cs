using System.Reflection;
using System.Runtime.InteropServices;
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.Context;
using GARDENOR.DApp.SolidWorks.License.impl;
using GARDENOR.License;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.License;
using GARDENOR.Shared.DApp.SolidWorks;
using GARDENOR.Shared.Lics;
using GARDENOR.Shared.Quartz;
using Microsoft.Extensions.DependencyInjection;
using Shared.AppStatus;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using Xunit;

namespace GARDENOR.Tests;

public class LicenseTests
{
    private static readonly string Root = Directory.CreateTempSubdirectory("gardenor-lic").FullName;

    static LicenseTests()
    {
        // The program runs as <root>/software/GARDENOR.exe and extracts its licence client there; the
        // client is loaded from that folder, as Windows does for the folder of the executable.
        var software = Directory.CreateDirectory(Path.Combine(Root, "software")).FullName;
        File.WriteAllText(Path.Combine(software, "GARDENOR.exe"), string.Empty);
        typeof(GTAppUtil).GetField("_rootDir", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, Root);
        NativeLibrary.SetDllImportResolver(typeof(GTLicenseManager).Assembly, (name, _, _) =>
            name == "gt_user_x86e_win64.dll" ? NativeLibrary.Load(Path.Combine(software, name)) : IntPtr.Zero);
        try
        {
            Ioc.Default.ConfigureServices(new ServiceCollection().BuildServiceProvider());
        }
        catch (InvalidOperationException)
        {
        }
    }

    private static GTAppStatusHandler Status => GTContextProvider.AppContext.AppStatus;

    private static List<GARDENORLicServer> Servers =>
        GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.GetAllGardenorLicServer();

    private static GARDENORLicServer Server(long envId, string servers) =>
        new() { Id = envId, SystemEnvId = envId, Active = GTYesNo.Yes, MainServers = servers };

    private static void Parse(object analyzer, string output) =>
        analyzer.GetType().GetMethod("DoWork", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(analyzer, [output]);

    [Fact]
    public void RefusingServerRefusesCheckAndCheckoutWithoutFailSafe()
    {
        GTContextProvider.AppContext.Init();
        var global = Server(1, "27000@localhost");
        Servers.Add(global);
        var errors = new List<string>();
        GTMessenger.Register<GTFlexLicErrorMessage>(errors, (_, m) => errors.Add(m.Reason));
        try
        {
            var manager = new GTLicenseManager(false);
            Assert.True(File.Exists(Path.Combine(Root, "software", "gt_user_x86e_win64.dll")));
            Assert.False(Status.Contains(GTAppStates.FullVersion) || Status.Contains(GTAppStates.FailSafe));

            var sw = new GTSolidWorksLicenseContext();
            Assert.False(manager.CheckLicense(sw, true));
            Assert.True(Status.Contains(GTAppStates.Education));
            Assert.False(manager.CheckOutLicense(sw));
            Assert.Equal("gardenor_solid_works 11.0, gardenor_main 11.0", sw.GetFailedLicenses());
            Assert.Contains("Maximum number of users reached", errors);
            Assert.False(Status.Contains(GTAppStates.FailSafe));
        }
        finally
        {
            GTMessenger.Unregister<GTFlexLicErrorMessage>(errors);
            Servers.Remove(global);
        }
    }

    [Fact]
    public void NoServerGivesEducationWhereOnlyEducationLicencesAreListed()
    {
        GTContextProvider.AppContext.Init();
        var manager = new GTLicenseManager(false);
        Assert.Equal(string.Empty, manager.LicServer);
        Assert.True(Status.Contains(GTAppStates.Education));

        var edu = new GTCreoLicenseContext();
        edu.InitEducationMode("PROE_Educ1 CREOPMA_Student3 (7788@localhost)");
        var corp = new GTCreoLicenseContext();
        corp.InitEducationMode("PROE_Educ1 PROE_Foundation (7788@localhost)");
        Assert.True(manager.CheckLicense(edu));
        Assert.False(manager.CheckLicense(corp));
    }

    [Fact]
    public void LicServerComesFromCommandLineThenUnitThenGlobal()
    {
        GTContextProvider.AppContext.Init();
        var global = Server(1, "27000@global");
        var unit = Server(7, "27000@unit");
        var unitItem = new GTTreeViewUnitItemDto { Unit = new GTUnitDto { IntId = 7, IntSysEnvId = 7 } };
        var units = GTContextProvider.LazyLoadContext.Globals.Value.CurrentUnits;
        Servers.Add(global);
        Servers.Add(unit);
        try
        {
            var manager = new GTLicenseManager(false);
            Assert.Equal("27000@global", manager.LicServer);

            units.Add(unitItem);
            GTMessenger.Send(new GTPersonalSettingsChanged(unitItem));
            Assert.Equal("27000@unit", manager.LicServer);

            GTContextProvider.AppContext.CmdArgs["gardenor:licServer"] = "27000@localhost";
            GTMessenger.Send(new GTPersonalSettingsChanged(unitItem));
            Assert.Equal("27000@localhost", manager.LicServer);
            Assert.Equal("27000@localhost", Environment.GetEnvironmentVariable("GT_LIC_SERVER"));
        }
        finally
        {
            GTContextProvider.AppContext.CmdArgs.Remove("gardenor:licServer");
            units.Remove(unitItem);
            Servers.Remove(unit);
            Servers.Remove(global);
        }
    }

    [Fact]
    public void BorrowEndDateIsTheEarliestOfTheNamedFeaturesOfThatType()
    {
        var holder = new GTBorrowedLicHolder();
        Assert.Empty(holder);
        var start = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        holder.Add(new GTBorrowedLic(start, 7200, GTLicType.Ptc, "PROE_Foundation", 0));
        holder.Add(new GTBorrowedLic(start, 3600, GTLicType.Ptc, "ADVANCED_ASSEMBLY", 0));
        holder.Add(new GTBorrowedLic(start, 60, GTLicType.SolidWorks, "solidworks", 0));

        Assert.Equal(DateTime.UnixEpoch.AddSeconds(start + 3600).ToLocalTime(),
            holder.GetBorrowEndDate(["PROE_Foundation", "advanced_assembly", ""], GTLicType.Ptc));
        Assert.Equal(DateTime.UnixEpoch.AddSeconds(start + 7200).ToLocalTime(), holder.GetBorrowEndDate("proe", GTLicType.Ptc));
        Assert.Null(holder.GetBorrowEndDate(["solidworks"], GTLicType.Ptc));
    }

    [Fact]
    public async Task CloudRouteIsNotRegisteredForOtherServers()
    {
        GTContextProvider.AppContext.Init();
        Environment.SetEnvironmentVariable("GT_LIC_SERVER", "27000@localhost");
        await new GTCloudRouteJob().Execute(null);
        Assert.False(Status.Contains(GTAppStates.CloudLicense));
    }

    [Fact]
    public void PtcStatusOutputGivesCountsTriadServersAndMissingFeatures()
    {
        var ctx = new GTPtcLicenseContext(new GTLicAnalyzerFactoryWithoutUser());
        Parse(ctx.Factory.CreateNewAnalyzer(["PROE_Foundation", "PROE_Design"], ["ADVANCED_ASSEMBLY"], "ptcstatus",
            new() { ["PROE_Foundation"] = "Creo Foundation" }, "7788@localhost", ctx, _ => { }), """
            License Server: 7788@localhost
            Redundant server configuration
            7788@srv1 UP
            7788@srv2 UP
            7788@srv3 UP
            PROE_Foundation 1 2
            (jdoe@pc1) PROE_Foundation 1
            ADVANCED_ASSEMBLY* 0 3
            """);

        var foundation = ctx["PROE_Foundation"];
        Assert.Equal((1, 2, true, false), (foundation.Used, foundation.Free, foundation.IsBase, foundation.NotFound));
        Assert.Equal("Creo Foundation", foundation.TranslatedFeatureName);
        Assert.Equal("7788@srv1;7788@srv2;7788@srv3", foundation.TriadServers);
        Assert.Empty(foundation.User);
        Assert.Equal(3, ctx["ADVANCED_ASSEMBLY"].Free);
        Assert.True(ctx["PROE_Design"].NotFound && ctx["PROE_Design"].IsBase);
    }

    [Fact]
    public void PtcStatusSeatLinesNameTheUsersAndAnErrorLeavesTheServerEmpty()
    {
        var ctx = new GTPtcLicenseContext(new GTLicUserAnalyzerFactory());
        Parse(ctx.Factory.CreateNewAnalyzer(["PROE_Foundation"], [], "ptcstatus", null, "7788@localhost", ctx, _ => { }),
            "PROE_Foundation 1 2\n(jdoe@pc1) PROE_Foundation 1\n");
        var user = Assert.Single(ctx["PROE_Foundation"].User);
        Assert.Equal(("jdoe", "pc1"), (user.Name, user.Computer));

        var down = new GTPtcLicenseContext(new GTLicUserAnalyzerFactory());
        Parse(down.Factory.CreateNewAnalyzer(["PROE_Foundation"], [], "ptcstatus", null, "7788@localhost", down, _ => { }),
            "FlexNet Licensing error:-15,10\nPROE_Foundation 1 2\n");
        Assert.Empty(down);
    }

    [Fact]
    public void LmstatOutputGivesFreeAsIssuedMinusInUse()
    {
        var ctx = new GTSolidWorksLicContext(new GTSwLicAnalyzerFactoryWithoutUser());
        Parse(ctx.Factory.CreateNewAnalyzer("lmutil", "25734@localhost", ctx, _ => { }), """
            lmutil - Copyright (c) 1989-2023 Flexera. All Rights Reserved.
            Users of solidworks:  (Total of 10 licenses issued;  Total of 3 licenses in use)
            Users of swpremium:  (Total of 5 licenses issued;  Total of 0 licenses in use)
            """);
        Assert.Equal((3, 7), (ctx["solidworks"].Used, ctx["solidworks"].Free));
        Assert.Equal((0, 5), (ctx["swpremium"].Used, ctx["swpremium"].Free));
    }

    [Fact]
    public void LmstatDetailsGiveVersionVendorStringAndTheBorrowingUser()
    {
        var ctx = new GTSolidWorksLicContext(new GTSwLicUserAnalyzerFactory());
        Parse(ctx.Factory.CreateNewAnalyzer("lmutil", "25734@localhost", ctx, _ => { }), """
            Users of solidworks:  (Total of 10 licenses issued;  Total of 1 license in use)
              "solidworks" v33.0, vendor: SW_D, expiry: 31-dec-2025
              vendor_string: SD:23 SN:9000
              floating license
                jdoe pc1 pc1 (v32.0) (srv/25734 101), start Fri 3/7 9:07 (48 / 168)
            """);
        var sw = ctx["solidworks"];
        Assert.Equal(("33.0", "23", "9000"), (sw.Version, sw.VendorStringSd, sw.VendorStringSn));
        var user = Assert.Single(sw.User);
        Assert.Equal(("jdoe", "pc1"), (user.Name, user.Computer));
        Assert.Equal((true, 48, 168), (sw.IsBorrowed, sw.BorrowedTimeLeft, sw.BorrowedTimeTotal));
    }
}
