/*
 * A message with an optional window state; the parameterless constructor leaves it null.
 */
using System.Windows;
using JetBrains.Annotations;

namespace Shared.Messages;

[UsedImplicitly]
public class GTWindowStateMessage
{
    public WindowState? State { get; }

    public GTWindowStateMessage() { }

    public GTWindowStateMessage(WindowState state) => State = state;
}
