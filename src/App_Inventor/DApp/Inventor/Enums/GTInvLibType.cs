using Shared.Enums.Attributes;

namespace App_Inventor.DApp.Inventor.Enums
{
    /// <summary>
    /// Koppelt die Übersetzung mit dem Kurznamen (je nach Sprache in anderen Sprachen)
    /// </summary>
    public enum GTInvLibType
    {
        [GTDisplayName("Inventor_Lib_Appearance")]
        Appearance = 0,
        /// <summary>
        /// Physical is shown with the material library key.
        /// </summary>
        [GTDisplayName("Inventor_Lib_Material")]
        Physical = 1,
        [GTDisplayName("Inventor_Lib_ContentCenter")]
        ContentCenter = 3,
        Workspace = 4,
        Workgroup = 5,
        Library = 6,
        FrequentlyUsedFolder = 7,
    }
}
