// Stand-in for Plugin.CurrentActivity, which is not served: only what lets the renderers' using resolve.
namespace Plugin.CurrentActivity {
    public static class CrossCurrentActivity { }
}
