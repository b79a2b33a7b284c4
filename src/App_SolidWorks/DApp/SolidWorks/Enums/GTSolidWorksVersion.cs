/*
 * Lists the ways a project can pick its application version: a given path, the highest version, or
 * one of the yearly releases from 2020 to 2024. Each yearly member carries a GTString holding a
 * name plus the year and a GTAppDefinition naming its definition class.
 */
using Shared.Enums.Attributes;

namespace App_SolidWorks.DApp.SolidWorks.Enums;

public enum GTSolidWorksVersion
{
	/// <summary>
	/// Path and Highest carry an explicit empty GTString and no GTAppDefinition. Highest alone is
	/// marked deprecated.
	/// </summary>
	[GTDeprecationType(false)]
	[GTDisplayName("Creo_Project_Given_Path")]

	[GTString("")]

	Path = 0,
	[GTDeprecationType(true)]
	[GTDisplayName("Highest Version")]

	[GTString("")]

	Highest = 1,
	[GTDeprecationType(false)]
	[GTDisplayName("SOLIDWORKS 2020")]

	[GTString("SolidWorks 2020")]

	[GTAppDefinition(typeof(GARDENOR.Core.DApp.SolidWorks.GTSolidWorks2020Definition))]

	Sldworks2020 = 2,
	[GTDeprecationType(false)]
	[GTDisplayName("SOLIDWORKS 2021")]

	[GTString("SolidWorks 2021")]

	[GTAppDefinition(typeof(GARDENOR.Core.DApp.SolidWorks.GTSolidWorks2021Definition))]

	Sldworks2021 = 3,
	[GTDeprecationType(false)]
	[GTDisplayName("SOLIDWORKS 2022")]

	[GTString("SolidWorks 2022")]

	[GTAppDefinition(typeof(GARDENOR.Core.DApp.SolidWorks.GTSolidWorks2022Definition))]

	Sldworks2022 = 4,
	[GTDeprecationType(false)]
	[GTDisplayName("SOLIDWORKS 2023")]

	[GTString("SolidWorks 2023")]

	[GTAppDefinition(typeof(GARDENOR.Core.DApp.SolidWorks.GTSolidWorks2023Definition))]

	Sldworks2023 = 5,
	[GTDeprecationType(false)]
	[GTDisplayName("SOLIDWORKS 2024")]

	[GTString("SolidWorks 2024")]

	[GTAppDefinition(typeof(GARDENOR.Core.DApp.SolidWorks.GTSolidWorks2024Definition))]

	Sldworks2024 = 6
}
