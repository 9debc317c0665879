/*
 * Checks the custom renderer's routing of links and touches against the stubbed Android views.
 * xUnit makes a new instance for each test, so each test gets a fresh recording context, a
 * renderer bound to its own CustomWebView, and handlers that log events as text. Load runs the
 * stub's synchronous LoadUrl and returns the control's Url. That value is null when the renderer
 * took the navigation over, because a fresh control has no Url until a load goes through.
 * Navigated is captured separately, because the tests wait for it with a timeout rather than
 * reading it at once.
 */
using System.Reflection;
using Android.Content;
using Android.Views;
using Pelralix.Mobile.HBP.Droid.Renderers;
using Pelralix.Mobile.HBP.Standard.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using WebViewRenderer = Xamarin.Forms.Platform.Android.WebViewRenderer;

// PACKAGE_NAME is read when the client is made, and one test sets it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RendererTests {
    /// <summary>
    /// Keeps each started intent instead of printing it, so tests can check its action and data.
    /// </summary>
    class RecordingContext : Context {
        public readonly List<Intent> Started = new();
        public override void StartActivity (Intent intent) => Started.Add(intent);
    }

    readonly RecordingContext _context = new();
    readonly CustomWebView _customWebView = new();
    readonly CustomWebViewRenderer _renderer;
    readonly List<string> _events = new();
    readonly TaskCompletionSource<string> _navigated = new();

    public RendererTests () {
        _renderer = new CustomWebViewRenderer(_context);
        _renderer.SetElement(_customWebView);
        _customWebView.Navigating += (s, e) => _events.Add("Navigating " + e.Url);
        _customWebView.Navigated += (s, e) => _navigated.TrySetResult(e.Url);
        _customWebView.NavigatedToMultipleAccountsPage += (s, e) => _events.Add("MultipleAccounts " + e.Url);
        _customWebView.LaunchUrlModal += (s, e) => _events.Add("Modal " + e.Url);
        _customWebView.LaunchUrlExternally += (s, e) => _events.Add($"Externally {e.Url} {e.ShouldLaunchExternally}");
    }

    string? Load (string url) {
        _renderer.Control.LoadUrl(url);
        return _renderer.Control.Url;
    }

    /// <summary>
    /// Races the first Navigated against a timer. Unwrap flattens the
    /// Task&lt;Task&lt;string&gt;&gt; from WhenAny, so a timeout gives "(none)" rather than an
    /// exception.
    /// </summary>
    Task<string> NavigatedWithin (int milliseconds) =>
        Task.WhenAny(_navigated.Task, Task.Delay(milliseconds).ContinueWith(_ => "(none)")).Unwrap();

    [Fact]
    public void RegistrarGivesEachControlItsRendererWithTheContext () {
        Registrar.RegisterRenderers(typeof(CustomWebViewRenderer).Assembly.GetCustomAttributes<ExportRendererAttribute>().ToArray());

        var custom = Registrar.Registered.GetHandlerForObject<WebViewRenderer>(new CustomWebView(), _context);
        var scrollable = Registrar.Registered.GetHandlerForObject<WebViewRenderer>(new ScrollableWebView(), _context);

        Assert.IsType<CustomWebViewRenderer>(custom);
        Assert.IsType<ScrollableWebViewRenderer>(scrollable);
        // The registrar hands the context to the renderer's constructor, so the same instance
        // comes back.
        Assert.Same(_context, custom.Context);
        Assert.Same(_context, scrollable.Context);
    }

    [Fact]
    public void PageStartRaisesNavigating () {
        Load("https://hbp.example/Home");
        Assert.Equal(new[] { "Navigating https://hbp.example/Home" }, _events);
    }

    [Fact]
    public async Task PageFinishSwitchesJavaScriptOnAndRaisesNavigated () {
        Load("https://hbp.example/Home");
        Assert.True(_renderer.Control.Settings.JavaScriptEnabled);
        // The wait is needed because Navigated can arrive after Load returns; 5000 ms only limits
        // how long a failure hangs.
        Assert.Equal("https://hbp.example/Home", await NavigatedWithin(5000));
    }

    [Fact]
    public async Task RegistrationPageRaisesNoNavigated () {
        Load("https://hbp.example/Registration");
        // A raised Navigated would give the URL instead of "(none)" within the 500 ms window.
        Assert.Equal("(none)", await NavigatedWithin(500));
    }

    [Theory]
    [InlineData("https://hbp.example/auth/login")]
    [InlineData("https://hbp.example/Account/IdentityVerify")]
    [InlineData("https://hbp.example/Account/IdentityConfirm")]
    public void LoginAndIdentityPagesLoadAndSetDontReloadOnResume (string url) {
        Assert.Equal(url, Load(url));
        Assert.True(_customWebView.DontReloadOnResume);
    }

    [Theory]
    [InlineData(null, "healthybenefitsplus.app")]
    [InlineData("com.pelralix.healthysavings", "healthysavings.app")]
    public void MultipleAccountsHostIsDivertedToItsEvent (string? packageName, string host) {
        // Each row pairs a package name (null leaves the stub's default) with the host the
        // renderer should treat as the multiple-accounts host.
        Environment.SetEnvironmentVariable("PACKAGE_NAME", packageName);
        try {
            // A new instance is needed because this instance's renderer was built before the
            // variable was set.
            var tests = new RendererTests();
            tests._customWebView.DontReloadOnResume = true;

            Assert.Null(tests.Load($"https://{host}/accounts"));
            Assert.False(tests._customWebView.DontReloadOnResume);
            Assert.Equal(new[] { $"MultipleAccounts https://{host}/accounts" }, tests._events);
        }
        finally {
            // Clearing the variable keeps later tests on the default package name.
            Environment.SetEnvironmentVariable("PACKAGE_NAME", null);
        }
    }

    [Theory]
    [InlineData("https://hbp.example/PrivacyPolicy")]
    [InlineData("https://hbp.example/Terms")]
    public void PrivacyAndTermsLaunchModal (string url) {
        Assert.Null(Load(url));
        Assert.Equal(new[] { "Modal " + url }, _events);
    }

    [Theory]
    [InlineData("tel:5551234")]
    [InlineData("mailto:help@hbp.example")]
    public void TelAndMailtoLaunchExternallyAndStartAnIntent (string url) {
        Assert.Null(Load(url));
        Assert.Equal(new[] { $"Externally {url} True" }, _events);
        // Assert.Single fails on zero intents as well as on more than one.
        var intent = Assert.Single(_context.Started);
        Assert.Equal(Intent.ActionView, intent.Action);
        Assert.Equal(url, intent.Data.ToString());
    }

    [Fact]
    public void IntentLinkStartsAnIntentForItsHttpsForm () {
        Assert.Null(Load("intent://maps.example/place"));
        var intent = Assert.Single(_context.Started);
        Assert.Equal(Intent.ActionView, intent.Action);
        Assert.Equal("https://maps.example/place", intent.Data.ToString());
    }

    // Welcome and divert pages on the multiple-accounts host still load, as they are checked first.
    [Theory]
    [InlineData("https://healthybenefitsplus.app/Welcome")]
    [InlineData("https://healthybenefitsplus.app/MigratedDivertScreen")]
    [InlineData("http://hbp.example/Home")]
    [InlineData("ftp://hbp.example/file")]
    [InlineData("")]
    public void OtherUrlsLoadInPlace (string url) {
        // Even the empty string becomes Url, since any load the client does not override is stored
        // as given; nothing here may start an intent.
        Assert.Equal(url, Load(url));
        Assert.Empty(_context.Started);
    }

    [Fact]
    public void TouchAsksTheParentNotToIntercept () {
        // The scrollable renderer gets no element, because touch handling works on the view
        // itself.
        foreach (WebViewRenderer renderer in new WebViewRenderer[] { _renderer, new ScrollableWebViewRenderer(_context) }) {
            var parent = new ViewGroup(_context);
            parent.AddView(renderer);
            renderer.DispatchTouchEvent(new MotionEvent());
            // The stub's base DispatchTouchEvent never touches the parent, so true here shows the
            // renderer itself asked the parent not to intercept.
            Assert.True(parent.DisallowIntercept);
        }
    }
}
