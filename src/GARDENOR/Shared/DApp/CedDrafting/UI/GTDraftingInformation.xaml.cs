/*
 * Code-behind for the drafting information view: it binds the view to the drafting view model and,
 * on a double-click of a text block, opens the folder that block points to.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;

namespace GARDENOR.Shared.DApp.CedDrafting.UI;

/// <summary>
/// Interaction logic for GTDraftingInformation.xaml
/// </summary>
public partial class GTDraftingInformation
{
    private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(App).ToString());

    public GTDraftingInformation(GTDraftingViewModel model)
    {
        InitializeComponent();

        DataContext = model;
    }

    /// <summary>
    /// Tag picks how the text becomes a path: project asks for the project folder for ced_drafting,
    /// data joins the text onto the ced_drafting data folder, and anything else uses the text as
    /// is.
    /// </summary>
    private void OpenFolder(object sender, MouseButtonEventArgs e)
    {
        if (e.ClickCount != 2)
            return;

        if (sender is not TextBlock textBlock)
            return;

        // A null Tag throws here and, like any other failure, is only logged.
        try
        {
            var pathToOpen = textBlock.Tag.ToString() switch
            {
                "project" => global::Shared.Util.GTAppUtil.GetProjectFolder(textBlock.Text, "ced_drafting"),
                "data" => global::Shared.Util.GTFileUtil.PathCombine(global::Shared.Util.GTAppUtil.GetDataFolder("ced_drafting"),
                    textBlock.Text),
                _ => textBlock.Text
            };

            // Paths that are not existing directories are ignored.
            if (!Directory.Exists(pathToOpen))
                return;

            Process.Start(new ProcessStartInfo {FileName = pathToOpen, UseShellExecute = true});
        }
        catch (Exception ex)
        {
            Logger.Error("Could not open folder. Error: {0}", ex);
        }
    }
}
