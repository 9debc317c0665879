/*
 * Event data carrying a link's URL and whether it should open outside the app.
 */
using System;

namespace Pelralix.Mobile.HBP.Standard.Controls {
    public class ShouldLaunchUrlModalEventArgs : EventArgs {
        public string? Url { get; set; }
        public bool ShouldLaunchExternally { get; set; }
    }
}
