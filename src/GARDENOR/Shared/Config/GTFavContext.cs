/*
 * Entity Framework Core context over a SQLite database holding favourite-project rows and
 * custom-project rows. The connection is created in the constructor, kept in a field and handed to
 * UseSqlite whenever EF configures the context. Create builds the connection string and applies
 * pending migrations before returning the context. SaveChanges broadcasts GTFavDbChangedMessage
 * after writes, and logs and rethrows any failure.
 */
using System;
using GARDENOR.Messages;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.Data.Sqlite;
using NLog;
using Shared.Messages.Impl;

namespace GARDENOR.Shared.Config;

// Migrations:
// Add-Migration CustomSearchTemplate -Context GTFavContext -OutputDir ConfigFiles\Fav\Migrations
internal class GTFavContext : DbContext
{
	private readonly SqliteConnection _connection;

	private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

	public virtual DbSet<GTTblFavProjects> TblFavProjects { get; set; } = null!;
	public virtual DbSet<GTTblProjectCustom> TblProjectCustom { get; set; } = null!;

	public GTFavContext(string connectionString)
	{
		_connection = new SqliteConnection(connectionString);
	}

#pragma warning disable CS0618 // Typ oder Element ist veraltet
	[Obsolete("For Migration only")]
	public GTFavContext()
	{
		// Used by migration tooling only. The connection has no connection string here.
		_connection = new SqliteConnection();
	}
#pragma warning restore CS0618 // Typ oder Element ist veraltet

	protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
	{
		// Passing the connection object rather than a string makes EF use this exact connection
		// instance.
		optionsBuilder.UseSqlite(_connection);
	}

	/// <summary>
	/// Columns of reference type are optional, as the database stores them, whatever the nullable annotations say.
	/// </summary>
	protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder) =>
		configurationBuilder.Conventions.Remove<NonNullableReferencePropertyConvention>();

	public static GTFavContext Create(string db)
	{
		// Every pair of backslashes in the path is doubled. Example: a path starting with \\server
		// becomes \\\\server, and single backslashes stay as they are.
		GTFavContext context = new("data source=" +
		                           db.Replace("\\\\", "\\\\\\\\") +
		                           ";Password=DB_PASSWORD_PLACEHOLDER");
		// Pending migrations are applied before the context is returned, so callers always get the
		// current schema. A migration failure throws out of Create.
		context.Database.Migrate();
		return context;
	}


	public override int SaveChanges()
	{
		try
		{
			var anz = base.SaveChanges();
			// The change message goes out only when at least one row was written. A save with
			// nothing pending stays silent.
			if (anz > 0)
			{
				GTMessenger.Send(new GTFavDbChangedMessage());
			}
			return anz;
		}
		catch (Exception e)
		{
			Logger.Error(e);
			// A bare throw keeps the original stack trace after logging.
			throw;
		}
	}
}
