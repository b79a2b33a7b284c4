using System.Collections.Concurrent;
using System.Reflection;
using AutoProjectApp.DApp;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using Shared.DApp.Generic;
using Shared.DApp.Interfaces;
using Xunit;

namespace GARDENOR.Tests;

public class ProjectSetupTests
{
    private static GTCreoProjectDto NewAutoProjectDto(IGTAppDefinition definition) =>
        (GTCreoProjectDto)typeof(GTAutoProjectBuilder<GTAutoProjectLicenseContext, GTCreoProjectDto>)
            .GetMethod("NewAutoProjectDto", BindingFlags.NonPublic | BindingFlags.Static)!
            .Invoke(null, [definition])!;

    // J15/J24: after the build's reset each auto project's record gets its own id, counted from 1, and its
    // application's name, so the registry and the groupings keep the auto projects apart and -p=NAME finds them.
    [Fact]
    public void AutoProjectsOfOneBuildGetTheirOwnIdsAndTheirApplicationsName()
    {
        GTAutoProjectIds.GetInstance().Reset();

        var view = NewAutoProjectDto(new GTNamedDefinition("Creo View"));
        var schematics = NewAutoProjectDto(new GTNamedDefinition("Schematics"));

        Assert.Equal((1, "Creo View", "Creo View"), (view.IntProjectId, view.ProjectName, view.DisplayName));
        Assert.Equal((2, "Schematics"), (schematics.ProjectId, schematics.TxtProjectName));
    }

    // J15: the project builders run in parallel; no two auto projects of a build share an id.
    [Fact]
    public void AutoProjectIdsStayDistinctWhenBuildersRunInParallel()
    {
        GTAutoProjectIds.GetInstance().Reset();
        var ids = new ConcurrentBag<long>();

        Parallel.For(0, 200, _ => ids.Add(GTAutoProjectIds.GetInstance().NextId()));

        Assert.Equal(Enumerable.Range(1, 200).Select(i => (long)i), ids.OrderBy(i => i));
    }

    // The application definitions name their groups through the application context (WPF), so a plain one stands in.
    private sealed class GTNamedDefinition(string name) : IGTAppDefinition
    {
        public string GetName() => name;
        public IEnumerable<IGTAppDefinition> FindAll() => [];
        public GTProjectGroup GetAutoGroup() => null!;
        public long GetComparableRelease() => 0;
        public long GetComparableVersion() => 0;
        public string GetRelease() => "";
        public global::Shared.AppStatus.GTAppStates GetSyncRunningFlag() => default;
        public string GetVersion() => "";
        public bool HasErrors() => false;
        public bool IsHigherThan(string lowest) => true;
        public bool IsLowerThan(string highest) => true;
    }
}
