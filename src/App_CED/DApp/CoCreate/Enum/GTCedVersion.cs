/*
 * Lists versions of the two direct-editing applications, one member per release and application.
 * Each member has a deprecation flag, a display name and, for most members, a definition type read
 * through GTAppDefinition. Modeling (DM) and drafting (DD) members alternate over values 2 to 19,
 * each pair sharing a release number. After that, only modeling members follow. Reading the
 * definition for Path yields the same type as for DM205.
 */
using GARDENOR.Core.DApp.CedDrafting;
using GARDENOR.Core.DApp.CoCreate;
using Shared.Enums.Attributes;
using System;

/// <summary>
/// Versions of Direct Modeling / Direct Drafting software 
/// </summary>
namespace App_CED.DApp.CoCreate.Enum 
{
    public enum GTCedVersion
    {
        /// <summary>
        /// Path points to GTModeling205Definition, the same type DM205 uses, rather than a type of
        /// its own.
        /// </summary>
        [GTDeprecationType(false)]
        [GTDisplayName("Creo_Project_Given_Path")]
        [GTAppDefinition(typeof(GTModeling205Definition))] 
        Path = 0,
        /// <summary>
        /// Highest is the only member marked deprecated. Apart from WF2025, it is also the only one
        /// without a definition type.
        /// </summary>
        [GTDeprecationType(true)]
        [GTDisplayName("Highest Version")]
        Highest = 1,
        /// <summary>
        /// Each release appears twice, DM on the even value and DD on the next odd one; for example
        /// DM180 = 4 and DD180 = 5.
        /// </summary>
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Modeling 17.0")]
        [GTAppDefinition(typeof(GTModeling17Definition))] 
        DM170 = 2,
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Drafting 17.0")]
        [GTAppDefinition(typeof(GTDrafting17Definition))] 
        DD170 = 3,
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Modeling 18.0")]
        [GTAppDefinition(typeof(GTModeling18Definition))] 
        DM180 = 4,
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Drafting 18.0")]
        [GTAppDefinition(typeof(GTDrafting18Definition))] 
        DD180 = 5,
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Modeling 18.1")]
        [GTAppDefinition(typeof(GTModeling181Definition))] 
        DM181 = 6,
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Drafting 18.1")]
        [GTAppDefinition(typeof(GTDrafting181Definition))] 
        DD181 = 7,
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Modeling 19.0")]
        [GTAppDefinition(typeof(GTModeling19Definition))] 
        DM190 = 8,
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Drafting 19.0")]
        [GTAppDefinition(typeof(GTDrafting19Definition))] 
        DD190 = 9,
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Modeling 20.0")]
        [GTAppDefinition(typeof(GTModeling20Definition))] 
        DM200 = 10,
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Drafting 20.0")]
        [GTAppDefinition(typeof(GTDrafting20Definition))] 
        DD200 = 11,
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Modeling 20.1")]
        [GTAppDefinition(typeof(GTModeling201Definition))] 
        DM201 = 12,
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Drafting 20.1")]
        [GTAppDefinition(typeof(GTDrafting201Definition))] 
        DD201 = 13,
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Modeling 20.2")]
        [GTAppDefinition(typeof(GTModeling202Definition))] 
        DM202 = 14,
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Drafting 20.2")]
        [GTAppDefinition(typeof(GTDrafting202Definition))] 
        DD202 = 15,
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Modeling 20.3")]
        [GTAppDefinition(typeof(GTModeling203Definition))] 
        DM203 = 16,
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Drafting 20.3")]
        [GTAppDefinition(typeof(GTDrafting203Definition))] 
        DD203 = 17,
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Modeling 20.4")]
        [GTAppDefinition(typeof(GTModeling204Definition))] 
        DM204 = 18,
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Drafting 20.4")]
        [GTAppDefinition(typeof(GTDrafting204Definition))] 
        DD204 = 19,
        /// <summary>
        /// No drafting member follows from here on, so DM205, DM206 and WF2025 have no DD partner.
        /// </summary>
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Modeling 20.5")]
        [GTAppDefinition(typeof(GTModeling205Definition))] 
        DM205 = 20,
        /// <summary>
        /// Value 21 is skipped, so DM206 is 22; the values are not a dense index and should not be
        /// used as array positions.
        /// </summary>
        [GTDeprecationType(false)] 
        [GTDisplayName("Direct Modeling 20.6")]
        [GTAppDefinition(typeof(GTModeling206Definition))] 
        DM206 = 22,
        /// <summary>
        /// Modeling 2025 runs from the project's own install folder (SDDIR).
        /// </summary>
        [GTDeprecationType(false)]
        [GTDisplayName("Direct Modeling 2025")]
        WF2025 = 23,
    }
}
