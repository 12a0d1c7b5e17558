// Stands in for the phone's web view engine: a web view shown loads its http(s) address (following
// redirects, keeping its cookies), raises Navigating and Navigated, and its page is shown as text.
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Stubs.Phone
{
    public static class WebEngine
    {
        static readonly ConditionalWeakTable<WebView, HttpClient> browsers = new ConditionalWeakTable<WebView, HttpClient>();
        static readonly ConditionalWeakTable<WebView, string[]> pages = new ConditionalWeakTable<WebView, string[]>();

        public static IEnumerable<string> Text(WebView web) => pages.TryGetValue(web, out var lines) ? lines : Enumerable.Empty<string>();

        // Watches the web views of a page.
        public static void WatchAll(Element element)
        {
            if (element is WebView web)
                Watch(web);
            foreach (var child in ((IElementController)element).LogicalChildren)
                WatchAll(child);
        }

        // Loads the view's page now and whenever its address changes.
        static void Watch(WebView web)
        {
            if (browsers.TryGetValue(web, out _))
                return;
            browsers.Add(web, new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }));
            web.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == WebView.SourceProperty.PropertyName)
                    Load(web);
            };
            Load(web);
        }

        static async void Load(WebView web)
        {
            // An HtmlWebViewSource, a relative address or a non-http scheme loads nothing here and
            // raises no events, unlike a Xamarin.Forms WebView, which also shows HtmlWebViewSource
            // markup.
            if (!(web.Source is UrlWebViewSource source) || !Uri.TryCreate(source.Url, UriKind.Absolute, out var address) || !address.Scheme.StartsWith("http"))
                return;
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, source.Url);
            web.SendNavigating(navigating);
            if (navigating.Cancel)
                return;
            var result = WebNavigationResult.Success;
            string html;
            try
            {
                var response = await browsers.GetOrCreateValue(web).GetAsync(address);
                html = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    result = WebNavigationResult.Failure;
            }
            catch (HttpRequestException e)
            {
                html = e.Message;
                result = WebNavigationResult.Failure;
            }
            pages.AddOrUpdate(web, Lines(html));
            web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, source.Url, result));
        }

        // The visible text, a line per block; buttons in brackets.
        static string[] Lines(string html)
        {
            // Scripts are dropped and never run here, unlike a Xamarin.Forms WebView, which runs a
            // page's JavaScript.
            html = Regex.Replace(html, @"<(script|style|head)[\s\S]*?</\1>", "", RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<button[^>]*>([\s\S]*?)</button>", " [$1]", RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<(br|/p|/h\d|/li|/div|/tr|/form)[^>]*>", "\n", RegexOptions.IgnoreCase);
            html = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", ""));
            return html.Split('\n').Select(l => Regex.Replace(l, @"\s+", " ").Trim()).Where(l => l.Length > 0).ToArray();
        }
    }
}
