/*
 * Constructing this message at once sends a request to add the ManualSync application state.
 */
using JetBrains.Annotations;
using Shared.AppStatus;
using Shared.Messages.Impl;

namespace Shared.Messages;

[UsedImplicitly]
public class GTForceSynchronizationMessage
{
    public GTForceSynchronizationMessage()
    {
        GTMessenger.Send(new GTAddAppStatus(GTAppStates.ManualSync));
    }
}
