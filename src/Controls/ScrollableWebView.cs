/*
 * Adds no members; its own type lets the registrar pick its own renderer.
 */
using Xamarin.Forms;

namespace Pelralix.Mobile.HBP.Standard.Controls {
    public class ScrollableWebView : WebView {
    }
}
