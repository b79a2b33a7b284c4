/*
 * Project identity and display fields; UseGroups, IsHidden and IsLocked use GTYesNo instead of
 * bool.
 */
namespace Shared.DApp;

public interface IGTProjectConfiguration
{
    string DisplayName { get; set; }
    long ProjectId { get; set; }
    string ProjectName { get; set; }
    Enums.SUT.GTYesNo UseGroups { get; set; }
    Enums.SUT.GTYesNo IsHidden { get; set; }
    Enums.SUT.GTYesNo IsLocked { get; set; }
}
