/*
 * A request to add an application state, with an optional callback told whether the voters
 * accepted it.
 */
using System;
using Shared.AppStatus;

namespace Shared.Messages;

public class GTAddAppStatus : GTAbstractCallbackMessage
{
    public GTAppStates NewState { get; }

    public GTAddAppStatus(GTAppStates newState, Action<bool> callback = null)
        : base(callback) => NewState = newState;
}
