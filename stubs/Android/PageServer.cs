// Part of the stand-in for Mono.Android's Android.Webkit, written for this project: the screen.
// Serves the shown WebView's page and the app's assets on 127.0.0.1 to a real browser; the page's
// injected device.js runs the evaluated scripts, carries interface calls back here and shows the
// platform's dialogs and side menu.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Android;

namespace Android.Webkit
{
    internal static class PageServer
    {
        static readonly int port = int.TryParse(System.Environment.GetEnvironmentVariable("DEVICE_PORT"), out int p) ? p : 5080;
        static readonly Dictionary<string, string> types = new Dictionary<string, string>
        {
            [".html"] = "text/html; charset=utf-8",
            [".htm"] = "text/html; charset=utf-8",
            [".css"] = "text/css; charset=utf-8",
            [".js"] = "text/javascript; charset=utf-8",
            [".json"] = "application/json",
            [".png"] = "image/png",
            [".jpg"] = "image/jpeg",
            [".gif"] = "image/gif",
            [".svg"] = "image/svg+xml",
            [".pdf"] = "application/pdf",
            [".woff"] = "font/woff",
            [".ttf"] = "font/ttf"
        };
        static readonly object gate = new object();
        static HttpListener listener;
        static WebView[] shown = Array.Empty<WebView>();
        static int version;
        static TaskCompletionSource<bool> changed = NewChange();

        public static string Address => "http://127.0.0.1:" + port + "/";

        public static WebView Current => shown.Where(w => w.Document > 0).OrderBy(w => w.Document).LastOrDefault();

        public static void Start()
        {
            lock (gate)
            {
                if (listener != null)
                {
                    return;
                }
                listener = new HttpListener();
                listener.Prefixes.Add(Address);
                listener.Start();
            }
            Task.Run(Accept);
        }

        /// <summary>The web views of the page the platform shows.</summary>
        public static void Show(WebView[] views)
        {
            shown = views;
            Changed();
        }

        /// <summary>Wakes the browser's poll: the page, its scripts, a dialog or the menu changed.</summary>
        public static void Changed()
        {
            Interlocked.Increment(ref version);
            Interlocked.Exchange(ref changed, NewChange()).TrySetResult(true);
        }

        /// <summary>The file of the assets folder at the relative path (never outside that folder).</summary>
        public static string AssetFile(string relative)
        {
            string root = Path.GetFullPath(WebView.AssetsFolder);
            string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(relative)));
            return file.StartsWith(root + Path.DirectorySeparatorChar) ? file : null;
        }

        static TaskCompletionSource<bool> NewChange()
        {
            return new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        static async Task Accept()
        {
            while (true)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                _ = Task.Run(() => Handle(context));
            }
        }

        static async Task Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            try
            {
                string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                switch (request.Url.AbsolutePath)
                {
                    case "/":
                        Reply(context, 200, types[".html"], Page());
                        break;
                    case "/_device/device.js":
                        using (var reader = new StreamReader(typeof(PageServer).Assembly.GetManifestResourceStream("device.js")))
                        {
                            Reply(context, 200, types[".js"], reader.ReadToEnd());
                        }
                        break;
                    case "/_device/poll":
                        Reply(context, 200, types[".json"], await Poll(request));
                        break;
                    case "/_device/call":
                        Call(context, body);
                        break;
                    case "/_device/dialog":
                        PageDialog.Answer(int.Parse(request.QueryString["id"]), body);
                        Reply(context, 204, null, (string)null);
                        break;
                    case "/_device/menu":
                        Platform.MenuCommand(body);
                        Reply(context, 204, null, (string)null);
                        break;
                    default:
                        Asset(context, request.Url.AbsolutePath.TrimStart('/'));
                        break;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + ": " + e);
                Reply(context, 500, "text/plain", e.Message);
            }
        }

        /// <summary>The shown page, with device.js injected first and its base URL mapped here.</summary>
        static string Page()
        {
            WebView view = Current;
            var page = view?.Snapshot() ?? (0, WebView.AssetUrl, "<html><head></head><body><p>Waiting for the app's page...</p></body></html>", null);
            string device = JsonSerializer.Serialize(new { doc = page.Document, interfaces = view?.Interfaces() ?? new Dictionary<string, string[]>() });
            string head = "<base href=\"" + Local(page.Url) + "\"><script>window.__device=" + device + ";</script>"
                + "<script src=\"/_device/device.js\"></script>";
            string html = page.Html.Replace(WebView.AssetUrl, "/");
            Match tag = Regex.Match(html, "<head(\\s[^>]*)?>", RegexOptions.IgnoreCase);
            if (!tag.Success)
            {
                tag = Regex.Match(html, "<html(\\s[^>]*)?>", RegexOptions.IgnoreCase);
            }
            return tag.Success ? html.Insert(tag.Index + tag.Length, head) : head + html;
        }

        /// <summary>Assets are served at the root: file:///android_asset/X is /X here.</summary>
        static string Local(string url)
        {
            return url != null && url.StartsWith(WebView.AssetUrl) ? "/" + url.Substring(WebView.AssetUrl.Length) : "/";
        }

        /// <summary>
        /// Answers when something changed since the browser's last poll (or after 20 s): the page
        /// number, the scripts of that page from the browser's count on, the dialog and the menu.
        /// </summary>
        static async Task<string> Poll(HttpListenerRequest request)
        {
            Task wait = changed.Task;
            if (request.QueryString["seen"] == version.ToString())
            {
                await Task.WhenAny(wait, Task.Delay(20000));
            }
            int seen = version;
            var page = Current?.Snapshot() ?? (0, null, null, Array.Empty<string>());
            int from = int.Parse(request.QueryString["from"] ?? "0");
            // Android's WebView runs each evaluated script once, in the page it holds. Here,
            // scripts reach a browser only through this poll, and only when the page number it
            // reports equals the shown page's. The from count skips scripts the browser already
            // ran, so a browser that opens the page afresh with from 0 gets every script evaluated
            // since the load.
            bool same = request.QueryString["doc"] == page.Document.ToString();
            return JsonSerializer.Serialize(new
            {
                doc = page.Document,
                version = seen,
                scripts = same ? page.Scripts.Skip(from) : Enumerable.Empty<string>(),
                dialog = PageDialog.Current?.State(),
                menu = Platform.Menu
            });
        }

        /// <summary>A call on an interface object; runs on this (non-UI) thread, as on Android.</summary>
        static void Call(HttpListenerContext context, string body)
        {
            var query = context.Request.QueryString;
            WebView view = shown.FirstOrDefault(w => w.Document.ToString() == query["doc"]);
            if (view == null)
            {
                Reply(context, 409, "text/plain", "The page is no longer shown.");
                return;
            }
            // Only one argument reaches the method: the request body as a string, or null when the
            // null query key is present. Android's bridge instead passes each of the script's
            // arguments, converted to the method's parameter types.
            string result = view.Invoke(query["name"], query["method"], query["null"] != null ? null : body);
            Reply(context, result == null ? 204 : 200, "text/plain; charset=utf-8", result);
        }

        static void Asset(HttpListenerContext context, string path)
        {
            string file = AssetFile(path);
            if (file == null || !File.Exists(file))
            {
                Reply(context, 404, "text/plain", "No asset " + path);
                return;
            }
            types.TryGetValue(Path.GetExtension(file).ToLowerInvariant(), out string type);
            Reply(context, 200, type ?? "application/octet-stream", File.ReadAllBytes(file));
        }

        static void Reply(HttpListenerContext context, int status, string type, string text)
        {
            Reply(context, status, type, text == null ? null : Encoding.UTF8.GetBytes(text));
        }

        static void Reply(HttpListenerContext context, int status, string type, byte[] body)
        {
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.Headers["Cache-Control"] = "no-store";
            if (body != null)
            {
                response.ContentType = type;
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            response.Close();
        }
    }
}
