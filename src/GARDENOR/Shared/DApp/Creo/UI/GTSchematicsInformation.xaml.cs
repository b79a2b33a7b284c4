/*
 * Shows Schematics information bound to a GTSchematicsModel. Double-clicking a TextBlock opens a
 * folder. The TextBlock's Tag decides how its text becomes a path, and only folders that exist are
 * opened.
 */
namespace GARDENOR.Shared.DApp.Creo.UI
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Schematics.UI;
    using global::Shared.Util;

    using Logger = NLog.Logger;
    using LogManager = NLog.LogManager;

    #nullable enable

    /// <summary>
    /// Interaction logic for GTSchematicsInformation.xaml
    /// </summary>
    public partial class GTSchematicsInformation
    {
        #region Private fields

        private static readonly Logger Logger = LogManager.GetLogger(typeof(GARDENOR.App).ToString());

        #endregion Private fields


        #region Public constructors

        public GTSchematicsInformation(GTSchematicsModel vm)
        {
            // InitializeComponent must run before DataContext is set so that the bindings defined
            // in XAML exist.
            this.InitializeComponent();

            this.DataContext = vm;
        }

        #endregion Public constructors

        #region Private methods

        private void OpenFolder(object sender, MouseButtonEventArgs e)
        {
            // Single clicks, and double clicks on anything other than a TextBlock, do nothing.
            if (e.ClickCount != 2 || sender is not TextBlock txtBox)
            {
                return;
            }

            try
            {
                // If Tag is "project", the text is a project name resolved under "schematics". If
                // Tag is "data", the text is joined onto the Schematics data folder. Any other Tag
                // means the text is used as the path itself. A null Tag throws here, and the error
                // is logged below.
                var path = txtBox.Tag.ToString() switch
                {
                    "project" => GTAppUtil.GetProjectFolder(txtBox.Text, "schematics"),
                    "data" => GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("schematics"), txtBox.Text),
                    _ => txtBox.Text
                };

                // A path that is not an existing directory is ignored without a message.
                if (!Directory.Exists(path))
                {
                    return;
                }

                // UseShellExecute lets the shell open the folder path rather than starting it as a
                // program.
                Process.Start(new ProcessStartInfo { FileName = path, UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Logger.Error("Could not open folder. Error: {0}", ex);
            }
        }

        #endregion Private methods

    }
}
