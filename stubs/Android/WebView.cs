// Stand-in for Mono.Android's Android.Webkit, written for this project: a WebView whose page is
// shown in a real browser by PageServer, with the objects given to AddJavascriptInterface callable
// from that page, and hooks for tests that drive the page in-process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.OS;
using Java.Interop;

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public class JavascriptInterfaceAttribute : Attribute
    {
    }

    /// <summary>The callers pass null: what an evaluated script returns is not reported.</summary>
    public interface IValueCallback
    {
    }

    public class WebChromeClient : Java.Lang.Object
    {
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }

    /// <summary>The page always runs with these allowed; the values are kept only.</summary>
    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }

        public bool DatabaseEnabled { get; set; }

        public bool DomStorageEnabled { get; set; }

        public bool AllowFileAccess { get; set; }

        public bool AllowFileAccessFromFileURLs { get; set; }

        public bool AllowUniversalAccessFromFileURLs { get; set; }
    }

    public class WebView : Java.Lang.Object
    {
        internal const string AssetUrl = "file:///android_asset/";

        static int loads;

        readonly Dictionary<string, Java.Lang.Object> interfaces = new Dictionary<string, Java.Lang.Object>();
        readonly List<string> evaluated = new List<string>();
        WebViewClient client;

        public WebView(Context context)
        {
        }

        /// <summary>
        /// The app's assets (file:///android_asset/): ANDROID_ASSETS, else Assets beside the program
        /// (the Android project copies its Assets folder to its output).
        /// </summary>
        public static string AssetsFolder { get; set; } = System.Environment.GetEnvironmentVariable("ANDROID_ASSETS")
            ?? Path.Combine(AppContext.BaseDirectory, "Assets");

        /// <summary>The address a browser opens to see the shown page.</summary>
        public static string Address => PageServer.Address;

        /// <summary>The web view of the shown page that loaded last: the one the browser shows.</summary>
        public static WebView Current => PageServer.Current;

        public WebSettings Settings { get; } = new WebSettings();

        /// <summary>The page last loaded (LoadDataWithBaseURL's data, or the asset LoadUrl named).</summary>
        public string Html { get; private set; }

        /// <summary>The base URL of the page last loaded.</summary>
        public string Url { get; private set; }

        /// <summary>The scripts evaluated since the page loaded, in order.</summary>
        public IReadOnlyList<string> Evaluated
        {
            get
            {
                lock (evaluated)
                {
                    return evaluated.ToArray();
                }
            }
        }

        /// <summary>Tells one load from another: each load takes the next number.</summary>
        internal int Document { get; private set; }

        public void SetWebChromeClient(WebChromeClient client)
        {
        }

        public void SetWebViewClient(WebViewClient client)
        {
            this.client = client;
        }

        public void AddJavascriptInterface(Java.Lang.Object obj, string name)
        {
            lock (interfaces)
            {
                interfaces[name] = obj;
            }
        }

        public void RemoveJavascriptInterface(string name)
        {
            lock (interfaces)
            {
                interfaces.Remove(name);
            }
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Load(baseUrl, data);
        }

        public void LoadUrl(string url)
        {
            Load(url, File.ReadAllText(PageServer.AssetFile(url.Substring(AssetUrl.Length))));
        }

        /// <summary>Queues the script for the page: the browser runs it once the page has loaded.</summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            lock (evaluated)
            {
                evaluated.Add(script);
            }
            PageServer.Changed();
        }

        public Android.Print.PrintDocumentAdapter CreatePrintDocumentAdapter(string documentName)
        {
            return new Android.Print.PrintDocumentAdapter(Html);
        }

        /// <summary>Calls the shown page's interface object as the page's script would.</summary>
        public static string InvokeJavascriptInterface(string name, string method, string arg)
        {
            WebView view = Current ?? throw new InvalidOperationException("No page is shown.");
            return view.Invoke(name, method, arg);
        }

        /// <summary>Waits until the shown page holds the text; returns its web view.</summary>
        public static WebView WaitForPage(string text, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (Current?.Html?.Contains(text) != true)
            {
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException("No shown page holds \"" + text + "\".");
                }
                Thread.Sleep(20);
            }
            return Current;
        }

        /// <summary>The page as one load left it: its number, base URL, HTML and evaluated scripts.</summary>
        internal (int Document, string Url, string Html, string[] Scripts) Snapshot()
        {
            lock (evaluated)
            {
                return (Document, Url, Html, evaluated.ToArray());
            }
        }

        /// <summary>The JavaScript names of each interface's methods, as the page sees them.</summary>
        internal Dictionary<string, string[]> Interfaces()
        {
            lock (interfaces)
            {
                return interfaces.ToDictionary(i => i.Key, i => Methods(i.Value).Select(m => m.Key).ToArray());
            }
        }

        internal string Invoke(string name, string method, string arg)
        {
            Java.Lang.Object obj;
            lock (interfaces)
            {
                interfaces.TryGetValue(name, out obj);
            }
            MethodInfo target = obj == null ? null : Methods(obj).FirstOrDefault(m => m.Key == method).Value;
            if (target == null)
            {
                throw new MissingMethodException(name + "." + method + " is not a JavaScript interface method.");
            }
            object[] args = target.GetParameters().Length == 0 ? null : new object[] { arg };
            return target.Invoke(obj, args)?.ToString();
        }

        /// <summary>Android lets a page call the [JavascriptInterface] methods, by their [Export] name.</summary>
        static IEnumerable<KeyValuePair<string, MethodInfo>> Methods(Java.Lang.Object obj)
        {
            return obj.GetType().GetMethods()
                .Where(m => m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null)
                .Select(m => new KeyValuePair<string, MethodInfo>(m.GetCustomAttribute<ExportAttribute>()?.Name ?? m.Name, m));
        }

        void Load(string url, string html)
        {
            lock (evaluated)
            {
                evaluated.Clear();
                Url = url;
                Html = html;
                Document = Interlocked.Increment(ref loads);
            }
            PageServer.Changed();
            MainLooper.Post(() => client?.OnPageFinished(this, url));
        }
    }
}
