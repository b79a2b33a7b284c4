/*
 * Holds fixed key strings for starter configuration options, all lowercase with underscores and a
 * shared prefix. They are const fields, so each value is copied into every assembly that uses it
 * at compile time. Changing a value therefore means rebuilding those assemblies as well.
 */
namespace CreoApp.DApp.Creo.ConfigTasks;

public static class GTStarterConfigOptions
{
	public const string GardenorDisplayName = "gardenor_display_name";

	public const string GardenorSelectionName = "gardenor_selection_name";

	public const string GardenorSelectionDefault = "gardenor_selection_default";

	public const string GardenorIsSelectable = "gardenor_is_selectable";

	public const string GardenorDescription = "gardenor_description";

	public const string GardenorCreoLic = "gardenor_creo_lic";

	public const string GardenorCreoLicDisplayName = "gardenor_creo_lic_display_name";

	public const string GardenorSelectionPos = "gardenor_selectable_pos";

	public const string GardenorRequiresBaseLic = "gardenor_requires_base_lic";

	public const string GardenorIsReadOnlyBaseLic = "gardenor_is_read_only_base_lic";

	public const string GardenorAutoActivateBaseLic = "gardenor_auto_activate_base_lic";

	public const string GardenorChoose = "gardenor_choose";
}
