/*
 * Code-behind for the Illustrate information panel, which binds to the view model and opens
 * folders named by its text blocks. The Tag on each text block decides how the block's text
 * becomes a path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NLog;
using GARDENOR.Shared.DApp.Illustrate.UI;
using Shared.Util;
using UserControl = System.Windows.Controls.UserControl;

namespace GARDENOR.Shared.DApp.Creo.UI
{
    public partial class GTIllustrateInformation : UserControl
    {

        private static readonly Logger Logger = LogManager.GetLogger($"{typeof(GARDENOR.App)}");

        public GTIllustrateInformation(GTIllustrateViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;
        }

        private void OpenFolder(object sender, MouseButtonEventArgs e)
        {
            // A single click falls through, so only a double click opens anything.
            if (e.ClickCount != 2)
            {
                return;
            }
            var tTextBlock = sender as TextBlock;
            if (tTextBlock == null)
            {
                return;
            }
            try
            {
                // Tag "project" resolves the text as an Illustrate project folder, "data" appends
                // it to the Illustrate data folder, and any other tag uses the text as it is; a
                // null Tag throws and ends up in the log.
                var tPath = tTextBlock.Tag.ToString() switch
                {
                    "project" => GTAppUtil.GetProjectFolder(tTextBlock.Text, "illustrate"),
                    "data" => GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("illustrate"), tTextBlock.Text),
                    _ => tTextBlock.Text
                };
                if (!Directory.Exists(tPath))
                    return;
                Process.Start(new ProcessStartInfo
                {
                    FileName = tPath,
                    UseShellExecute = true,
                });
            }
            catch (Exception e1)
            {
                Logger.Error("Could not open folder. Error: {0}", e1);
            }
        }
    }
}
