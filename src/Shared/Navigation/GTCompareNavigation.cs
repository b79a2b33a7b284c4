using System;
using System.Windows.Controls;
using Shared.Threading;

namespace Shared.Navigation
{
    /// <summary>
    /// Same navigation helpers as GTNavigation but without clearing keyboard focus or forcing
    /// garbage collection, and bound to its own separate Frame.
    /// </summary>
    public static class GTCompareNavigation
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
            // Frame must be set before calling; only Refresh checks it for null.
            if (Frame.CanGoBack)
                Frame.GoBack();
        }

        /// <summary>
        /// Refreshes the navigation service.
        /// </summary>
        public static void Refresh()
        {
            // Refresh is posted to the UI thread when needed, so it may run after this method
            // returns.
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
            // Navigating to the page already shown returns true without reloading it.
            return (Frame.CurrentSource == sourcePageUri) || Frame.Navigate(sourcePageUri, extraData);
        }

        /// <summary>
        /// Content is compared by reference; passing the object already displayed is a no-op that
        /// returns true.
        /// </summary>
        public static bool Navigate(object content)
        {
            return (Frame.NavigationService.Content == content) || Frame.Navigate(content);
        }
    }
}
