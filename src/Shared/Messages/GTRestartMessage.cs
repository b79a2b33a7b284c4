/*
 * A message holding a timeout, an executable and a database. The public constructor sets the
 * timeout through the private one, then sets the two strings.
 */
namespace Shared.Messages;

internal class GTRestartMessage
{
    public string Database { get; }

    public string Executable { get; }

    public int Timeout { get; }

    public GTRestartMessage(int timeout, string executable, string database)
        : this(timeout)
    {
        Executable = executable;
        Database = database;
    }

    private GTRestartMessage(int timeout) => Timeout = timeout;
}
