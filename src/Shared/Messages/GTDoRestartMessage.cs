namespace Shared.Messages;

public class GTDoRestartMessage
{
    public bool KillGardenorAdminProcess { get; }

    public bool UseCurrentEnv { get; }

    /// <summary>
    /// killGardenorAdminProcess defaults to true; pass false explicitly to turn it off.
    /// </summary>
    public GTDoRestartMessage(bool useCurrentEnv, bool killGardenorAdminProcess = true)
    {
        UseCurrentEnv = useCurrentEnv;
        KillGardenorAdminProcess = killGardenorAdminProcess;
    }
}
