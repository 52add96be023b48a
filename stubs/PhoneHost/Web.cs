// Stand-in for the phone: its browser engine behind a WebView. The host fetches the web view's
// address itself (no automatic redirects); each redirect the server answers with raises the web
// view's Navigating with the new address, as a phone's web view does, and the app may cancel it.
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace PhoneHost;

sealed class Web
{
    sealed class State { public string Source; public string Address; public string Note; }

    readonly ConditionalWeakTable<WebView, State> _states = new();
    readonly HttpClient _http = new(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = true });

    static string SourceUrl(WebView wv) => (wv.Source as UrlWebViewSource)?.Url;

    public string Address(WebView wv)
    {
        var s = _states.GetOrCreateValue(wv);
        var address = s.Address ?? SourceUrl(wv) ?? (wv.Source is HtmlWebViewSource h ? "(html) " + PlainText(h.Html) : "(blank)");
        return address + (string.IsNullOrEmpty(s.Note) ? "" : " - " + s.Note);
    }

    static string PlainText(string html)
    {
        var text = System.Net.WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html ?? "", "<(script|style)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase), "<[^>]+>", " "));
        text = Regex.Replace(text, "\\s+", " ").Trim();
        return text.Length > 300 ? text[..300] + "..." : text;
    }

    /// <summary>Starts loading each web view whose source changed; returns whether any did.</summary>
    public bool Scan(IEnumerable<WebView> webViews)
    {
        bool started = false;
        foreach (var wv in webViews)
        {
            var s = _states.GetOrCreateValue(wv);
            var url = SourceUrl(wv);
            if (url == null || url == s.Source) continue;
            s.Source = url;
            started = true;
            _ = Load(wv, url);
        }
        return started;
    }

    /// <summary>The page in the web view goes to <paramref name="url"/> (a link followed).</summary>
    public async Task Open(WebView wv, string url)
    {
        var s = _states.GetOrCreateValue(wv);
        if (s.Address != null && Uri.TryCreate(new Uri(s.Address), url, out var full)) url = full.ToString();
        if (!Navigating(wv, url)) { s.Note = "the app stopped the navigation to " + url; return; }
        await Load(wv, url);
    }

    async Task Load(WebView wv, string url)
    {
        var s = _states.GetOrCreateValue(wv);
        var shown = s.Address;
        s.Note = null;
        for (int hop = 0; hop < 20; hop++)
        {
            s.Address = url;
            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            {
                Navigated(wv, url, WebNavigationResult.Success);
                return;
            }
            if (!new Uri(url).IsLoopback)
            {
                // This phone reaches only this machine: other addresses are shown, not fetched.
                s.Note = "not fetched (outside this machine)";
                Navigated(wv, url, WebNavigationResult.Failure);
                return;
            }
            HttpResponseMessage r;
            try { r = await _http.GetAsync(url); }
            catch (Exception e)
            {
                s.Note = "not loaded: " + e.Message;
                Navigated(wv, url, WebNavigationResult.Failure);
                return;
            }
            var code = (int)r.StatusCode;
            if (code is >= 300 and < 400 && r.Headers.Location != null)
            {
                var next = new Uri(new Uri(url), r.Headers.Location).ToString();
                if (!Navigating(wv, next))
                {
                    // The page on screen stays what it was.
                    s.Address = shown;
                    s.Note = "the app stopped the navigation to " + next;
                    return;
                }
                url = next;
                continue;
            }
            var body = await r.Content.ReadAsStringAsync();
            var title = Regex.Match(body, "<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups[1].Value.Trim();
            s.Note = code == 200 ? (title == "" ? null : "\"" + title + "\"") : $"HTTP {code}";
            Navigated(wv, url, r.IsSuccessStatusCode ? WebNavigationResult.Success : WebNavigationResult.Failure);
            return;
        }
        s.Note = "too many redirects";
    }

    static bool Navigating(WebView wv, string url)
    {
        var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
        ((IWebViewController)wv).SendNavigating(args);
        return !args.Cancel;
    }

    static void Navigated(WebView wv, string url, WebNavigationResult result) =>
        ((IWebViewController)wv).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, result));
}
