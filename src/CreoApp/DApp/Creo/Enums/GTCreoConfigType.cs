/*
 * Members take implicit values: Pro is 0, Sup is 1, Ui is 2 and DynamicUi is 3.
 */
namespace CreoApp.DApp.Creo.Enums;

public enum GTCreoConfigType
{
	Pro,
	Sup,
	Ui,
	DynamicUi
}
