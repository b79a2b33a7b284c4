/*
 * A CommunityToolkit request message, to which receivers reply with a boolean.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using JetBrains.Annotations;

namespace Shared.Messages;

[UsedImplicitly]
internal class GTShutdownMessage : RequestMessage<bool> { }
