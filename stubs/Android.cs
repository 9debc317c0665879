// Stand-in for Android (Mono.Android), which runs only on a phone: the members the renderers call, in
// plain form. The WebView takes a navigation the way Android does, through the client that was set.
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Content {
    public class Context {
        public virtual void StartActivity (Intent intent) {
            Console.WriteLine($"  StartActivity {intent.Action} {intent.Data}");
        }
    }

    public class Intent {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent (string action, Android.Net.Uri data) { Action = action; Data = data; }

        public string Action { get; }
        public Android.Net.Uri Data { get; }
    }
}

namespace Android.Net {
    public class Uri {
        readonly string _uri;

        Uri (string uri) { _uri = uri; }

        public static Uri Parse (string uri) => new Uri(uri);

        public override string ToString () => _uri;
    }
}

namespace Android.Graphics {
    public class Bitmap { }
}

namespace Android.Views {
    public class MotionEvent { }

    public interface IViewParent {
        void RequestDisallowInterceptTouchEvent (bool disallowIntercept);
    }

    public class View {
        public View (Context context) { Context = context; }

        public Context Context { get; }
        public IViewParent Parent { get; internal set; }

        /// <summary>
        /// Android passes the event to listeners and the view's own handling; this stub just
        /// returns false.
        /// </summary>
        public virtual bool DispatchTouchEvent (MotionEvent e) => false;
    }

    public class ViewGroup : View, IViewParent {
        public ViewGroup (Context context) : base(context) { }

        public bool DisallowIntercept { get; private set; }

        /// <summary>
        /// Android also lists the child and throws if it already has a parent; this stub only sets
        /// Parent.
        /// </summary>
        public void AddView (View child) { child.Parent = this; }

        public void RequestDisallowInterceptTouchEvent (bool disallowIntercept) { DisallowIntercept = disallowIntercept; }
    }
}

namespace Android.Webkit {
    public interface IWebResourceRequest {
        Android.Net.Uri Url { get; }
    }

    public class WebResourceResponse { }

    public class WebSettings {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebView : View {
        WebViewClient _client = new WebViewClient();

        public WebView (Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }

        public void SetWebViewClient (WebViewClient client) { _client = client; }

        /// <summary>
        /// Android loads asynchronously; this stub runs the override check and both page callbacks
        /// before returning, with a null favicon.
        /// </summary>
        public void LoadUrl (string url) {
            if (_client.ShouldOverrideUrlLoading(this, new Request(Android.Net.Uri.Parse(url))))
                return;
            Url = url;
            _client.OnPageStarted(this, url, null);
            _client.OnPageFinished(this, url);
        }

        record Request (Android.Net.Uri Url) : IWebResourceRequest;
    }

    // Android's defaults: nothing is taken over or intercepted.
    public class WebViewClient {
        public virtual void OnPageStarted (WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished (WebView view, string url) { }
        public virtual bool ShouldOverrideUrlLoading (WebView view, IWebResourceRequest request) => false;
        public virtual void OnLoadResource (WebView view, string url) { }
        public virtual WebResourceResponse ShouldInterceptRequest (WebView view, IWebResourceRequest request) => null;
    }

    public static class URLUtil {
        public static bool IsNetworkUrl (string url) =>
            url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
    }
}
