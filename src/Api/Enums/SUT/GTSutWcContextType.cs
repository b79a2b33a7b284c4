/*
 * Context kinds for a project, product or library, with Inherit = 0 as the default. No member has
 * value 1, so numbering resumes at 2.
 */
using Shared.Enums.Attributes;

/// <summary>
/// Available options for context in windchill
/// </summary>
namespace Api.Enums.SUT 
{
    public enum GTSutWcContextType
    {
        [GTDisplayName("")]
        Inherit = 0,
        [GTDisplayName("Creo_Windchill_Project")]
        Projekt = 2,
        [GTDisplayName("Creo_Windchill_Product")]
        Produkt = 3,
        [GTDisplayName("Creo_Windchill_Library")]
        Bibliothek = 4,
    }
}
