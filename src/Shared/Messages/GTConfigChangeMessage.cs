/*
 * A message naming a changed configuration key with its new and previous string values.
 */
namespace Shared.Messages;

internal class GTConfigChangeMessage
{
    public string Key { get; }

    public string NewValue { get; }

    public string OldValue { get; }

    public GTConfigChangeMessage(string key, string newValue, string oldValue)
    {
        Key = key;
        NewValue = newValue;
        OldValue = oldValue;
    }
}
