/*
 * A message carrying a sync time as ready-made text.
 */
namespace Shared.Messages;

internal class GTSuccessSyncMessage
{
    public string SyncTime { get; }

    public GTSuccessSyncMessage(string time) => SyncTime = time;
}
