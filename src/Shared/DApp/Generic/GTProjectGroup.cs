using Shared.DB.DTO;

namespace Shared.DApp.Generic;

/// <summary>
/// A group shown in the group lists: its name, position, kind and the creator that makes new
/// projects in it (null for groups without projects).
/// </summary>
public class GTProjectGroup
{
    public GTProjectGroup(string name, int pos, bool visible, IGTProjectCreator creator, GTGroupType groupType)
    {
        Name = name;
        Pos = pos;
        Visible = visible;
        Creator = creator;
        GroupType = groupType;
    }

    public string Name { get; }

    public int Pos { get; }

    public bool Visible { get; }

    public IGTProjectCreator Creator { get; }

    public GTGroupType GroupType { get; }

    /// <summary>
    /// The sort keys of the project lists (group position, sort position, name, display name);
    /// a group sorts by its own position and name.
    /// </summary>
    public int GroupPos => Pos;

    public int SortPos => Pos;

    public string PrjName => Name;

    public string DisplayName => Name;

    public override string ToString() => Name;
}
