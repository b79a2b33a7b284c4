/*
 * Identifies Creo applications, with attributes holding each one's executable, application type
 * and project creator type.
 */
using Shared.Enums.Attributes;
using GARDENOR.Shared.DApp.Creo;

namespace Api.Enums.SUT
{
	public enum GTCreoAppId
	{
		[GTString("Creo Parametric")]
		[GTProjectCreator(typeof(GTCreoProjectCreator))]
		[GTDisplayName("Creo Parametric")]
		[GTApplicationType("parametric")]
		[GTExec("parametric.exe")]
		[GTValidReleases("Creo2, Creo3, Creo4, Creo5, Creo6, Creo7, Creo8, Creo9, Creo10, Creo10Plus, Creo11, Creo12")]
		Parametric = 0,
	}
}
