/*
 * Code-behind for the AutoCAD information view, which opens folders named in its text blocks on a
 * double-click. The view model holds the project through a weak reference, so nothing opens once
 * the project is gone.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using GARDENOR.Core.DApp.AutoCad;
using NLog;
using Shared.Util;

namespace GARDENOR.Shared.DApp.AutoCad.UI;

/// <summary>
///     Interaction logic for GTAutoCadInformation.xaml
/// </summary>
public partial class GTAutoCadInformation : UserControl
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    private readonly GTAutoCadModel _model;

    public GTAutoCadInformation(GTAutoCadModel vm)
    {
        InitializeComponent();
        _model = vm;
        DataContext = vm;
    }

    private void OpenFolder(object sender, MouseButtonEventArgs e)
    {
        if (e.ClickCount != 2)
            return;

        if (sender is not TextBlock b)
            return;

        _model.Prj.TryGetTarget(out GTAutoCadProject? prj);
        if (prj == null)
            return;

        try
        {
            // The text block's Tag chooses how its Text becomes a path: a project folder name, a
            // name under the data folder, or otherwise a setting resolved by the app. A null Tag
            // throws and is logged below, and only existing directories are opened.
            var path = b.Tag.ToString() switch
            {
                "project" => GTAppUtil.GetProjectFolder(b.Text, "auto_cad"),
                "data" => GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("auto_cad"), b.Text),
                _ => prj.App.ResolveSetting(b.Text)
            };

            if (!Directory.Exists(path))
                return;

            Process.Start(new ProcessStartInfo
            {
                FileName = path,
                UseShellExecute = true
            });
        }
        catch (Exception exception)
        {
            Logger.Error("Could not open folder. Error: {0}", exception);
        }
    }
}
