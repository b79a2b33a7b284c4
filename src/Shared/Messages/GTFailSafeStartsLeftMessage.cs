/*
 * A message carrying how many fail-safe starts remain.
 */
namespace Shared.Messages;

internal class GTFailSafeStartsLeftMessage
{
    public int LeftStarts { get; }

    public GTFailSafeStartsLeftMessage(int leftStarts) => LeftStarts = leftStarts;
}
