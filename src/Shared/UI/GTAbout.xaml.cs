/*
 * User control for the about panel. The constructor fills the name and version labels from the
 * running executable's file version info. ShowBrowser loads the supplied HTML address into a
 * WebBrowser created on the UI thread, and the close handler sends a message that hides the top
 * flyout.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using System;
using System.Threading;

namespace Shared.UI
{
    /// <summary>
    /// Interaction logic for GTAbout.xaml
    /// </summary>
    public partial class GTAbout : UserControl
    {
        private readonly string _aboutHtml;

        public GTAbout(string aboutHtml)
        {
            InitializeComponent();
            _aboutHtml = aboutHtml;
            var mainModule = Process.GetCurrentProcess().MainModule;
            var path = mainModule?.FileName;
            // Without a main module path, fixed labels are shown and version lookup is skipped;
            // the HTML address is already stored.
            if (path.IsEmpty())
            {
                ApplName.Text = "GENIUS TOOLS Starter";
                Version.Text = "Version N/A";
                return;
            }

            var fileVersionInfo = FileVersionInfo.GetVersionInfo(path);
            var version = fileVersionInfo.FileVersion;
            var productVersion = fileVersionInfo.ProductVersion;
            ApplName.Text = $"GENIUS TOOLS Starter {productVersion}";
            Version.Text = $"Version {version}";
        }

        /// <summary>
        /// This constructor neither calls InitializeComponent nor sets the HTML address, so
        /// ShowBrowser cannot work on an instance built with it.
        /// </summary>
        public GTAbout()
        {
        }

        public void ShowBrowser()
        {
            // A background thread waits 500 ms and then queues the browser setup on the UI
            // dispatcher, so the caller's thread is not blocked. The address must be an absolute
            // URI, or the Uri constructor throws on the UI thread.
            new Thread(() =>
            {
                Thread.Sleep(500);
                GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    var bc = new System.Windows.Controls.WebBrowser();
                    WebBrowser.Content = bc;
                    bc.Navigate(new Uri(_aboutHtml));
                });
            }).Start();
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, false));
        }
    }
}
