/*
 * A message with settable counts that start at zero, which receivers may fill in.
 */
using JetBrains.Annotations;

namespace Shared.Messages;

[UsedImplicitly]
public class GTRequestAlertMessageCount
{
    public int Count { get; set; }

    public int UnreadCount { get; set; }

    public GTRequestAlertMessageCount()
    {
        Count = 0;
        UnreadCount = 0;
    }
}
