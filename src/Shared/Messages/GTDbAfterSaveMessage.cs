/*
 * A payload-free marker message; receivers react to its type alone.
 */
using JetBrains.Annotations;

namespace Shared.Messages;

[UsedImplicitly]
public class GTDbAfterSaveMessage { }
