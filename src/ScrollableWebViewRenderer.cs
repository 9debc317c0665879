/*
 * Renders ScrollableWebView on Android. On every touch it asks its parent to stop intercepting
 * touch events, so the web content keeps scroll gestures that an enclosing scrolling view would
 * otherwise take.
 */
using Android.Content;
using Android.Views;
using Pelralix.Mobile.HBP.Droid.Renderers;
using Xamarin.Forms;
using ElementChangedEventArgs = Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.WebView>;
using WebViewRenderer = Xamarin.Forms.Platform.Android.WebViewRenderer;

[assembly: ExportRenderer(typeof(Pelralix.Mobile.HBP.Standard.Controls.ScrollableWebView), typeof(ScrollableWebViewRenderer))]
namespace Pelralix.Mobile.HBP.Droid.Renderers {
    public class ScrollableWebViewRenderer : WebViewRenderer {
        public ScrollableWebViewRenderer(Context context) : base(context) {
        }

        /// <summary>
        /// Adds nothing beyond the base renderer's setup.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs e) {
            base.OnElementChanged(e);
        }

        public override bool DispatchTouchEvent(MotionEvent e) {
            Parent.RequestDisallowInterceptTouchEvent(true);
            return base.DispatchTouchEvent(e);
        }
    }
}
