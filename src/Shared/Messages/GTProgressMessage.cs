/*
 * A message carrying a single integer progress value.
 */
namespace Shared.Messages;

internal class GTProgressMessage
{
    public int Progress { get; }

    public GTProgressMessage(int progress) => Progress = progress;
}
