/*
 * Backs the KeyVR information view. It binds the given model and opens a folder shown in a text
 * block on double-click. The block's Tag picks how its text becomes a path. "project" resolves a
 * project folder, "data" joins the text to the "key_vr" data folder, and any other tag uses the
 * text as a full path.
 */
using GARDENOR.Shared.DApp.KeyVR.UI;
using GARDENOR.Shared.Messages;
using NLog;
using Shared.Messages.Impl;
using Shared.Util;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GARDENOR.Shared.DApp.Creo.UI
{
    /// <summary>
    ///     Interaction logic for GTKeyVrInformation.xaml
    /// </summary>
    public partial class GTKeyVrInformation
    {
        private static readonly Logger Logger = LogManager.GetLogger(typeof(GARDENOR.App).ToString());

        public GTKeyVrInformation(GTKeyVrModel vm)
        {
            InitializeComponent();
            DataContext = vm;
        }

        private void OpenFolder(object sender, MouseButtonEventArgs e)
        {
            // Single clicks are ignored. Only the second click of a double-click opens the folder.
            if (e.ClickCount != 2)
            {
                return;
            }

            if (sender is not TextBlock textBlock)
            {
                return;
            }

            try
            {
                // A block without a Tag throws here, and the error is logged rather than shown.
                var dir = textBlock.Tag.ToString() switch
                {
                    "project" => GTAppUtil.GetProjectFolder(textBlock.Text, "key_vr"),
                    "data"    => GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("key_vr"), textBlock.Text),
                    _         => textBlock.Text
                };

                // A path that does not exist is skipped silently.
                if (Directory.Exists(dir))
                {
                    // UseShellExecute hands the directory to the shell, which opens it in the
                    // default file browser.
                    Process.Start(new ProcessStartInfo { FileName = dir, UseShellExecute = true });
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not open folder. Error: {0}", ex);
            }
        }
    }
}
