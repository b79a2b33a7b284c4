/*
 * Serves as the base for main-window view models: it holds menu items, handles the
 * language-changed message by re-translating their labels and tooltips, and hooks up a shared help
 * command. The help command opens the configured help URL, with environment variables expanded,
 * through the shell. If no URL is configured, it opens a German or English default page chosen by
 * the current language. If opening fails, it asks the user to acknowledge an error dialog and logs
 * the exception.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Database.Model.Templates.System;
using GARDENOR.Context;
using MahApps.Metro.Controls.Dialogs;
using PostSharp.Patterns.Model;
using Shared.DApp.Generic;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.ViewModel;
using Shared.ViewModel.MenuItem;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Process = System.Diagnostics.Process;
using ProcessStartInfo = System.Diagnostics.ProcessStartInfo;

namespace GARDENOR.ViewModel;

/// <summary>
///     Very generic view model for a main view.
/// </summary>
[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public abstract partial class GTGenericMainViewModel : GTAbstractMainViewModel
{
	/// <summary>
	/// LangChanged re-translates these entries, but only those that are also HamburgerMenuItem
	/// instances.
	/// </summary>
	protected readonly List<IGTMenuItem> MenuItemList = new();

	/// <summary>
	/// Being static, this single command instance is shared by every derived view model.
	/// </summary>
	public static GTDelegateCommand OpenHelpSystemCmd { get; } = new(OpenHelpSystem);

	protected GTGenericMainViewModel(IDialogCoordinator dialogCoordinator) : base(dialogCoordinator)
	{
		OpenHelpCommand = OpenHelpSystemCmd;
	}

	protected override void LangChanged(object recipient, GTLangChangedMessage obj)
	{
		foreach (var bindableBase in MenuItemList)
			if (bindableBase is MahApps.Metro.Controls.HamburgerMenuItem hmi)
			{
				// An empty key skips translation and leaves the existing label unchanged.
				if (!bindableBase.LabelLangKey.IsEmpty())
					hmi.Label = GTLangUtil.GetTranslation(bindableBase.LabelLangKey);

				if (!bindableBase.ToolTipLangKey.IsEmpty())
					hmi.ToolTip = GTLangUtil.GetTranslation(bindableBase.ToolTipLangKey);
			}
	}

	private static string DecideHelpPage()
	{
		// The comparison ignores case, so "DE" also selects the German page; any other language
		// gets the English page.
		if (string.Equals(GTLangUtil.CurrentLang, "de", StringComparison.OrdinalIgnoreCase))
			return DefaultSupportPageDe;
		return DefaultSupportPageEn;
	}

	private static void OpenHelpSystem()
	{
		var ctx = GTContextProvider.LazyLoadContext.ValidationContext.Value;
		try
		{
			// UseShellExecute lets the operating system open a URL with its default handler
			// instead of running it as an executable.
			Process.Start(new ProcessStartInfo
			{
				FileName = ctx.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().HelpUrl.IsEmpty()
					? DecideHelpPage()
					: Environment.ExpandEnvironmentVariables(ctx.SystemEnvHandler
						.GetSysEnv<IGTStandardSystemEnvs>().HelpUrl),
				UseShellExecute = true
			});
		}
		catch (Exception e)
		{
			// The dialog and the log both show the raw configured HelpUrl, which is empty when the
			// default page was the one tried.
			GTMessenger.Send(new GTAskUserMessage("Global_Error", "Global_Support_NotFound", null,
				ctx.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().HelpUrl, MessageDialogStyle.Affirmative));
			Logger.Info("Support not found {0}", ctx.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().HelpUrl);
			Logger.Debug(e);
		}
	}
}
