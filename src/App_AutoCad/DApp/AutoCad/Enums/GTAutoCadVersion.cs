/*
 * Selects an installed version, or Path for a given path. Each dated member links a definition
 * type through GTAppDefinition and a release code through GTProductId. Full versions use values 2
 * to 6 and the LT line uses 102 to 106, so the offset of 100 keeps the two ranges apart.
 */
using GARDENOR.Core.DApp.AutoCad;
using Shared.Enums.Attributes;

namespace App_AutoCad.DApp.AutoCad.Enums;

public enum GTAutoCadVersion
{
    /// <summary>
    /// Path and Highest have empty product ids and no definition type; only Highest is marked
    /// deprecated.
    /// </summary>
    [GTDeprecationType(false)]
    [GTProductId("")]
    [GTDisplayName("Creo_Project_Given_Path")] 
    Path = 0,
    [GTDeprecationType(true)]
    [GTProductId("")]
    [GTDisplayName("Highest Version")]
    Highest = 1,
    [GTDeprecationType(false)]
    [GTDisplayName("2021")]
    [GTProductId("R24.0")]
    [GTAppDefinition(typeof(GTAutoCad2021Definition))]
    Acad2021 = 2,
    [GTDeprecationType(false)]
    [GTDisplayName("2022")]
    [GTProductId("R24.1")]
    [GTAppDefinition(typeof(GTAutoCad2022Definition))]
    Acad2022 = 3,
    [GTDeprecationType(false)]
    [GTDisplayName("2023")]
    [GTProductId("R24.2")]
    [GTAppDefinition(typeof(GTAutoCad2023Definition))]
    Acad2023 = 4,
    [GTDeprecationType(false)]
    [GTDisplayName("2024")]
    [GTProductId("R24.3")]
    [GTAppDefinition(typeof(GTAutoCad2024Definition))]
    Acad2024 = 5,
    [GTDeprecationType(false)]
    [GTDisplayName("2025")]
    [GTProductId("R25.0")]
    [GTAppDefinition(typeof(GTAutoCad2025Definition))]
    Acad2025 = 6,
    /// <summary>
    /// LT members reuse the year display names of the full versions ("2021" here, as for Acad2021).
    /// Display name alone therefore cannot separate the two lines; the value and product id can.
    /// </summary>
    [GTDeprecationType(false)] 
    [GTDisplayName("2021")]
    [GTProductId("R27")]
    [GTAppDefinition(typeof(GTAutoCadLt2021Definition))]
    AcadLt2021 = 102,
    [GTDeprecationType(false)]
    [GTDisplayName("2022")]
    [GTProductId("R28")]
    [GTAppDefinition(typeof(GTAutoCadLt2022Definition))]
    AcadLt2022 = 103,
    [GTDeprecationType(false)] 
    [GTDisplayName("2023")]
    [GTProductId("R29")]
    [GTAppDefinition(typeof(GTAutoCadLt2023Definition))]
    AcadLt2023 = 104,
    [GTDeprecationType(false)] 
    [GTDisplayName("2024")]
    [GTProductId("R30")]
    [GTAppDefinition(typeof(GTAutoCadLt2024Definition))]
    AcadLt2024 = 105,
    [GTDeprecationType(false)] 
    [GTDisplayName("2025")]
    [GTProductId("R31")]
    [GTAppDefinition(typeof(GTAutoCadLt2025Definition))]
    AcadLt2025 = 106,
}
