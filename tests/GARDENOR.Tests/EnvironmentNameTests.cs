/*
 * Checks that GTEnvTranslator maps variable names between the old and new forms in both
 * directions. An unknown name passes through GetNewName unchanged but gives null from GetOldName.
 */
using GARDENOR.Shared.Const.Translate;
using Xunit;

namespace GARDENOR.Tests;

public class EnvironmentNameTests
{
    [Fact]
    public void LegacyNamesMapBothWaysAndUnknownNamesPassThrough()
    {
        var translator = new GTEnvTranslator();

        Assert.Equal("SUT_ROOT_DIR", translator.GetOldName("GARDENOR_ROOT_DIR"));
        Assert.Equal("GARDENOR_CFG_LW", translator.GetNewName("STOOLS_CFG_LW"));
        Assert.Equal("PATH", translator.GetNewName("PATH"));
        Assert.Null(translator.GetOldName("PATH"));
    }
}
