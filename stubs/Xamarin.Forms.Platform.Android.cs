// Stand-in for Xamarin.Forms' Android half (Xamarin.Forms.Platform.Android), which needs Android: the
// attribute that registers a renderer, and the WebView renderer that the project's renderers extend.
using System;
using Android.Content;
using Android.Views;
using AWebView = Android.Webkit.WebView;

namespace Xamarin.Forms {
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute {
        public ExportRendererAttribute (Type handler, Type target) : base(handler, target) { }
    }
}

namespace Xamarin.Forms.Platform.Android {
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element {
        public ElementChangedEventArgs (TElement oldElement, TElement newElement) {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class WebViewRenderer : ViewGroup, IRegisterable {
        public WebViewRenderer (Context context) : base(context) { }

        public WebView Element { get; private set; }
        public AWebView Control { get; private set; }

        public void SetElement (VisualElement element) {
            var oldElement = Element;
            Element = (WebView)element;
            OnElementChanged(new ElementChangedEventArgs<WebView>(oldElement, Element));
        }

        /// <summary>
        /// In Xamarin.Forms this also sets the framework's own web clients and loads the element's
        /// source; this stub only creates a bare control with Android's default client.
        /// </summary>
        protected virtual void OnElementChanged (ElementChangedEventArgs<WebView> e) {
            if (Control == null)
                Control = new AWebView(Context);
        }
    }
}
