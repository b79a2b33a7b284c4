/*
 * Shows MathCad project information bound to a GTMathCadModel. Double-clicking a TextBlock opens a
 * folder in the system shell. The TextBlock's Tag decides whether its text is a project name, a
 * name under the MathCad data folder, or a full path.
 */
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using System;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.MathCad.UI;
using GARDENOR.Shared.DApp.MathCad;
using UserControl = System.Windows.Controls.UserControl;

namespace GARDENOR.Shared.DApp.Creo.UI
{
    /// <summary>
    /// Interaction logic for GTMathCadInformation.xaml
    /// </summary>
    public partial class GTMathCadInformation : UserControl
    {
        private static NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(GARDENOR.App).ToString());
        public GTMathCadInformation(GTMathCadModel vm)
        {
            InitializeComponent();
            this.DataContext = vm;
        }

        private void OpenFolder(object sender, MouseButtonEventArgs e)
        {
            // Single clicks pass through, and only the second click of a double-click goes on.
            if (e.ClickCount != 2)
            {
                return;
            }

            // The handler can be wired to any element, so senders other than TextBlock are
            // ignored.
            TextBlock tb = sender as TextBlock;
            if (tb is null)
            {
                return;
            }

            try
            {
                // Tag "project" resolves the text as a MathCad project folder, and "data" joins it
                // under the MathCad data folder. Any other tag uses the text as the path. A null
                // Tag throws here and ends in the log.
                var path = tb.Tag.ToString() switch
                {
                    "project" => GTAppUtil.GetProjectFolder(tb.Text, "mathcad"),
                    "data" => GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("mathcad"), tb.Text),
                    _ => tb.Text
                };

                // Paths that do not exist, including files, are skipped with no message.
                if (!System.IO.Directory.Exists(path))
                {
                    return;
                }

                // With UseShellExecute set, the shell opens the directory with its default handler
                // and does not run it as a program.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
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
}
