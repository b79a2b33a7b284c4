/*
 * Creates the two tables of the favourites database in SQLite and drops them again on Down.
 * TblFavProjects holds one row per favourite, with a sort position and the project's id and type.
 * TblProjectCustom holds key/value customizations of a project, plus a custom project id and name.
 * Each table is keyed by an auto-incremented long Id, and neither table has foreign keys.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace GARDENOR.Shared.Config.Migrations.Fav
{
    /// <inheritdoc />
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ProjectId together with ProjectType names the project; no unique constraint covers
            // that pair.
            migrationBuilder.CreateTable(
                name: "TblFavProjects",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Pos = table.Column<int>(type: "INTEGER", nullable: false),
                    ProjectId = table.Column<long>(type: "INTEGER", nullable: false),
                    ProjectType = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TblFavProjects", x => x.Id);
                });

            // The 255 limit on the TEXT columns is carried in the model only, because SQLite
            // itself does not enforce declared lengths.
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
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Neither table references the other, so the two drops can run in either order.
            migrationBuilder.DropTable(
                name: "TblFavProjects");

            migrationBuilder.DropTable(
                name: "TblProjectCustom");
        }
    }
}
