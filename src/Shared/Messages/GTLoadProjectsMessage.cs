/*
 * A payload-free message that GTAppStatus sends after InstallSyncRunning is removed.
 */
namespace Shared.Messages;

internal class GTLoadProjectsMessage
{
    public GTLoadProjectsMessage() { }
}
