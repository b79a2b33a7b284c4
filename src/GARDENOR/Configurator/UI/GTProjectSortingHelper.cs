using System.ComponentModel;

namespace GARDENOR.Configurator.UI;

/// <summary>
/// Static project Sorting helper
/// </summary>
public static class GTProjectSortingHelper
{
    /// <summary>Project Sort Description Array</summary>
    public static readonly SortDescription[] ProjectSortDescriptions =
        [
            new("StarterGroupPos", ListSortDirection.Ascending),
            new("GroupPos", ListSortDirection.Ascending),
            new("SortPos", ListSortDirection.Ascending),
            new("DisplayName", ListSortDirection.Ascending),
            new("PrjName", ListSortDirection.Ascending),
        ];

    /// <summary>Live feed Sort Description Array</summary>
    public static readonly string[] LiveSortDescriptions =
        [
            "StarterGroupPos",
            "GroupPos",
            "SortPos",
            "DisplayName",
            "PrjName"
        ];

    /// <summary>Sort description for Projects (No Grouping)</summary>
    public static readonly SortDescription[] PrjSortDescriptions =
        [
            new("SortPos", ListSortDirection.Ascending),
            new("DisplayName", ListSortDirection.Ascending),
            new("PrjName", ListSortDirection.Ascending),
        ];
}
