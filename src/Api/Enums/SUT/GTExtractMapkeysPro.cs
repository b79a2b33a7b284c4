/*
 * Mapkey extraction choices. Inherit = 3 sits above the real values No = 0, Yes = 1 and YesAll =
 * 2.
 */
using Shared.Enums.Attributes;
using System.ComponentModel;

/// <summary>
/// How to extract mapkeys in creo/productview application 
/// </summary>
namespace Api.Enums.SUT 
{
    /// <summary>
    /// DefaultValue only marks Inherit. An uninitialized field still holds 0, which is No.
    /// </summary>
    [DefaultValue(GTExtractMapkeysPro.Inherit)]
    public enum GTExtractMapkeysPro
    {
        [GTDisplayName("")] 
        Inherit = 3,
        [GTDisplayName("Creo_ExtractMapkeys_YesAll")]
        YesAll = 2,
        [GTDisplayName("Global_Yes")]
        Yes = 1,
        [GTDisplayName("Global_No")]
        No = 0,
    }
}
