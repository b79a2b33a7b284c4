/*
 * An internal message with no data; its type alone is the signal.
 */
namespace Shared.Messages;

internal class GTLangChangeMessage
{
    public GTLangChangeMessage() { }
}
