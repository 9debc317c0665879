/*
 * Renders the shared CustomWebView control on Android. When the first element is attached, it
 * installs a custom WebViewClient on the native WebView, and it stops ancestor views from
 * intercepting touches. The client reports each page start and finish to the control as navigating
 * and navigated events, except that registration pages get no navigated event. Its URL-loading
 * hook picks one outcome per link: let the WebView load it, hand it to the control
 * (multiple-accounts pages, privacy policy, terms), or start an Android activity (phone, mail and
 * intent links).
 */
using System;
using System.Threading.Tasks;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using Plugin.CurrentActivity;
using Pelralix.Mobile.HBP.Droid.Renderers;
using Pelralix.Mobile.HBP.Standard.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using WebView = Xamarin.Forms.WebView;
using ElementChangedEventArgs = Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.WebView>;
using WebViewRenderer = Xamarin.Forms.Platform.Android.WebViewRenderer;

[assembly: ExportRenderer(typeof(CustomWebView), typeof(CustomWebViewRenderer))]
namespace Pelralix.Mobile.HBP.Droid.Renderers {
    public class CustomWebViewRenderer : WebViewRenderer {
        public static int _webViewHeight;

        CustomWebView _customWebView;
        global::Android.Webkit.WebView _webView;
        private readonly Context _context;


        public CustomWebViewRenderer (Context context) : base (context) { _context = context; }

        /// <summary>
        /// The client is created only when there was no previous element, so it captures the
        /// CustomWebView present at that moment. _customWebView is null when NewElement is not a
        /// CustomWebView.
        /// </summary>
        protected override void OnElementChanged (ElementChangedEventArgs e) {
            base.OnElementChanged(e);

            _customWebView = e.NewElement as CustomWebView;
            _webView = Control;

            if (e.OldElement == null) {
                _webView.SetWebViewClient (new ExtendedWebViewClient (_customWebView, _context));
            }
        }

        /// <summary>
        /// Before the WebView handles a touch, it asks the parent, if there is one, to stop
        /// intercepting, so an enclosing scrolling view does not take over the gesture.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e) {
            Parent?.RequestDisallowInterceptTouchEvent(true);
            return base.DispatchTouchEvent(e);
        }

        /// <summary>
        /// ShouldOverrideUrlLoading looks for these fragments anywhere in a URL and sends matching
        /// links to the control's modal handler.
        /// </summary>
        private const string PrivacyPolicyUrl = "/PrivacyPolicy";
        private const string Tos = "/Terms";
        class ExtendedWebViewClient : WebViewClient {
            private Context _context;
            private global::Android.Webkit.WebView _webView;
            private readonly CustomWebView _customWebView;


            /// <summary>
            /// Worked out once per client. A package name that contains "healthysavings" picks the
            /// first host and any other picks the second. URLs containing that host count as the
            /// multiple-accounts redirect.
            /// </summary>
            private readonly string _multipleAccountsRedirectUrl = AppInfo.PackageName.Contains("healthysavings") ? "healthysavings.app" : "healthybenefitsplus.app";

            public ExtendedWebViewClient (CustomWebView customWebView, Context context) {
                _customWebView = customWebView;
                _context = context;
            }

            public override void OnPageStarted (global::Android.Webkit.WebView view, string url, Bitmap favicon) {
                _customWebView?.SendNavigating(
                    new WebNavigatingEventArgs(
                        WebNavigationEvent.NewPage,
                        new UrlWebViewSource { Url = url },
                        url));

                base.OnPageStarted(view, url, favicon);
            }

            /// <summary>
            /// Because this is async void, exceptions after the await cannot reach Android's
            /// caller, so the catch only writes the message. base.OnPageFinished runs about 100 ms
            /// after the callback, and only when a CustomWebView is present.
            /// </summary>
            public override async void OnPageFinished(global::Android.Webkit.WebView view, string url) {
                try {
                    _webView = view;
                    if (_customWebView is not null) {
                        if (view != null) {
                            view.Settings.JavaScriptEnabled = true;
                        }

                        await Task.Delay(100);
                        // This is done to prevent Xamarin from continually forcing Android to refresh the screen
                        // Every time focus is gained on the text fields, resulting in the keyboard hiding
                        if (url?.Contains("Registration") == true) {
                            base.OnPageFinished(view, url);
                            return;
                        }

                        // Only pages without "Registration" in the URL reach this point.
                        _customWebView?.SendNavigated(
                            new WebNavigatedEventArgs(
                                WebNavigationEvent.NewPage,
                                new UrlWebViewSource { Url = url },
                                url,
                                WebNavigationResult.Success));

                        base.OnPageFinished(view, url);
                    }
                }
                catch (Exception ge) {
                    Console.WriteLine(ge.Message ?? "");
                }
            }

            public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, IWebResourceRequest request) {
                string? url = request?.Url?.ToString();
                if (string.IsNullOrWhiteSpace(url))
                    return false;

                // The query is only used by the divert check below. new Uri throws for a string
                // that is not an absolute URI.
                string? webViewQuery = new Uri(url!).Query!;

                if (url?.Contains("auth/login") == true ||
                    url?.Contains("Account/IdentityVerify") == true ||
                    url?.Contains("Account/IdentityConfirm") == true) {
                    _customWebView.DontReloadOnResume = true;
                    return false;
                }

                if (url?.Contains("Welcome") == true) {
                    return false;
                }

                if (url?.Contains("MigratedDivertScreen") == true || webViewQuery?.Contains("NotMigratedDivertScreen") == true) {
                    return false;
                }

                // The link goes to the control instead of loading, and DontReloadOnResume is
                // cleared so a later resume may reload.
                if (url?.Contains(_multipleAccountsRedirectUrl) == true) {
                    _customWebView.DontReloadOnResume = false;
                    _customWebView.OnNavigatedToMultipleAccountsPage(
                   new WebNavigatedEventArgs(
                       WebNavigationEvent.NewPage,
                       new UrlWebViewSource { Url = url },
                       url,
                       WebNavigationResult.Success));
                    return true;
                }

                if (url?.Contains(PrivacyPolicyUrl) is true || url?.Contains(Tos) is true) {
                    _customWebView.OnLaunchUrlModal(
                        new WebNavigatedEventArgs(
                            WebNavigationEvent.NewPage,
                            new UrlWebViewSource { Url = url },
                            url,
                            WebNavigationResult.Success));
                    return true;
                }

                // The control is notified first, then an ACTION_VIEW intent passes the link to
                // another app. The link is still reported as handled when _context is null.
                if (url?.StartsWith("tel") == true || url?.StartsWith("mailto") == true) {
                    _customWebView.OnLaunchUrlExternally(
                        new ShouldLaunchUrlModalEventArgs() { Url = url, ShouldLaunchExternally = true });

                    var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url));
                    _context?.StartActivity(intent);
                    return true;
                }

                if (url?.StartsWith("intent://") == true) {
                    var newUri = url!.Replace("intent://", "https://");
                    var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(newUri));
                    _context?.StartActivity(intent);
                    return true;
                }

                // Remaining http and https links load inside the WebView, and any other scheme
                // falls back to the base behaviour.
                if (URLUtil.IsNetworkUrl(url)) {
                    return false;
                }

                return base.ShouldOverrideUrlLoading(view, request);
            }

            public override void OnLoadResource(global::Android.Webkit.WebView view, string url) {
                base.OnLoadResource(view, url);
            }

            public override WebResourceResponse ShouldInterceptRequest(global::Android.Webkit.WebView view, IWebResourceRequest request) {
                return base.ShouldInterceptRequest(view, request);
            }
        }
    }
}
