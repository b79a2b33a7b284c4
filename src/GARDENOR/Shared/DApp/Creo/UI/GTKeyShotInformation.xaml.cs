/*
 * Shows KeyShot information bound to a GTKeyShotModel and lets the user double-click a path
 * TextBlock to open that folder through the shell. The block's Tag decides how its text becomes a
 * folder path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using
    Shared.Util;
using Shared.Enums;
using GARDENOR.Shared.DApp.KeyShot.UI;
using Shared.DB.Model;
using NLog;
using UserControl = System.Windows.Controls.UserControl;

namespace GARDENOR.Shared.DApp.Creo.UI
{
    /// <summary>
    /// Interaction logic for GTKeyShotInformation.xaml
    /// </summary>
    public partial class GTKeyShotInformation : UserControl
    {
        private static readonly Logger Logger = LogManager.GetLogger(typeof(GARDENOR.App).ToString());

        public GTKeyShotInformation(GTKeyShotModel vm)
        {
            InitializeComponent();
            DataContext = vm;
        }

        private void OpenFolder(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2) return;
            if (!(sender is TextBlock textBlock)) return;
            try
            {
                // "project" resolves the text as a keyshot project folder, "data" joins it to the
                // keyshot data folder, and any other tag uses the text itself as the path; a null
                // Tag throws and is logged below.
                string folder = textBlock.Tag.ToString() switch
                {
                    "project" => GTAppUtil.GetProjectFolder(textBlock.Text, "keyshot"),
                    "data" => GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("keyshot"), textBlock.Text),
                    _ => textBlock.Text
                };

                // A folder that does not exist is skipped without any message.
                if (!Directory.Exists(folder)) return;

               
                // UseShellExecute opens the directory through the shell rather than starting it as
                // a program.
                Process.Start(new ProcessStartInfo
                {
                    FileName = folder,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                Logger.Error("Could not open folder. Error: {0}", ex);
            }
        }
    }
}
