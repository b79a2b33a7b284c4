/*
 * Code-behind that binds the customization view to its view model. It stops language-item
 * double-clicks from travelling further, and the info button requests the app information view.
 */
using Shared.Messages;
using Shared.Messages.Impl;
using System.Windows.Input;

namespace GARDENOR.Shared.DApp.CreoView.UI
{
	/// <summary>
	/// Interaction logic for GTCreoViewCustomizationUI.xaml
	/// </summary>
	public partial class GTCreoViewCustomizationUI
	{
		public GTCreoViewCustomizationUI(GTCreoViewViewModel model)
		{
			InitializeComponent();
			DataContext = model;
		}

		private void LangSelectable_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Marking the event handled stops the double-click from reaching parent elements.
			e.Handled = true;
		}

		private void PrjInfo_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			GTMessenger.Send(new GTShowAppInformation(true));
			e.Handled = true;
		}
	}
}
