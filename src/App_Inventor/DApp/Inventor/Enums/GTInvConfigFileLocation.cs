/*
 * Where the config file lives: inherited (0, the default), the Appdata folder or a custom
 * location.
 */
using Shared.Enums.Attributes;

namespace App_Inventor.DApp.Inventor.Enums
{
    public enum GTInvConfigFileLocation
    {
        [GTDisplayName("")] Inherit = 0,
        [GTDisplayName("Appdata")] Appdata = 1,
        [GTDisplayName("Custom")] Custom = 2
    }
}
