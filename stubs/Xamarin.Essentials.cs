// Stand-in for Xamarin.Essentials' AppInfo, whose served package throws off the phone: the package name
// comes from the environment variable PACKAGE_NAME, with a default app id when unset.
using System;

namespace Xamarin.Essentials {
    public static class AppInfo {
        public static string PackageName => Environment.GetEnvironmentVariable("PACKAGE_NAME") ?? "com.pelralix.mobile.hbp";
    }
}
