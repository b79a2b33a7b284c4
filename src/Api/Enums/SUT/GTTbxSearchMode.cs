using Shared.Enums.Attributes;

/// <summary>
/// Available options for searching in windchill
/// </summary>
namespace Api.Enums.SUT 
{
    /// <summary>
    /// NoNoregister is a separate choice from No, with its own value 3.
    /// </summary>
    public enum GTTbxSearchMode
    {
        [GTDisplayName("")]
        Inherit = 0,
        [GTDisplayName("Global_Yes")]
        Yes = 1,
        [GTDisplayName("Global_No")]
        No = 2,
        [GTDisplayName("Creo_Windchill_Register_No_Not_Registered")]
        NoNoregister = 3,
    }
}
