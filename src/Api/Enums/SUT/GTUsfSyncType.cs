namespace Api.Enums.SUT;

/// <summary>
/// Values of the SyncProeKeys setting (a GTPsfSyncType).
/// </summary>
public static class GTUsfSyncType
{
    public const GTPsfSyncType NoSync = GTPsfSyncType.No;
}
