/*
 * Passes one argument array to GTCmdArgHandler and checks three things: switches given with a dash
 * or a slash, and with =, a space or no value, are read by name; a switch that is absent reads as
 * an empty string; and only -trail and -L de are passed on to the application.
 */
using Shared;
using Xunit;

namespace GARDENOR.Tests;

public class CommandLineTests
{
    [Fact]
    public void SwitchesAreReadInEveryFormAndOnlyTheOthersReachTheApplication()
    {
        var home = Directory.CreateTempSubdirectory("gardenor-home").FullName;
        var args = new GTCmdArgHandler();

        args.CreateCommandLineArgs(new[] { "GARDENOR.exe", "-gardenor:admin", "-p=Prj A", "/gardenor:p=Prj B", "-gardenor:home=" + home, "-trail", "-L de" });

        Assert.Equal("gardenor:admin", args.GetCmdArg("gardenor:admin"));
        Assert.Equal("Prj A", args.GetCmdArg("p"));
        Assert.Equal("Prj B", args.GetCmdArg("gardenor:p"));
        Assert.Equal("de", args.GetCmdArg("L"));
        Assert.Equal("", args.GetCmdArg("gardenor:worker"));
        Assert.DoesNotContain("gardenor:admin", args.CommandArgsToString());
        Assert.Equal("-trail -L de", args.FilteredArgsAsString(null));
        Directory.Delete(home, true);
    }
}
