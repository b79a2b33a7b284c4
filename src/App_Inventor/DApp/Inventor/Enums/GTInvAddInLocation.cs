/*
 * Options for reloading add-ins: Inherit (0, so also the value of an unset field), Dependent or
 * Independent.
 */
using Shared.Enums.Attributes;

/// <summary>
/// Options when reloading addins
/// </summary>
namespace App_Inventor.DApp.Inventor.Enums 
{
    public enum GTInvAddInLocation 
    {
        [GTDisplayName("")]
        Inherit = 0,
        [GTDisplayName("Inventor_AddIns_Dependent")]
        Dependent = 1,
        [GTDisplayName("Inventor_AddIns_Independent")]
        Independent = 2,

    }
}
