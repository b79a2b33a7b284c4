/*
 * Holds status bar text for derived view models: a license error, an info message and a fail-safe
 * starts-left line. The private handlers copy values from incoming messages into these properties.
 */
using PostSharp.Patterns.Model;
using Shared.Messages;
using System;
using System.Linq;
using System.Windows;
using static CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger;

namespace Shared.ViewModel
{
	[NotifyPropertyChanged]
	public abstract class GTStatusBarModelView : GTBindableBaseNoValidation
	{
		private string _infoStartsLeft;
		public string FlexError { get; set; }

		public string InfoMessage { get; set; }

		public string InfoStartsLeft
		{
			get
			{
				return _infoStartsLeft;
			}
			set
			{
				SetProperty(ref _infoStartsLeft, value);
				// Visibility is recomputed only when the text is set, so it reflects the app
				// status at that moment: hidden while Borrow is present.
				InfoStartsLeftVisibility = AppContext.AppStatus.Contains(AppStatus.GTAppStates.Borrow) ? Visibility.Hidden : Visibility.Visible;
			}
		}
		public Visibility InfoStartsLeftVisibility { get; set; }

		public void ChangeStartsLeft(int starts)
		{
			// A count of -1 clears the text; 3 gives "Fail safe starts left 3".
			InfoStartsLeft = starts != -1 ? $"Fail safe starts left {starts}" : "";
		}

		private void ChangeStartsLeft(object recipient, GTFailSafeStartsLeftMessage obj)
		{
			ChangeStartsLeft(obj.LeftStarts);
		}

		private void ErrorMessage(object recipient, GTFlexLicErrorMessage obj)
		{
			FlexError = obj.Reason;
		}
	}
}
