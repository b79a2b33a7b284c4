/*
 * Entity Framework Core context over a SQLite configuration database, with one set per table.
 * Callers normally use Create, which builds a connection string from a file path, checks that the
 * file can be opened, and applies pending migrations before returning the context.
 */
using System;
using System.Data.Common;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using GARDENOR.Shared.Config.Model;

namespace GARDENOR.Shared.Config;

internal class GTConfigContext : DbContext
{
    /// <summary>
    /// Built by a constructor and handed to EF Core in OnConfiguring, so the context works over
    /// this connection instance rather than opening its own from a string.
    /// </summary>
    private readonly SqliteConnection _connection;

    public virtual DbSet<GTTblConfig> TblConfig { get; set; }

    public virtual DbSet<GTTblConfigHash> TblConfigHash { get; set; }

    public virtual DbSet<GTCreoPrjAnalysis> TblCreoPrjAnalysis { get; set; }

    public virtual DbSet<GTTblGardenorStatus> TblGardenorStatus { get; set; }

    public virtual DbSet<GTTblLastSyncServer> TblLastSyncServer { get; set; }

    public virtual DbSet<GTTblLastUnits> TblLastUnits { get; set; }

    public virtual DbSet<GTTblLastUser> TblLastUser { get; set; }

    public virtual DbSet<GTLdapResponses> TblLdapResponses { get; set; }

    public virtual DbSet<GTTblProjectCustom> TblProjectCustom { get; set; }

    public virtual DbSet<GTTblProjectStarts> TblProjectStarts { get; set; }

    public virtual DbSet<GTProtkDatEntries> TblProtkDatEntries { get; set; }

    public virtual DbSet<GTTblReadMessage> TblReadMessages { get; set; }

    public GTConfigContext(string connectionString)
    {
        try
        {
            _connection = new(connectionString);
        }
        catch
        {
            _connection.Close();
        }
    }

    [Obsolete]
    public GTConfigContext()
    {
        // Creates a connection with no connection string, so no data source is set.
        _connection = new();
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        optionsBuilder.UseSqlite(_connection);
    }

    /// <summary>
    /// Columns of reference type are optional, as the database stores them, whatever the nullable annotations say.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder) =>
        configurationBuilder.Conventions.Remove<NonNullableReferencePropertyConvention>();

    /// <summary>
    /// Each pair of backslashes in the path is doubled, so a UNC prefix such as \\host becomes
    /// \\\\host inside the connection string. If the file cannot be opened, an exception is thrown
    /// before Migrate runs, so migrations are applied only to a database that connects.
    /// </summary>
    public static GTConfigContext Create(string db)
    {
        GTConfigContext result = new("data source=" + db.Replace("\\\\", "\\\\\\\\") + ";Password=<db-password>");

        if (!result.Database.CanConnect())
        {
            throw new Exception("Wrong DB File");
        }
        result.Database.Migrate();

        return result;
    }
}
