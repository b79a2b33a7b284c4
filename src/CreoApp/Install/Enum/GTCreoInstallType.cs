/*
 * Inherit is 0 and the enum's default, while Upgrade, Parallel and Deinstall carry display keys.
 */
using Shared.Enums.Attributes;

namespace CreoApp.Install.Enum;

public enum GTCreoInstallType
{
	[GTDisplayName("")]

	Inherit = 0,
	[GTDisplayName("Creo_Install_Upgrade")]

	Upgrade = 1,
	[GTDisplayName("Creo_Install_Parallel")]

	Parallel = 2,
	[GTDisplayName("Creo_Install_Deinstall")]

	Deinstall = 3
}
