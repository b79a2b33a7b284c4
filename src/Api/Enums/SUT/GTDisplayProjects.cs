using System.ComponentModel;
using Shared.Enums.Attributes;

/// <summary>
/// Options available for display projects options in creo/productview application
/// </summary>
namespace Api.Enums.SUT 
{
    /// <summary>
    /// Inherit is -1 so that No keeps 0 and the listed options stay 0 to 2.
    /// </summary>
    [DefaultValue(GTDisplayProjects.Inherit)]
    public enum GTDisplayProjects
    {
        [GTDisplayName("")]
        Inherit = -1,
        [GTDisplayName("Creo_Display_Project_No")]
        No = 0,
        [GTDisplayName("Creo_Display_Project_Yes")]
        Yes = 1,
        [GTDisplayName("Creo_Display_Project_Deactivated")]
        Deactivated = 2,
    }
}
