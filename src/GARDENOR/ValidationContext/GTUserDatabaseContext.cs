/*
 * Owns a single user database, created once with the context.
 */
using GARDENOR.Shared.Config;


namespace GARDENOR.ValidationContext;

public class GTUserDatabaseContext
{
    public GTUserDatabaseContext()
    {
        Db = new GTUserDb();
    }

    public GTUserDb Db { get; }
}
