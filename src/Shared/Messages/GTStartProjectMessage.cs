namespace Shared.Messages;

/// <summary>
/// Asks for the project of this name (any letter case) to be started, with optional command line arguments.
/// </summary>
public class GTStartProjectMessage
{
    public GTStartProjectMessage(string projectName, string cmdArgs = null)
    {
        ProjectName = projectName;
        CmdArgs = cmdArgs;
    }

    public string ProjectName { get; }

    public string CmdArgs { get; }
}
