/*
 * A request to remove an application state; the optional callback learns whether the voters
 * allowed it.
 */
using System;
using Shared.AppStatus;

namespace Shared.Messages;

internal class GTRemoveAppStatus : GTAbstractCallbackMessage
{
    public GTAppStates RemoveState { get; }

    public GTRemoveAppStatus(GTAppStates removeState, Action<bool> callback = null)
        : base(callback) => RemoveState = removeState;
}
