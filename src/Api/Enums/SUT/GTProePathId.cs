/*
 * Identifies which application version to start, or Path for a path given directly. Each member
 * states through GTDeprecationType whether it is deprecated. Highest through Creo1 are marked
 * deprecated and carry no GTAppDefinition. Creo2 through Creo12 are not deprecated, and each names
 * its own definition type through GTAppDefinition.
 */
using Shared.Enums.Attributes;

/// <summary>
/// All supported creo/productview application versions
/// </summary>
namespace Api.Enums.SUT 
{
    public enum GTProePathId
    {
        /// <summary>
        /// Path is the zero value, so an unset field selects a given path. It is not deprecated but
        /// has no GTAppDefinition.
        /// </summary>
        [GTDeprecationType(false)]
        [GTDisplayName("Creo_Project_Given_Path")]
        Path = 0,
        /// <summary>
        /// The deprecated members use literal text as their display name. The supported ones use
        /// key-like names such as Creo_Project_Creo_2.
        /// </summary>
        [GTDeprecationType(true)]
        [GTDisplayName("Highest Version")]
        Highest = 1,
        [GTDeprecationType(true)]
        [GTDisplayName("Wildfire 2")]
        Wf2 = 2,
        [GTDeprecationType(true)]
        [GTDisplayName("Wildfire 3")]
        Wf3 = 3,
        [GTDeprecationType(true)]
        [GTDisplayName("Wildfire 4")]
        Wf4 = 4,
        [GTDeprecationType(true)]
        [GTDisplayName("Wildfire 5")]
        Wf5 = 5,
        [GTDeprecationType(true)]
        [GTDisplayName("Creo 1.0")]
        Creo1 = 6,
        [GTDeprecationType(false)]
        [GTDisplayName("Creo_Project_Creo_2")]
        [GTAppDefinition(typeof(GARDENOR.Core.DApp.Creo.GTCreo2Definition))] 
        Creo2 = 7,
        [GTDeprecationType(false)]
        [GTDisplayName("Creo_Project_Creo_3")]
        [GTAppDefinition(typeof(GARDENOR.Core.DApp.Creo.GTCreo3Definition))] 
        Creo3 = 8,
        [GTDeprecationType(false)]
        [GTDisplayName("Creo_Project_Creo_4")]
        [GTAppDefinition(typeof(GARDENOR.Core.DApp.Creo.GTCreo4Definition))] 
        Creo4 = 9,
        [GTDeprecationType(false)]
        [GTDisplayName("Creo_Project_Creo_5")]
        [GTAppDefinition(typeof(GARDENOR.Core.DApp.Creo.GTCreo5Definition))] 
        Creo5 = 10,
        [GTDeprecationType(false)]
        [GTDisplayName("Creo_Project_Creo_6")]
        [GTAppDefinition(typeof(GARDENOR.Core.DApp.Creo.GTCreo6Definition))] 
        Creo6 = 11,
        [GTDeprecationType(false)]
        [GTDisplayName("Creo_Project_Creo_7")]
        [GTAppDefinition(typeof(GARDENOR.Core.DApp.Creo.GTCreo7Definition))] 
        Creo7 = 12,
        [GTDeprecationType(false)]
        [GTDisplayName("Creo_Project_Creo_8")]
        [GTAppDefinition(typeof(GARDENOR.Core.DApp.Creo.GTCreo8Definition))] 
        Creo8 = 13,
        [GTDeprecationType(false)]
        [GTDisplayName("Creo_Project_Creo_9")]
        [GTAppDefinition(typeof(GARDENOR.Core.DApp.Creo.GTCreo9Definition))] 
        Creo9 = 14,
        [GTDeprecationType(false)]
        [GTDisplayName("Creo_Project_Creo_10")]
        [GTAppDefinition(typeof(GARDENOR.Core.DApp.Creo.GTCreo10Definition))] 
        Creo10 = 15,
        /// <summary>
        /// Creo10Plus sits between Creo10 and Creo11 with its own definition type, so values 7 to
        /// 18 stay in the same order as the member names.
        /// </summary>
        [GTDeprecationType(false)]
        [GTDisplayName("Creo_Project_Creo_10_Plus")]
        [GTAppDefinition(typeof(GARDENOR.Core.DApp.Creo.GTCreo10PlusDefinition))] 
        Creo10Plus = 16,
        [GTDeprecationType(false)]
        [GTDisplayName("Creo_Project_Creo_11")]
        [GTAppDefinition(typeof(GARDENOR.Core.DApp.Creo.GTCreo11Definition))]
        Creo11 = 17,
        [GTDeprecationType(false)]
        [GTDisplayName("Creo_Project_Creo_12")]
        [GTAppDefinition(typeof(GARDENOR.Core.DApp.Creo.GTCreo12Definition))]
        Creo12 = 18,
    }
}
