/*
 * Gives the generic UI creator the Creo View customization and information control types, and
 * passes the view model to its base.
 */
using AutoProjectApp.DApp;
using System.Windows;
using GARDENOR.Shared.DApp.Creo.UI;

namespace GARDENOR.Shared.DApp.CreoView.UI
{
	public class GTCreoViewUiCreator :
		GTGenericAppUiCreator<GTCreoViewCustomizationUI, GTCreoViewInformation, GTCreoViewViewModel>
	{
		public GTCreoViewUiCreator(GTCreoViewViewModel model) : base(model)
		{
		}
	}
}
