using System.Reflection;
using Api.Enums.SUT;
using App_AutoCad.DApp.AutoCad.Enums;
using App_CED.DApp.CoCreate.Enum;
using GARDENOR.Core.DApp.AutoCad;
using GARDENOR.Core.DApp.CoCreate;
using Shared.Enums;
using Xunit;

namespace GARDENOR.Tests;

public class ApplicationTests
{
    // Every Modeling version of sut.db names a definition that the Modeling definition builder creates by reflection.
    [Fact]
    public void EveryModelingVersionNamesADefinitionTheBuilderFinds()
    {
        var named = Enum.GetValues<GTCedVersion>().Where(v => v.ToString().StartsWith("DM")).Select(v => v.GetDefinitionAttribute()).ToList();

        Assert.Equal(11, named.Distinct().Count());
        Assert.All(named, t => Assert.True(typeof(GTAbstractModelingAppDefinition).IsAssignableFrom(t) && !t.IsAbstract));
        Assert.All(named, t => Assert.NotNull(t.GetConstructor(BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes)));
        Assert.Equal(typeof(GTModeling205Definition), GTCedVersion.Path.GetDefinitionAttribute());
    }

    // The highest installed release is chosen by the four parts of the registry version; other forms count as 0.
    [Theory]
    [InlineData("20.5.1.0", 20_00005_00001_00000)]
    [InlineData("17.0.0.0", 17_00000_00000_00000)]
    [InlineData("20.5", 0)]
    public void ModelingVersionsCompareByTheirFourParts(string version, long expected)
    {
        Assert.Equal(expected, new GTModelingStrategy("20.5").ConvertToComparableVersion(version));
    }

    // A minor, build or revision part of 10 or more still ranks below the next higher part.
    [Fact]
    public void ModelingVersionsWithTwoDigitPartsCompareInOrder()
    {
        var modeling = new GTModelingStrategy("20.5");

        Assert.True(modeling.ConvertToComparableVersion("20.10.0.0") < modeling.ConvertToComparableVersion("21.0.0.0"));
        Assert.True(modeling.ConvertToComparableVersion("20.1.0.12") < modeling.ConvertToComparableVersion("20.1.1.0"));
    }

    // The Creo definition builder creates a definition only for the releases the Parametric app accepts, so every
    // release with a definition of its own is in that list.
    [Fact]
    public void EveryCreoReleaseWithADefinitionIsAcceptedByTheParametricApp()
    {
        var defined = Enum.GetValues<GTProePathId>().Where(v => v.GetDefinitionAttribute() != null).Select(v => v.ToString());

        Assert.Equal(defined.Order(), GTCreoAppId.Parametric.GetValidReleasesAttribute().Order());
    }

    // Every AutoCAD version of sut.db names the definition the project is looked up under, one the AutoCAD
    // definition builder creates: an LT one without arguments, the others for an application id.
    [Fact]
    public void EveryAutoCadVersionNamesADefinitionTheBuilderCreates()
    {
        var named = Enum.GetValues<GTAutoCadVersion>().Where(v => v > GTAutoCadVersion.Highest).ToList();

        Assert.Equal(10, named.Select(v => v.GetDefinitionAttribute()).Distinct().Count());
        Assert.All(named, v => Assert.True(typeof(GTGenericAutoCadAppDefinition).IsAssignableFrom(v.GetDefinitionAttribute())));
        Assert.All(named, v => Assert.NotNull(v.GetDefinitionAttribute().GetConstructor(
            v.ToString().StartsWith("AcadLt") ? Type.EmptyTypes : [typeof(GTAutoCadAppId)])));
    }
}
