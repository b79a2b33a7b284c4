/*
 * A message with a show flag and a tab index that defaults to zero.
 */
namespace Shared.Messages;

public class GTShowAppInformation
{
    public bool Show { get; }

    public int Tab { get; }

    public GTShowAppInformation(bool show, int tab = 0)
    {
        Show = show;
        Tab = tab;
    }
}
