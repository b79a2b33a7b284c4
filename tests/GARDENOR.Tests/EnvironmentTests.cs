using System.Reflection;
using Database.Model.System;
using GARDENOR.Shared.DB.Model;
using Microsoft.Data.Sqlite;
using Xunit;

namespace GARDENOR.Tests;

public class EnvironmentTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("gardenor-env").FullName;

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        Directory.Delete(_dir, true);
    }

    // The program starts from an environment: the GTSA stand-in (README: dotnet run --project stubs/GTSA -- <root>) makes
    // <root>/software with the program and a sut.db that the program's SutEntities opens, its global settings row
    // logging in as the Windows user.
    [Fact]
    public void GtsaMakesAnEnvironmentWhoseDatabaseTheProgramOpens()
    {
        var root = Path.Combine(_dir, "env");

        Assert.Equal(0, Assembly.Load("GTSA").EntryPoint!.Invoke(null, [new[] { root }]));

        Assert.True(File.Exists(Path.Combine(root, "software", "GARDENOR.dll")));
        Assert.False(File.Exists(Path.Combine(root, "software", "GTSA.dll")));
        using var db = new SutEntities($"data source={Path.Combine(root, "configuration", "database", "sut.db")};Password=<DATABASE_PASSWORD>");
        Assert.Equal("Windows User", db.TblSystemenv.Find(1L)!.AsInterface().AuthProvider);
    }
}
