/*
 * Extends the Xamarin.Forms WebView with a resume flag and three events that outside code raises
 * through the public On methods, each passing this view as sender.
 */
using System;
using Xamarin.Forms;

namespace Pelralix.Mobile.HBP.Standard.Controls {
    public class CustomWebView : WebView {
        /// <summary>Read by the app's page on resume; the renderer sets it on login and identity pages.</summary>
        public bool DontReloadOnResume { get; set; }

        public event EventHandler<WebNavigatedEventArgs>? NavigatedToMultipleAccountsPage;
        public event EventHandler<WebNavigatedEventArgs>? LaunchUrlModal;
        public event EventHandler<ShouldLaunchUrlModalEventArgs>? LaunchUrlExternally;

        /// <summary>
        /// Does nothing when no handler is subscribed, because of the null-conditional invoke.
        /// </summary>
        public void OnNavigatedToMultipleAccountsPage (WebNavigatedEventArgs e) => NavigatedToMultipleAccountsPage?.Invoke(this, e);

        public void OnLaunchUrlModal (WebNavigatedEventArgs e) => LaunchUrlModal?.Invoke(this, e);

        public void OnLaunchUrlExternally (ShouldLaunchUrlModalEventArgs e) => LaunchUrlExternally?.Invoke(this, e);
    }
}
