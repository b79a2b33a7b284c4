/*
 * Menu icon keys, with each value equal to its constant's name.
 */
namespace Shared.ViewModel;

public static class GTMenuIconType {
    public const string SettingsMenu = "SettingsMenu";
    public const string Messages = "Messages";
}
