using Shared.Enums.Attributes;

/// <summary>
/// Based on the specification: Where to look fore the WGM.cfg file in case of the direct applications 
/// </summary>
namespace App_CED.DApp.CoCreate.Enum 
{
    /// <summary>
    /// Both is -1 so Inherit keeps 0 and No, MM and WGM keep 1 to 3.
    /// </summary>
    public enum GTCedPdm
    {
        [GTDisplayName("Ced_Pdm_Both")]
        Both = -1,
        [GTDisplayName("")]
        Inherit = 0,
        [GTDisplayName("Global_No")]
        No = 1,
        [GTDisplayName("Ced_Pdm_Mm")]
        MM = 2,
        [GTDisplayName("Ced_Pdm_Wgm")]
        WGM = 3,
    }
}
