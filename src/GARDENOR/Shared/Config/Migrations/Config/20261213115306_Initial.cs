/*
 * An EF Core migration that creates the initial schema of a SQLite configuration database. It
 * creates twelve tables, each keyed on an autoincrement long Id, with no foreign keys and no
 * indexes. Down drops exactly those twelve tables, so running Down after Up returns the database
 * to having none of them. Strings map to TEXT, while int, long, short and bool all map to SQLite
 * INTEGER.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace GARDENOR.Shared.Config.Migrations.Config
{
    /// <inheritdoc />
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Text columns without maxLength have no length limit. LastChanged and TimeRead store
            // times as plain TEXT strings, and Length is a non-nullable long.
            migrationBuilder.CreateTable(
                name: "GTTblReadMessage",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    LastChanged = table.Column<string>(type: "TEXT", nullable: true),
                    Length = table.Column<long>(type: "INTEGER", nullable: false),
                    MessagePath = table.Column<string>(type: "TEXT", nullable: true),
                    MessengerName = table.Column<string>(type: "TEXT", nullable: true),
                    TimeRead = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Only the primary key is declared, so the other columns of any table may hold
                    // duplicates.
                    table.PrimaryKey("PK_GTTblReadMessage", x => x.Id);
                });

            // Key is not unique, so the same Key can be stored more than once. The 255-character
            // maxLength is model metadata only, because SQLite does not enforce TEXT lengths.
            migrationBuilder.CreateTable(
                name: "TblConfig",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Key = table.Column<string>(type: "TEXT", maxLength: 255, nullable: true),
                    Value = table.Column<string>(type: "TEXT", maxLength: 255, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TblConfig", x => x.Id);
                });

            // File is capped at 100 characters and Hash at 36, both in the model only, as SQLite
            // keeps whatever it is given.
            migrationBuilder.CreateTable(
                name: "TblConfigHash",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    File = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    Hash = table.Column<string>(type: "TEXT", maxLength: 36, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TblConfigHash", x => x.Id);
                });

            // CountMapKeys and CountToolKits are non-nullable ints, so a missing count must be
            // written as 0. Time is TEXT, not a numeric column.
            migrationBuilder.CreateTable(
                name: "TblCreoPrjAnalysis",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CountMapKeys = table.Column<int>(type: "INTEGER", nullable: false),
                    CountToolKits = table.Column<int>(type: "INTEGER", nullable: false),
                    Length = table.Column<long>(type: "INTEGER", nullable: false),
                    Path = table.Column<string>(type: "TEXT", maxLength: 255, nullable: true),
                    Time = table.Column<string>(type: "TEXT", maxLength: 255, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TblCreoPrjAnalysis", x => x.Id);
                });

            // Each row holds one non-nullable int Value besides its Id.
            migrationBuilder.CreateTable(
                name: "TblGardenorStatus",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Value = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TblGardenorStatus", x => x.Id);
                });

            // CheckSumValid is a short stored as INTEGER rather than a bool column. SyncInterval
            // is a non-nullable int.
            migrationBuilder.CreateTable(
                name: "TblLastSyncServer",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CheckSumValid = table.Column<short>(type: "INTEGER", nullable: false),
                    Destination = table.Column<string>(type: "TEXT", maxLength: 255, nullable: true),
                    ServerPath = table.Column<string>(type: "TEXT", maxLength: 255, nullable: true),
                    SyncInterval = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TblLastSyncServer", x => x.Id);
                });

            // Level and UnitId are plain longs. UnitId has no foreign key, so nothing ties it to
            // another table.
            migrationBuilder.CreateTable(
                name: "TblLastUnits",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Level = table.Column<long>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    UnitId = table.Column<long>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TblLastUnits", x => x.Id);
                });

            // LoginSuccess is a bool, which EF Core stores as INTEGER 0 or 1. LoginTime is kept as
            // text.
            migrationBuilder.CreateTable(
                name: "TblLastUser",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    LoginSuccess = table.Column<bool>(type: "INTEGER", nullable: false),
                    LoginTime = table.Column<string>(type: "TEXT", nullable: true),
                    UserName = table.Column<string>(type: "TEXT", maxLength: 255, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TblLastUser", x => x.Id);
                });

            // Dn and GroupName have no length limit and may be null.
            migrationBuilder.CreateTable(
                name: "TblLdapResponses",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Dn = table.Column<string>(type: "TEXT", nullable: true),
                    GroupName = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TblLdapResponses", x => x.Id);
                });

            // ProjectId and CustomProjectId are plain non-nullable longs, and ProjectType is a
            // non-nullable int. Key and Value are capped at 255 in the model, as in TblConfig.
            migrationBuilder.CreateTable(
                name: "TblProjectCustom",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CustomProjectId = table.Column<long>(type: "INTEGER", nullable: false),
                    CustomProjectName = table.Column<string>(type: "TEXT", maxLength: 255, nullable: true),
                    Key = table.Column<string>(type: "TEXT", maxLength: 255, nullable: true),
                    ProjectId = table.Column<long>(type: "INTEGER", nullable: false),
                    ProjectType = table.Column<int>(type: "INTEGER", nullable: false),
                    Value = table.Column<string>(type: "TEXT", maxLength: 255, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TblProjectCustom", x => x.Id);
                });

            // PrjGroupId is the only nullable integer column in this schema, so a start can be
            // recorded without a group. LastStartTime is a long integer, unlike the TEXT time
            // columns of the other tables.
            migrationBuilder.CreateTable(
                name: "TblProjectStarts",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Count = table.Column<long>(type: "INTEGER", nullable: false),
                    LastStartTime = table.Column<long>(type: "INTEGER", nullable: false),
                    Pid = table.Column<long>(type: "INTEGER", nullable: false),
                    PrjGroupId = table.Column<long>(type: "INTEGER", nullable: true),
                    ProjectType = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TblProjectStarts", x => x.Id);
                });

            // AnalysisId is a plain long with no foreign key, so deleting any other row does not
            // cascade to these entries.
            migrationBuilder.CreateTable(
                name: "TblProtkDatEntries",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    AnalysisId = table.Column<long>(type: "INTEGER", nullable: false),
                    Entry = table.Column<string>(type: "TEXT", maxLength: 255, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TblProtkDatEntries", x => x.Id);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Tables are dropped in the order Up created them. With no foreign keys between them,
            // that order does not affect the result.
            migrationBuilder.DropTable(
                name: "GTTblReadMessage");

            migrationBuilder.DropTable(
                name: "TblConfig");

            migrationBuilder.DropTable(
                name: "TblConfigHash");

            migrationBuilder.DropTable(
                name: "TblCreoPrjAnalysis");

            migrationBuilder.DropTable(
                name: "TblGardenorStatus");

            migrationBuilder.DropTable(
                name: "TblLastSyncServer");

            migrationBuilder.DropTable(
                name: "TblLastUnits");

            migrationBuilder.DropTable(
                name: "TblLastUser");

            migrationBuilder.DropTable(
                name: "TblLdapResponses");

            migrationBuilder.DropTable(
                name: "TblProjectCustom");

            migrationBuilder.DropTable(
                name: "TblProjectStarts");

            // The last of the twelve drops, which leaves none of the tables that Up created.
            migrationBuilder.DropTable(
                name: "TblProtkDatEntries");
        }
    }
}
