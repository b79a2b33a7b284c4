/*
 * A message carrying a sync duration as a long value.
 */
namespace Shared.Messages;

public class GTSyncFinishedMessage
{
    public long Duration { get; }

    public GTSyncFinishedMessage(long duration) => Duration = duration;
}
