/*
 * Information panel for Geomagic Design X that binds to the given view model and lets a
 * double-click on a text block open the matching folder in the shell.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NLog;

using GARDENOR.Shared.DApp.GeomagicDesignX.UI;

using Shared.Util;
using UserControl = System.Windows.Controls.UserControl;

namespace GARDENOR.Shared.DApp.Creo.UI
{
    /// <summary>
    /// Interaction logic for GTGeomagicDesignXInformation.xaml
    /// </summary>
    public partial class GTGeomagicDesignXInformation : UserControl
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(GARDENOR.App).ToString());
        public GTGeomagicDesignXInformation(GTGeomagicDesignXViewModel vm)
        {
            InitializeComponent();
            this.DataContext = vm;
        }


        private void OpenFolder(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2) return;

            if (sender is not TextBlock textBlock) return;
            try
            {
                // The Tag picks how Text becomes a path: "project" resolves a project folder by
                // that name, "data" joins it onto the Geomagic Design X data folder, and anything
                // else uses Text as the path itself; a null Tag throws and is logged below.
                string path = textBlock.Tag.ToString() switch
                {
                    "project" => GTAppUtil.GetProjectFolder(textBlock.Text, "geomagic_design_x"),
                    "data" => GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("geomagic_design_x"), textBlock.Text),
                    _ => textBlock.Text
                };
                // A folder that does not exist is ignored silently; shell execute hands an
                // existing one to the operating system to open.
                if(!Directory.Exists(path))
                    return;
                var psi = new ProcessStartInfo { FileName = path, UseShellExecute = true };
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                Logger.Error("Could not open folder. Error: {0}", ex);
            }
        }
    }
}
