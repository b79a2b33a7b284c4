/*
 * Hosts a WebBrowser control for help pages and keeps it in step with application-wide messages. A
 * derived page passes in its browser through Init. Until then, the visibility handlers do nothing.
 * The constructor subscribes handlers that navigate to help files, reload the current page when
 * the language changes, and hide or show the browser around flyouts, progress dialogs and user
 * prompts. Disposal releases the browser.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.Messages;
using GARDENOR.Shared.Messages;
using GARDENOR.Shared.UI;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.Util;

namespace GARDENOR.Configurator.UI;

public class GTGenericBrowserPage : GTPage, IDisposable
{

    private WebBrowser _browser;

    private bool _isInit;

    /// <summary>
    /// Every handler is registered with this page as recipient; the Unloaded handler removes only
    /// the help-browse registration.
    /// </summary>
    protected GTGenericBrowserPage()
    {
        GTMessenger.Register<GTHelpBrowseMessage>(this, Navigate);
        GTMessenger.Register<GTAskUserMessage>(this, SetWebBrowser);
        GTMessenger.Register<GTShowFlyout>(this, this.ShowHideBrowser);
        GTMessenger.Register<GTCloseProgressDialogMessage>(this, this.ShowBrowser);
        GTMessenger.Register<GTOpenProgressDialogMessage>(this, this.CloseBrowser);
        GTMessenger.Register<GTLangChangedMessage>(this, this.LangChanged);

        this.Unloaded += this.GTGenericBrowserPage_Unloaded;
    }
    
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The finalizer also reaches this through the public Dispose, so disposing is true on that
    /// path as well.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposing)
        {
            return;
        }

        this._browser?.Dispose();
    }

    /// <summary>
    /// Must be called by the derived page before the browser reacts to visibility messages, since
    /// those handlers return early while _isInit is false.
    /// </summary>
    protected void Init(WebBrowser browser)
    {
        this._isInit = true;
        this._browser = browser;
    }

    private void CloseBrowser(object recipient, GTOpenProgressDialogMessage obj)
    {
        if(!this._isInit)
        {
            return;
        }

        GTDispatcherHelper.CheckBeginInvokeOnUI(() => this._browser.Visibility = Visibility.Hidden);
    }

    /// <summary>
    /// Any exception thrown while disposing from the finalizer is swallowed.
    /// </summary>
    ~GTGenericBrowserPage()
    {
        try
        {
            this.Dispose();
        }
        catch
        {
            // ignored
        }
    }

    private void GTGenericBrowserPage_Unloaded(object sender, RoutedEventArgs e)
    {
        GTMessenger.Unregister<GTHelpBrowseMessage>(this);
        // Detaching the handler means a later Unloaded on the same page does not run this again.
        this.Unloaded -= this.GTGenericBrowserPage_Unloaded;
    }

    /// <summary>
    /// Takes the file name of the current page (for example "intro.html" from its local path) and
    /// asks GTAppUtil.GetHelpFile for a path. It navigates only if that file exists. Any error,
    /// such as a null _browser before Init, is swallowed.
    /// </summary>
    private void LangChanged(object recipient, GTLangChangedMessage message)
    {
        try
        {
            var f = GTAppUtil.GetHelpFile(Path.GetFileName(this._browser.Source?.LocalPath));
            if(File.Exists(f))
            {
                this._browser.Navigate(new Uri(f));
            }
        }
        catch
        {
            // ignored
        }
    }

    /// <summary>
    /// No _isInit check here; a missing file is skipped, and exceptions from a null browser or a
    /// bad path are swallowed.
    /// </summary>
    private void Navigate(object recipient, GTHelpBrowseMessage obj)
    {
        try
        {
            if(File.Exists(obj.Destination))
            {
                this._browser.Navigate(new Uri(obj.Destination));
            }
        }
        catch
        {
            // ignored
        }
    }

    private void SetWebBrowser(object recipient, GTAskUserMessage obj)
    {
        if(!this._isInit)
        {
            return;
        }
        // The browser is hidden whether or not it is handed to the message's WebBrowser
        // collection.
        GTDispatcherHelper.CheckBeginInvokeOnUI(() => {
            if(!obj.IgnoreWebBrowser)
            {
                obj.WebBrowser.Add(this._browser);
            }
            this._browser.Visibility = Visibility.Hidden;
        });
    }
    
    private void ShowBrowser(object recipient, GTCloseProgressDialogMessage obj) 
    {
        if(!this._isInit)
        {
            return;
        }
        GTDispatcherHelper.CheckBeginInvokeOnUI(() => this._browser.Visibility = Visibility.Visible);
    }

    private void ShowHideBrowser(object recipient, GTShowFlyout obj)
    {
        if(!this._isInit)
        {
            return;
        }
        // The logic is inverted: while a flyout is shown (Show true) the browser is hidden, and it
        // is shown again when the flyout closes.
        GTDispatcherHelper.CheckBeginInvokeOnUI(() => this._browser.Visibility = obj.Show ? Visibility.Hidden : Visibility.Visible);
    }
}
