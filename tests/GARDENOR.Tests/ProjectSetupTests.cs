using System.Collections.Concurrent;
using System.Reflection;
using AutoProjectApp.DApp;
using GARDENOR.Core.DApp.Creo.ConfigTasks;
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

    // After the build's reset each auto project's record gets its own id, counted from 1, and its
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

    // The project builders run in parallel; no two auto projects of a build share an id.
    [Fact]
    public void AutoProjectIdsStayDistinctWhenBuildersRunInParallel()
    {
        GTAutoProjectIds.GetInstance().Reset();
        var ids = new ConcurrentBag<long>();

        Parallel.For(0, 200, _ => ids.Add(GTAutoProjectIds.GetInstance().NextId()));

        Assert.Equal(Enumerable.Range(1, 200).Select(i => (long)i), ids.OrderBy(i => i));
    }

    // The start batch runs, from the working folder, the start batches of the standard folder, the units'
    // folders, the project folder and the user folder, in that order, so the more specific ones run later.
    [Fact]
    public void StartBatchRunsTheStandardUnitProjectAndUserStartBatchesInThatOrder()
    {
        using var batch = new StringWriter();
        typeof(GTCreoProcessTask).BaseType!.GetMethod("AppendBatches", BindingFlags.NonPublic | BindingFlags.Static)!
            .Invoke(null, ["work", "log", "batlog", "prj", "std", new[] { "unit1", "unit2" }, "user", batch, "start"]);

        var text = batch.ToString();
        var at = new[] { "std", "unit1", "unit2", "prj", "user" }.Select(f => text.IndexOf($"\"{Path.Combine(f, "start*.bat")}\"")).ToList();
        Assert.StartsWith("cd /D \"work\"", text);
        Assert.DoesNotContain(-1, at);
        Assert.Equal(at.Order(), at);
    }

    // The install and config choice compares Creo releases: a part of 10 or more stays in its place, and the Creo 10+
    // strategy maps a release to the same number as the thresholds taken from the new strategy.
    [Fact]
    public void CreoReleasesWithTwoDigitPartsCompareInOrderAcrossStrategies()
    {
        var creoNew = new GARDENOR.Core.DApp.Creo.GTCreoNewStrategy();
        var creoPlus = new GARDENOR.Core.DApp.Creo.GTCreoPlusStrategy();

        Assert.True(creoNew.ConvertToComparableVersion("9.0.10.0") < creoNew.ConvertToComparableVersion("9.1.0.0"));
        Assert.True(creoPlus.ConvertToComparableVersion("10.0.10.0") < creoPlus.ConvertToComparableVersion("10.1.0.0"));
        Assert.Equal(creoNew.ConvertToComparableVersion("11.0.0.0_3"), creoPlus.ConvertToComparableVersion("11.0.0.0_3"));
    }

    // An Inventor fragment or add-in kept in the ANSI code page, with accents and an even length, is read in that
    // code page, not as UTF-16 (which takes a byte-order mark).
    [Fact]
    public void InventorFilesInTheAnsiCodePageAreNotReadAsUtf16()
    {
        var file = Path.GetTempFileName();
        var ansi = System.Text.CodePagesEncodingProvider.Instance.GetEncoding(1252)!;
        File.WriteAllBytes(file, ansi.GetBytes("<x>Größe</x>"));
        foreach (var type in new[] { typeof(GARDENOR.Core.DApp.Inventor.GTAbstractInvConfigAppenderTask), typeof(GARDENOR.DApp.Inventor.ConfigTasks.impl.GTInventorAddInTask) })
        {
            var encoding = (System.Text.Encoding)type.GetMethod("GetFileEncoding", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, [file])!;
            Assert.Equal("<x>Größe</x>", encoding.GetString(File.ReadAllBytes(file)));
        }
        File.Delete(file);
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
