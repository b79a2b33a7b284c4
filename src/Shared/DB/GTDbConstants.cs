namespace Shared.DB;

/// <summary>
/// Group names that the simple group entries of computers and users carry.
/// </summary>
public static class GTDbConstants
{
    public const string SimpleGroupEntryImageIdentifierComputer = "Computer";
    public const string SimpleGroupEntryImageIdentifierUser = "User";
}
