/*
 * Sixteen explicitly numbered members from 0 to 15, so default(T) is Global; most names join a
 * scope with Searchmode or Sup suffixes.
 */
namespace GARDENOR.Shared.DApp.Creo;

public enum GTConfigProType
{
    Global = 0,
    Searchmode = 1,
    Project = 2,
    ProjectSearchmode = 3,
    GlobalSup = 4,
    SearchmodeSup = 5,
    ProjectSup = 6,
    ProjectSearchmodeSup = 7,
    User = 8,
    UserSearchmode = 9,
    Unit = 10,
    UnitSearchmode = 11,
    UnitSup = 12,
    UnitSupSearchmode = 13,
    UserFolder = 14,
    SelectableAll = 15
}
