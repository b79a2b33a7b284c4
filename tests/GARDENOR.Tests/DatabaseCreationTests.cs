/*
 * Builds sut.db, the configuration database and the favourites database in a temporary folder for
 * each test, and checks them through the program's EF Core contexts. It covers the schema and its
 * password, the rows a new database is seeded with, the projects of each application, how unit
 * settings inherit from the global ones, and that a failed save reaches the caller. Most tests
 * write through one context and read through a second one on the same file. Dispose clears the
 * SQLite pools before it deletes the folder, because pooled connections keep the files open.
 */
using System.Collections;
using System.Text;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Properties;
using GARDENOR.Shared.Config;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.DB.Model;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Shared.DB.Model;
using Shared.Enums;
using Shared.Enums.SUT;
using Xunit;

namespace GARDENOR.Tests;

public partial class DatabaseTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own folder and its own
    /// sut.db.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("gardenor-db").FullName;

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        Directory.Delete(_dir, true);
    }

    private string SutFile => Path.Combine(_dir, "sut.db");

    /// <summary>
    /// The file is created from the shipped schema only on the first call, and later calls reopen
    /// it. The password parameter lets a test try a wrong one.
    /// </summary>
    private SutEntities OpenSut(string password = "<DATABASE_PASSWORD>")
    {
        if (!File.Exists(SutFile))
            SutEntities.CreateDatabase(SutFile);
        return new SutEntities($"data source={SutFile};Password={password}");
    }

    // The shipped schema matches SutEntities' model (every set can be read), and the file opens only with the password.
    [Fact]
    public void SutDbMadeFromTheShippedSchemaOpensOnlyWithItsPassword()
    {
        using (var db = OpenSut())
        {
            // Enumerating every DbSet property runs a query on each table. A table or column that
            // the model expects but the schema lacks throws here.
            foreach (var set in typeof(SutEntities).GetProperties().Where(p => p.PropertyType.Name == "DbSet`1"))
                foreach (var _ in (IEnumerable)set.GetValue(db)!)
                {
                }

            // A new database already holds exactly one global settings row, with id 1.
            Assert.Equal(1, db.TblSystemenv.AsEnumerable().Single().AsInterface().Id);
        }

        // A plain SQLite file begins with these 15 ASCII bytes. Their absence shows that the file
        // is not stored as plain SQLite.
        Assert.NotEqual("SQLite format 3", Encoding.ASCII.GetString(File.ReadAllBytes(SutFile), 0, 15));
        // Constructing the context does not connect, so the wrong password only shows up on the
        // first query.
        using var wrong = OpenSut("wrong");
        Assert.ThrowsAny<SqliteException>(() => wrong.TblSystemenv.Count());
    }

    // A new sut.db holds the Favorite grouping (id 0) and one standard grouping per application, which the
    // Starter puts the projects in.
    [Fact]
    public void SutDbHoldsTheFavoriteAndOneGroupingPerApplication()
    {
        using var db = OpenSut();
        var groups = db.TblCustomProjectGroup.ToList();

        // Single fails if the grouping with id 0 is missing or occurs more than once.
        Assert.Equal((int)GTProjectGrouping.Favorite, groups.Single(g => g.IntId == 0).GroupType);
        // Each grouping value above Custom stands for an application. It must occur exactly once,
        // at its default sort position and with Locked 0.
        foreach (var app in Enum.GetValues<GTProjectGrouping>().Where(v => v > GTProjectGrouping.Custom))
        {
            var g = groups.Single(x => x.GroupType == (int)app);
            Assert.Equal((app.GetDefaultSortPos(), 0), ((int)g.Pos, g.Locked));
        }
    }

    // A project of each application is stored and read back with the settings its aspect introduces.
    [Fact]
    public void ProjectsOfEachApplicationAreStoredWithTheirIntroducedSettings()
    {
        // Projects are written in this context and read back in a new one, so the values come from
        // the file and not from tracked objects.
        using (var db = OpenSut())
        {
            var inv = new GTTblInventorProject();
            inv.AsInterface().ProjectName = "inv";
            inv.AsInterface().UseGroups = GTYesNo.Yes;
            var swx = new GTTblSolidWorksProject();
            swx.AsInterface().ProjectName = "swx";
            var acad = new GTTblAutoCadProject();
            acad.AsInterface().ProjectName = "acad";
            acad.AsInterface().IsLocked = GTYesNo.Yes;
            db.TblInventorProject.Add(inv);
            db.TblSolidWorksProject.Add(swx);
            db.TblAutoCadProject.Add(acad);
            db.TblProject.Add(new GTTblProject { TxtApplProiName = "creo" });
            db.TblCedProject.Add(new GTTblCedProject { Name = "ced" });
            db.TblFreeStyleProject.Add(new GTFreeStyleProjectEntity { ProjectName = "free" });
            // The Creo system settings row with key 1 must already exist in a new database.
            var creoEnv = db.TblCreoSystemEnv.Find(1L)!;
            creoEnv.AsInterface().AdminUserName = "admin";
            db.SaveChanges(true);
        }

        using (var db = OpenSut())
        {
            var inv = db.TblInventorProject.AsEnumerable().Single().AsInterface();
            Assert.Equal(("inv", GTYesNo.Yes), (inv.ProjectName, inv.UseGroups));
            Assert.Equal("swx", db.TblSolidWorksProject.AsEnumerable().Single().AsInterface().ProjectName);
            // The filter calls AsInterface(), which is a C# method, so it runs in memory after
            // AsEnumerable.
            Assert.Equal(GTYesNo.Yes, db.TblAutoCadProject.AsEnumerable().Single(p => p.AsInterface().ProjectName == "acad").AsInterface().IsLocked);
            Assert.Equal("creo", db.TblProject.Single().TxtApplProiName);
            Assert.Equal("ced", db.TblCedProject.Single().Name);
            Assert.Equal("free", db.TblFreeStyleProject.Single().ProjectName);
            Assert.Equal("admin", db.TblCreoSystemEnv.Find(1L)!.AsInterface().AdminUserName);
        }
    }

    // A unit's settings keep what the unit sets and take the global settings where the unit inherits.
    [Fact]
    public void UnitSettingsInheritFromTheGlobalSettings()
    {
        using (var db = OpenSut())
        {
            var global = db.TblSystemenv.Find(1L)!.AsInterface();
            global.DisplayWarnings = GTYesNo.Yes;
            global.DisableSupport = GTYesNo.Yes;
            // Only DisplayWarnings is set on the unit row. It is added after global row 1, so it
            // gets id 2, the id the read-back looks up.
            var unit = new GTTblSystemEnv();
            unit.AsInterface().DisplayWarnings = GTYesNo.No;
            db.TblSystemenv.Add(unit);
            db.SaveChanges(true);
        }

        using (var db = OpenSut())
        {
            var unit = db.TblSystemenv.Find(2L)!.AsInterface();
            // A setting the unit never set reads back as Inherit.
            Assert.Equal(GTYesNo.Inherit, unit.DisableSupport);

            // The unit keeps its own No for DisplayWarnings and takes the global Yes where it has
            // Inherit, which gives (No, Yes).
            var merged = unit.MergeSystemEnvs(db.TblSystemenv.Find(1L)!.AsInterface());
            Assert.Equal((GTYesNo.No, GTYesNo.Yes), (merged.DisplayWarnings, merged.DisableSupport));
        }
    }

    // The user database of a new user is made from the seed and its migrations, the favourites database from nothing.
    [Fact]
    public void UserAndFavouriteDatabasesAreCreatedFromNothing()
    {
        // The configuration database starts as the empty database from the resources, while fav.db
        // does not exist before GTFavContext.Create is called.
        var conf = Path.Combine(_dir, "gardenorConf.db");
        File.WriteAllBytes(conf, Resources.empty);
        using (var db = GTConfigContext.Create(conf))
        {
            db.TblConfig.Add(new GTTblConfig { Key = "NO_SYNC", Value = "1" });
            db.TblReadMessages.Add(new GARDENOR.Shared.Config.Model.GTTblReadMessage { MessagePath = "news.txt" });
            db.SaveChanges();
        }

        var fav = Path.Combine(_dir, "fav.db");
        using (var db = GTFavContext.Create(fav))
        {
            db.TblFavProjects.Add(new GTTblFavProjects { Pos = 1, ProjectId = 7 });
            db.SaveChanges();
        }

        // Clearing the pools makes the reopened contexts read through new connections, so they see
        // what is actually in the files.
        SqliteConnection.ClearAllPools();
        using (var db = GTConfigContext.Create(conf))
            Assert.Equal(("1", "news.txt"), (db.TblConfig.Single(x => x.Key == "NO_SYNC").Value, db.TblReadMessages.Single().MessagePath));
        using (var db = GTFavContext.Create(fav))
            Assert.Equal(7, db.TblFavProjects.Single().ProjectId);
    }

    // A save of fav.db that fails (here a row with a taken key) reaches the caller instead of reporting no rows written.
    [Fact]
    public void AFailedSaveOfTheFavouritesIsNotReportedAsNothingWritten()
    {
        var fav = Path.Combine(_dir, "fav.db");
        using (var db = GTFavContext.Create(fav))
        {
            // Id 5 is given explicitly. The second context adds another row with the same key, and
            // SaveChanges must throw rather than return a count.
            db.TblFavProjects.Add(new GTTblFavProjects { Id = 5, ProjectId = 7 });
            db.SaveChanges();
        }

        using (var db = GTFavContext.Create(fav))
        {
            db.TblFavProjects.Add(new GTTblFavProjects { Id = 5, ProjectId = 8 });
            Assert.ThrowsAny<DbUpdateException>(() => db.SaveChanges());
        }
    }
}
