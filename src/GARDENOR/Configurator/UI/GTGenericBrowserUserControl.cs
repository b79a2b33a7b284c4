/*
 * A WPF user control base that hosts a WebBrowser for help pages and drives it through GTMessenger
 * messages. A derived class passes its browser to Init, and until then the visibility handlers
 * return early. Opening a progress dialog hides the browser and closing one shows it again. A
 * help-browse message navigates to an existing file, and a language change reloads the current
 * page's file name from the help folder.
 */
namespace GARDENOR.Configurator.UI;

using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using CommunityToolkit.Mvvm.Messaging;

using global::Shared.Messages;
using global::Shared.Messages.Impl;
using global::Shared.Threading;
using global::Shared.Util;

public class GTGenericBrowserUserControl : UserControl, IDisposable
{
    private WebBrowser _browser;

    private bool _isInit;

    protected GTGenericBrowserUserControl()
    {
        // Registration happens at construction, so messages can arrive before Init; Navigate
        // tolerates a null browser through the null-conditional call.
        GTMessenger.Register<GTHelpBrowseMessage>(this, Navigate);
        GTMessenger.Register<GTAskUserMessage>(this, SetWebBrowser);
        GTMessenger.Register<Shared.Messages.GTCloseProgressDialogMessage>(this, ShowBrowser);
        GTMessenger.Register<Shared.Messages.GTOpenProgressDialogMessage>(this, CloseBrowser);
        GTMessenger.Register<GTLangChangedMessage>(this, LangChanged);
        Unloaded += GTGenericBrowserPage_Unloaded;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The browser is only disposed when disposing is true.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            _browser?.Dispose();
        }
    }

    /// <summary>
    /// Sets the flag checked by CloseBrowser, SetWebBrowser and ShowBrowser.
    /// </summary>
    protected void Init(WebBrowser browser)
    {
        _isInit = true;
        _browser = browser;
    }

    private void CloseBrowser(object recipient, Shared.Messages.GTOpenProgressDialogMessage obj)
    {
        if (!_isInit)
        {
            return;
        }

        // Visibility is a WPF dependency property, so the change goes through GTDispatcherHelper
        // rather than being set directly on the message thread.
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                {
                                                    _browser.Visibility = Visibility.Collapsed;
                                                });
    }

    private void GTGenericBrowserPage_Unloaded(object sender, RoutedEventArgs e)
    {
        GTMessenger.UnregisterAll(this);
        // Registration is only done in the constructor, so a control that is unloaded and loaded
        // again receives no further messages.
        Unloaded -= GTGenericBrowserPage_Unloaded;
    }

    private void LangChanged(object recipient, GTLangChangedMessage message)
    {
        try
        {
            // For example, a source ending in index.html yields "index.html", which
            // GTAppUtil.GetHelpFile turns into a path that is loaded only if it exists; a null
            // browser or source throws into the empty catch.
            var destination = GTAppUtil.GetHelpFile(Path.GetFileName(_browser.Source.LocalPath));
            if (File.Exists(destination))
            {
                _browser.Navigate(new Uri(destination));
            }
        }
        catch
        {
            // ignored
        }
    }

    private void Navigate(object recipient, GTHelpBrowseMessage obj)
    {
        try
        {
            // Missing files are skipped, and a malformed destination throws in the Uri constructor
            // and is swallowed.
            if (File.Exists(obj.Destination))
            {
                _browser?.Navigate(new Uri(obj.Destination));
            }
        }
        catch
        {
            // ignored
        }
    }

    private void SetWebBrowser(object recipient, GTAskUserMessage obj)
    {
        if (!_isInit)
        {
            return;
        }

        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                {
                                                    // The browser is handed to the message's WebBrowser
                                                    // collection and collapsed.
                                                    obj.WebBrowser.Add(_browser);
                                                    _browser.Visibility = Visibility.Collapsed;
                                                });
    }

    private void ShowBrowser(object recipient, Shared.Messages.GTCloseProgressDialogMessage obj)
    {
        if (!_isInit)
        {
            return;
        }

        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                {
                                                    _browser.Visibility = Visibility.Visible;
                                                });
    }

    ~GTGenericBrowserUserControl()
    {
        try
        {
            // The finalizer calls the public Dispose and swallows anything it throws.
            Dispose();
        }
        catch
        {
            // ignored
        }
    }
}
