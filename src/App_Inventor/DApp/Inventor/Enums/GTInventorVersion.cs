/*
 * Lists the ways a project can pick its application version: a given path, the highest version, or
 * one of the yearly releases from 2021 to 2025. Each yearly member carries a GTAppDefinition
 * naming its definition class and a GTString holding the bare year.
 */
using Shared.Enums.Attributes;

namespace App_Inventor.DApp.Inventor.Enums;

public enum GTInventorVersion
{
	[GTDeprecationType(false)]
	[GTDisplayName("Creo_Project_Given_Path")]

	Path = 0,
	/// <summary>
	/// Highest is the only member marked with GTDeprecationType(true). Path and Highest carry
	/// neither a GTString nor a GTAppDefinition.
	/// </summary>
	[GTDeprecationType(true)]
	[GTDisplayName("Highest Version")]

	Highest = 1,
	[GTDeprecationType(false)]
	[GTDisplayName("Inventor 2021")]

	[GTAppDefinition(typeof(GARDENOR.Core.DApp.Inventor.GTInventor2021Definition))]
	[GTString("2021")]

	Inv2021 = 2,
	[GTDeprecationType(false)]
	[GTDisplayName("Inventor 2022")]

	[GTAppDefinition(typeof(GARDENOR.Core.DApp.Inventor.GTInventor2022Definition))]
	[GTString("2022")]

	Inv2022 = 3,
	[GTDeprecationType(false)]
	[GTDisplayName("Inventor 2023")]

	[GTAppDefinition(typeof(GARDENOR.Core.DApp.Inventor.GTInventor2023Definition))]
	[GTString("2023")]

	Inv2023 = 4,
	[GTDeprecationType(false)]
	[GTDisplayName("Inventor 2024")]

	[GTAppDefinition(typeof(GARDENOR.Core.DApp.Inventor.GTInventor2024Definition))]
	[GTString("2024")]

	Inv2024 = 5,
	[GTDeprecationType(false)]
	[GTDisplayName("Inventor 2025")]

	[GTAppDefinition(typeof(GARDENOR.Core.DApp.Inventor.GTInventor2025Definition))]
	[GTString("2025")]

	Inv2025 = 6
}
