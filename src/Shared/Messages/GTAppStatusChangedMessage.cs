/*
 * Sent by GTAppStatus on every change. It carries the state list itself plus event args naming the
 * changed state, or an empty name for a general refresh.
 */
using System.ComponentModel;
using Shared.AppStatus;

namespace Shared.Messages;

public class GTAppStatusChangedMessage
{
    public GTAppStatus AppStatus { get; }

    public PropertyChangedEventArgs PropertyChangedEventArgs { get; }

    public GTAppStatusChangedMessage(
        GTAppStatus status,
        PropertyChangedEventArgs propertyChangedEventArgs
    )
    {
        PropertyChangedEventArgs = propertyChangedEventArgs;
        AppStatus = status;
    }
}
