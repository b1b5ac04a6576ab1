// The device's browser engine for web views (Android.Webkit.WebView; no browser is rebuilt): it reads the page a
// view shows (the HTML it was given as data, else a GET of its http(s) address) into a document of text lines and
// links (<a>, <button>), runs the body's onload, and runs script as far as the page calls the app: calls of the
// interfaces the app added (AddJavascriptInterface), written `Name.Method('text', 2, …)`, in an onclick, a
// javascript: link or a javascript: address the app loads. Other script (the page's own functions) is not run.
// Tapping a link runs its onclick, or follows its address (the view's client may take it over).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Webkit;

namespace AndroidDevice
{
    internal static class Browser
    {
        static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        internal sealed class Document
        {
            internal string Title;
            internal string OnLoad;
            internal readonly List<Item> Items = new List<Item>();
        }

        internal sealed class Item
        {
            internal string Text;
            internal string Href;
            internal string Script;
            internal bool IsLink => Href != null || Script != null;
        }

        // Reads the page the view was sent to, once per page; its onload runs then.
        internal static Document Read(WebView view)
        {
            if (view.Document is Document read || view.Url == null)
                return view.Document as Document;
            var document = new Document();
            view.Document = document;
            string html;
            if (view.Data == null && (view.Url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || view.Url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
            {
                try
                {
                    using var response = Client.GetAsync(view.Url).GetAwaiter().GetResult();
                    // A file that is not text (a PDF …) the view downloads rather than shows.
                    var type = response.Content.Headers.ContentType?.MediaType ?? "text/html";
                    html = type.StartsWith("text/") || type.Contains("xml") || type.Contains("json") ? response.Content.ReadAsStringAsync().GetAwaiter().GetResult() : "";
                    if (!response.IsSuccessStatusCode)
                        html = $"<p>HTTP {(int)response.StatusCode}</p>" + html;
                }
                catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
                {
                    view.WebViewClient.OnReceivedError(view, ClientError.Connect, e.Message, view.Url);
                    html = "<p>Web page not available</p>";
                }
            }
            else
                html = view.Data ?? "";
            Parse(html, document);
            if (document.OnLoad != null)
                Run(view, document.OnLoad);
            return document;
        }

        internal static void Tap(WebView view, Item item)
        {
            if (item.Script != null)
                Run(view, item.Script);
            else if (item.Href.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
                Run(view, item.Href.Substring(11));
            else
                view.FollowLink(Uri.TryCreate(view.Url, UriKind.Absolute, out var page) ? new Uri(page, item.Href).ToString() : item.Href);
        }

        static readonly Regex Call = new Regex(@"(\w+)\s*\.\s*(\w+)\s*\(((?:[^()'""]|'(?:\\.|[^'\\])*'|""(?:\\.|[^""\\])*"")*)\)");
        static readonly Regex Argument = new Regex(@"'((?:\\.|[^'\\])*)'|""((?:\\.|[^""\\])*)""|(-?\d+(?:\.\d+)?)|\b(true|false|null)\b");

        // Runs the calls of the app's interfaces in the script, in order.
        internal static void Run(WebView view, string script)
        {
            foreach (Match call in Call.Matches(script))
            {
                if (!view.JavascriptInterfaces.TryGetValue(call.Groups[1].Value, out var target))
                    continue;
                var arguments = Argument.Matches(call.Groups[3].Value).Select(a => a.Groups[1].Success ? Unescape(a.Groups[1].Value)
                    : a.Groups[2].Success ? Unescape(a.Groups[2].Value) : a.Groups[3].Success ? a.Groups[3].Value : a.Groups[4].Value == "null" ? null : a.Groups[4].Value).ToArray();
                var method = target.GetType().GetMethods().FirstOrDefault(m => m.Name == call.Groups[2].Value && m.GetParameters().Length == arguments.Length
                    && m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null);
                if (method == null)
                    continue;
                var parameters = method.GetParameters();
                method.Invoke(target, arguments.Select((a, i) => a == null || parameters[i].ParameterType == typeof(string) ? a
                    : Convert.ChangeType(a, parameters[i].ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray());
            }
        }

        static string Unescape(string text) => Regex.Replace(text, @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value);

        static readonly Regex Link = new Regex(@"<(a|button)\b([^>]*)>(.*?)</\1\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        static readonly Regex Block = new Regex(@"<br\s*/?>|</?(?:p|div|h[1-6]|li|ul|ol|tr|table|hr|section|header|footer)\b[^>]*>", RegexOptions.IgnoreCase);

        static void Parse(string html, Document document)
        {
            html = Regex.Replace(html, @"<(script|style)\b.*?</\1\s*>|<!--.*?-->", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            var title = Regex.Match(html, @"<title[^>]*>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (title.Success)
                document.Title = Plain(title.Groups[1].Value);
            var body = Regex.Match(html, @"<body\b([^>]*)>", RegexOptions.IgnoreCase);
            if (body.Success)
            {
                document.OnLoad = Attribute(body.Groups[1].Value, "onload");
                html = html.Substring(body.Index + body.Length);
            }
            html = Regex.Replace(html, @"<head\b.*?</head\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            var at = 0;
            foreach (Match link in Link.Matches(html))
            {
                AddText(html.Substring(at, link.Index - at), document);
                var attributes = link.Groups[2].Value;
                var text = Plain(link.Groups[3].Value);
                document.Items.Add(new Item
                {
                    Text = text.Length > 0 ? text : Attribute(attributes, "title") ?? "link",
                    Script = Attribute(attributes, "onclick"),
                    Href = Attribute(attributes, "href") ?? (link.Groups[1].Value.Equals("a", StringComparison.OrdinalIgnoreCase) ? null : ""),
                });
                at = link.Index + link.Length;
            }
            AddText(html.Substring(at), document);
        }

        static void AddText(string html, Document document)
        {
            foreach (var part in Block.Split(html))
            {
                var text = Plain(part);
                if (text.Length > 0)
                    document.Items.Add(new Item { Text = text });
            }
        }

        static string Plain(string html) => Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", " ")), @"\s+", " ").Trim();

        static string Attribute(string attributes, string name)
        {
            var match = Regex.Match(attributes, $@"\b{name}\s*=\s*(""([^""]*)""|'([^']*)')", RegexOptions.IgnoreCase);
            return !match.Success ? null : WebUtility.HtmlDecode(match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Value);
        }
    }
}
