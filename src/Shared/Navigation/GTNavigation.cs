using System;
using System.Windows.Controls;
using System.Windows.Input;
using Shared.Threading;

namespace Shared.Navigation
{
    /// <summary>
    /// Static navigation over a single shared Frame that the application must assign before GoBack
    /// or Navigate are called.
    /// </summary>
    public static class GTNavigation
    {
        /// <summary>
        /// Retrieves or sets the current frame.
        /// </summary>
        public static Frame Frame { get; set; }

        /// <summary>
        /// Goes back to the previous page if possible.
        /// </summary>
        public static void GoBack()
        {
            // Focus is cleared first so the control being left loses focus before the page
            // changes.
            Keyboard.ClearFocus();
            if (Frame.CanGoBack)
                Frame.GoBack();
        }

        /// <summary>
        /// Refreshes the navigation service.
        /// </summary>
        public static void Refresh()
        {
            // The null check lets Refresh be called before a frame is assigned; the work is posted
            // to the UI thread.
            if (Frame != null)
                GTDispatcherHelper.CheckBeginInvokeOnUI(() => Frame.Refresh());
        }

        /// <summary>
        /// Navigates to the specified page Uri.
        /// </summary>
        /// <param name="sourcePageUri">The uri of the page to navigate to.</param>
        /// <param name="extraData">The optional extra data.</param>
        /// <returns>Whether the navigation was successful or not.</returns>
        public static bool Navigate(Uri sourcePageUri, object extraData = null)
        {
            Keyboard.ClearFocus();
            // Two full blocking collections, each followed by waiting for finalizers, so objects
            // released by the first round of finalizers are collected by the second; this runs on
            // every Uri navigation and costs time.
            GC.Collect(2, GCCollectionMode.Forced, true);
            GC.WaitForPendingFinalizers();
            GC.Collect(2, GCCollectionMode.Forced, true);
            GC.WaitForPendingFinalizers();
            // Returns true without navigating when the requested Uri is already the current
            // source.
            return (Frame.CurrentSource == sourcePageUri) || Frame.Navigate(sourcePageUri, extraData);
        }

        public static bool Navigate(object content)
        {
            Keyboard.ClearFocus();
            // Unlike the Uri overload, this path skips the forced garbage collection.
            return (Frame.NavigationService.Content == content) || Frame.Navigate(content);
        }
    }
}
