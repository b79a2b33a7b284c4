/*
 * A message built from a tree view unit item. It copies the unit's name, id, level and image, and
 * also the item's own id and unit. A null item or Unit throws.
 */
using Shared.DB.DTO;

namespace Shared.Messages;

public class GTPersonalSettingsChanged
{
    public string DisplayName { get; }

    public long Id { get; set; }

    public string Image { get; }

    public int Level { get; }

    public GTUnitDto Unit { get; set; }

    public long UnitId { get; }

    public GTPersonalSettingsChanged(GTTreeViewUnitItemDto u)
    {
        DisplayName = u.Unit.TxtUnitName;
        UnitId = u.Unit.IntId;
        Level = u.Unit.Level;
        Image = u.Unit.UnitImage;
        Id = u.IntId;
        Unit = u.Unit;
    }
}
