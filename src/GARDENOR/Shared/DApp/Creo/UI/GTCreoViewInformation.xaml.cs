using CommunityToolkit.Mvvm.Messaging;
using NLog;
using Shared;
using Shared.Const;
using Shared.DApp.Generic;
using Shared.Messages;
using Shared.Util;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using GARDENOR.Shared.DApp.CreoView.UI;

namespace GARDENOR.Shared.DApp.Creo.UI
{
	public partial class GTCreoViewInformation
	{
		private static readonly Logger Logger = LogManager.GetLogger(typeof(GARDENOR.App).ToString());

		public GTCreoViewInformation(GTCreoViewViewModel vm)
		{
			InitializeComponent();
			DataContext = vm;
		}

		/// <summary>
		/// Open the specified folder using Windows Explorer.
		/// It only works on double-click.
		/// </summary>
		/// <param name="sender">The object that raised the event. It is expected to be a TextBlock.</param>
		/// <param name="e">The mouse button event arguments.</param>
		private void OpenFolder(object sender, MouseButtonEventArgs e)
		{
			// Only a double-click opens a folder; single clicks are ignored.
			if (e.ClickCount != 2) return;
			if (!(sender is TextBlock tb)) return;
			try
			{
				// The Tag chooses how the text is read: "project" and "data" resolve it under the
				// creo_view folders, and any other tag treats the text as a full path.
				var folder = tb.Tag.ToString() switch
				{
					"project" => GTAppUtil.GetProjectFolder(tb.Text, "creo_view"),
					"data" => GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("creo_view"), tb.Text),
					_ => tb.Text
				};
				// A folder that does not exist is skipped without a message.
				if (!Directory.Exists(folder)) return;
				Process.Start(new ProcessStartInfo { FileName = folder, UseShellExecute = true });
			}
			catch (Exception ex)
			{
				// Errors are only logged, so a failed open never reaches the UI.
				Logger.Error("Could not open folder. Error: {0}", ex);
			}
		}
	}
}
