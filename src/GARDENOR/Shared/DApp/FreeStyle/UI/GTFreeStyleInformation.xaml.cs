/*
 * Shows a view model's information in a WPF control and opens a folder when a tagged TextBlock is
 * double-clicked. The block's Tag picks how its Text becomes a folder path, and any failure is
 * logged rather than thrown.
 */
using UserControl = System.Windows.Controls.UserControl;
using Shared.Util;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GARDENOR.Shared.DApp.FreeStyle.UI;

public partial class GTFreeStyleInformation : UserControl
{
    private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(App).ToString());

    private readonly GTFreeStyleInfoViewModel _model;

    public GTFreeStyleInformation(GTFreeStyleInfoViewModel model)
    {
        InitializeComponent();

        _model = model;
        // Bindings in the XAML read from the view model passed in.
        DataContext = model;
    }

    private void OpenFolder(object sender, MouseButtonEventArgs e)
    {
        // Single clicks are ignored, so only a double-click opens anything.
        if (e.ClickCount != 2)
        {
            return;
        }

        if (sender is not TextBlock tb)
        {
            return;
        }

        try
        {
            // "project" and "data" build paths from the Text, and any other Tag resolves the Text
            // as an app setting.
            string p = tb.Tag.ToString() switch
            {
                "project" =>
                    GTAppUtil.GetProjectFolder(tb.Text, "application"),
                "data" =>
                    GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("application"), tb.Text),
                _ =>
                    _model.Prj.App.ResolveSetting(tb.Text)
            };
            // A path that does not exist returns without any message.
            if (!Directory.Exists(p))
            {
                return;
            }

            // Shell execute hands the directory to the system's default folder handler.
            Process.Start(new ProcessStartInfo
            {
                FileName = p,
                UseShellExecute = true
            });
        }
        catch (Exception ex)
        {
            Logger.Error("Could not open folder. Error: {0}", ex);
        }
    }
}
