/*
 * Inherit is value 0, the enum's default, and has an empty display key.
 */
using Shared.Enums.Attributes;

namespace CreoApp.Install.Enum;

public enum GTCreoInstallMethod
{
	[GTDisplayName("")]

	Inherit = 0,
	[GTDisplayName("Creo_Install_Manual")]

	Manual = 1,
	[GTDisplayName("Creo_Install_Automatic")]

	Automatic = 2
}
