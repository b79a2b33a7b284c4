using Shared.Enums.Attributes;

/// <summary>
/// The available options for when synchronizing a creo/productview project
/// </summary>
namespace Api.Enums.SUT 
{
    /// <summary>
    /// Inherit is 2 and YesAndDelete is 3, so the numbers do not follow the display order; compare
    /// by name, not size.
    /// </summary>
    public enum GTPsfSyncType
    {
        [GTDisplayName("")]
        Inherit = 2,
        [GTDisplayName("Global_Yes")]
        Yes = 1,
        [GTDisplayName("Creo_Psf_YesAndDelete")]
        YesAndDelete = 3,
        [GTDisplayName("Global_No")]
        No = 0,
    }
}
