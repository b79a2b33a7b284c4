/*
 * Stores a help destination and resolves it through GTAppUtil.GetHelpFile each time Destination is
 * read.
 */
using Shared.Util;

namespace Shared.Messages;

public class GTHelpBrowseMessage
{
    public string Destination => GTAppUtil.GetHelpFile(_destination);

    public GTHelpBrowseMessage(string destination) => _destination = destination;

    private readonly string _destination;
}
