/*
 * Chooses when a backup license server is used. Inherited is the first member, so it is 0 and the
 * default.
 */
namespace Api.Enums.SUT
{
    public enum GTPtcBackupLicServerBehavior
    {
        Inherited,
        UseAlways,
        UseIfNotReachable,
        Never,
    }
}
