/*
 * A message with two shapes: a simple group DTO alone, or a config group with its access type.
 * Fields set only by the other constructor keep their default values.
 */
using GARDENOR.Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.ViewModel;

namespace Shared.Messages;

public class GTConfigGroupChangedMessage
{
    public IGTConfigGroup NewGroup { get; }

    public GTSimpleGroupDto SimpleGroup { get; }

    public GTAccessGroupType Type { get; }

    public GTConfigGroupChangedMessage(GTSimpleGroupDto simpleGroup) => SimpleGroup = simpleGroup;

    public GTConfigGroupChangedMessage(
        IGTConfigGroup newGroup,
        GTAccessGroupType type
    )
    {
        Type = type;
        NewGroup = newGroup;
    }
}
