/*
 * Lets the user save a project under a custom name, rename or delete an existing custom project,
 * and see that project's customizations. Ids of 900000 or more take the rename/delete path in the
 * constructor, FetchCustomizations and Save. Lower ids are saved as a new custom project. The
 * customization text is filled when the control loads and again on each
 * GTCustomizationsChangedMessage until unload. Save and Delete write to the user customization
 * store first, then update the project registry, the grouping view model or the messenger.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.Context;
using GARDENOR.Core;
using GARDENOR.Messages;
using GARDENOR.Shared.Config;
using GARDENOR.ValidationContext;
using GARDENOR.ViewModel;
using MahApps.Metro.Controls.Dialogs;
using PostSharp.Patterns.Threading;
using Shared.DApp.Generic;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Starter.UI;

public partial class GTSaveCustomPrjControl : UserControl
{
	private readonly IGTGenericProject _prj;

	private readonly GTUserContext _userContext;

	public GTSaveCustomPrjControl(IGTGenericProject prj)
	{
		_userContext = GTContextProvider.LazyLoadContext.UserContext.Value;
		InitializeComponent();
		_prj = prj;
		// For ids of 900000 or more the name box is prefilled, delete is enabled and the header
		// switches to the modify text; otherwise delete keeps its XAML state.
		if (prj.Id >= 900000)
		{
			CustomName.Text = prj.Name;
			DeleteButton.IsEnabled = true;
			CustomPrjBox.Header = GTLangUtil.GetTranslation("CustomPrj_CustomPrj_Modify");
		}
	}

	private void Delete(object sender, RoutedEventArgs e)
	{
		GTMessenger.Send(new GTAskUserMessage("Global_Delete", "CustomPrj_Delete", null, _prj.DisplayName, MessageDialogStyle.AffirmativeAndNegative, delegate(MessageDialogResult ret)
		{
			// Only an affirmative answer deletes; the registry entry is removed after the stored
			// customization, and only if a GTProjectRegistry service is registered.
			if (ret == MessageDialogResult.Affirmative)
			{
				_userContext.UserCustomization.DeleteCustomProject(_prj.Id);
				CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTProjectRegistry>()?.RemoveId(_prj);
			}
		}, GTAskUserMessage.YesNoDialogSettings));
	}

	/// <summary>
	/// The PostSharp Dispatched aspect runs this on the UI thread, so it can be called from
	/// messenger callbacks that may arrive on other threads.
	/// </summary>
	[Dispatched]
	private void FetchCustomizations()
	{
		List<GTTblProjectCustom> customizations = _prj.GetCustomizations();
		StringBuilder stringBuilder = new StringBuilder();
		foreach (GTTblProjectCustom item in customizations)
		{
			// Customizations whose text is empty are skipped, so the box shows one line per
			// customization that has text.
			string customValueText = item.GetCustomValueText();
			if (!customValueText.IsEmpty())
			{
				stringBuilder.AppendLine(customValueText);
			}
		}
		Customizations.Text = (customizations.Any() ? stringBuilder.ToString() : string.Empty);
		// The base project box shows only for ids of 900000 or more that also have a base project
		// name.
		if (_prj.Id < 900000 || _prj.BasePrjName.IsEmpty())
		{
			BaseProjectBox.Visibility = Visibility.Collapsed;
			return;
		}
		PrjDisplayName.Text = _prj.BasePrjName;
		BaseProjectBox.Visibility = Visibility.Visible;
	}

	private void OnLoaded(object sender, RoutedEventArgs e)
	{
		FetchCustomizations();
		// Registration happens on each load and is undone on each unload, so the control does not
		// refresh while it is not in the visual tree.
		GTMessenger.Register<GTCustomizationsChangedMessage>(this, ReFetchCustomizations);
	}

	private void OnUnloaded(object sender, RoutedEventArgs e)
	{
		GTMessenger.Unregister<GTCustomizationsChangedMessage>(this);
	}

	private void ReFetchCustomizations(object recipient, GTCustomizationsChangedMessage message)
	{
		FetchCustomizations();
	}

	private void Save(object sender, RoutedEventArgs e)
	{
		long num = _prj.Id;
		if (_prj.Id < 900000)
		{
			// A new custom id is created from the current id; a negative result stops the save
			// before favorites, the project object or the view are touched.
			num = _userContext.UserCustomization.SaveAsCustomProject(_prj.Id, _prj.ProjectType, CustomName.Text);
			if (num < 0)
			{
				return;
			}
			CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTGroupingViewModel>()?.AddFavoriteAssoc(num, _prj.ProjectType);
		}
		else
		{
			_userContext.UserCustomization.SaveCustomProjectName(_prj.Id, CustomName.Text);
		}
		// The project object gets the new id or its own id, then every view is asked to refresh.
		_prj.SaveCustomPrj(CustomName.Text, num);
		GTMessenger.Send(new GTRefreshViewMessage());
	}
}
