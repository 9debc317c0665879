// The start: does the part of the host (Xamarin.Forms' Android platform) through the project's own classes.
using System.Reflection;
using Android.Content;
using Android.Views;
using Pelralix.Mobile.HBP.Standard.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using WebViewRenderer = Xamarin.Forms.Platform.Android.WebViewRenderer;

// Registers every renderer that the controls' assembly exports, then asks the registrar for a
// renderer for a CustomWebView and for a ScrollableWebView, passing one shared Context. It binds
// the first renderer to its view, prints each event the view raises, and loads each command-line
// URL through the renderer's Android control. Last, it puts each renderer under a parent ViewGroup
// and sends it one touch, to show whether the renderer asked that parent not to intercept.
Registrar.RegisterRenderers(typeof(CustomWebView).Assembly.GetCustomAttributes<ExportRendererAttribute>().ToArray());
var context = new Context();
var customWebView = new CustomWebView();
var renderer = Registrar.Registered.GetHandlerForObject<WebViewRenderer>(customWebView, context);
var scrollableRenderer = Registrar.Registered.GetHandlerForObject<WebViewRenderer>(new ScrollableWebView(), context);
Console.WriteLine($"CustomWebView: {renderer.GetType().Name}");
Console.WriteLine($"ScrollableWebView: {scrollableRenderer.GetType().Name}");

renderer.SetElement(customWebView);
customWebView.Navigating += (s, e) => Console.WriteLine($"  Navigating {e.Url}");
customWebView.Navigated += (s, e) => Console.WriteLine($"  Navigated {e.Url}");
customWebView.NavigatedToMultipleAccountsPage += (s, e) => Console.WriteLine($"  NavigatedToMultipleAccountsPage {e.Url}");
customWebView.LaunchUrlModal += (s, e) => Console.WriteLine($"  LaunchUrlModal {e.Url}");
customWebView.LaunchUrlExternally += (s, e) => Console.WriteLine($"  LaunchUrlExternally {e.Url}");

// With no arguments, nothing is loaded, and the run goes straight to the touch checks.
foreach (var url in args) {
    Console.WriteLine($"LoadUrl \"{url}\"");
    renderer.Control.LoadUrl(url);
    // The pause gives events that fire after LoadUrl returns time to print before the state line.
    await Task.Delay(300);
    // Url only changes when the renderer lets the load through, so a diverted link still shows the
    // previous URL, or an empty value for the first one.
    Console.WriteLine($"  shows \"{renderer.Control.Url}\", DontReloadOnResume {customWebView.DontReloadOnResume}");
}

// The scrollable renderer was never given an element, so only its touch handling is exercised.
foreach (var touched in new[] { renderer, scrollableRenderer }) {
    var parent = new ViewGroup(context);
    parent.AddView(touched);
    touched.DispatchTouchEvent(new MotionEvent());
    Console.WriteLine($"Touch on {touched.GetType().Name}: parent asked not to intercept: {parent.DisallowIntercept}");
}
