using Shared.Enums.Attributes;

/// <summary>
/// Certain application types of the Direct Modeling / Direct Drafting software
/// </summary>
namespace App_CED.DApp.CoCreate.Enum 
{
    /// <summary>
    /// GTString holds the full product name; the display name is a shorter label.
    /// </summary>
    public enum GTCedType
    {
        [GTString("Creo Elements/Direct Modeling")]
        [GTDisplayName("Direct Modeling")]
        Modeling = 0,
        [GTString("Creo Elements/Direct Drafting")]
        [GTDisplayName("Direct Drafting")]
        Drafting = 1,
    }
}
