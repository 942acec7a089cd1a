/*
 * Hosts the app in a single WebView and answers many of its requests from files in the app's cache
 * directory. TilesActivity loads the error template and arms the notification alarm, then opens
 * the URL from its intent or MainApp.AppUrl. MainWebViewClient intercepts each request and either
 * serves a cached file, refreshing it first for some URL kinds, or lets the WebView load it
 * normally. Every cached file has a sibling .ctype file holding the response's Content-Type.
 * MainApp keeps the app-wide URL settings and builds the User-Agent sent with each download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Java.Interop;
using Java.Lang;
using Newtonsoft.Json.Linq;
using Uri = Android.Net.Uri;
using Android.Provider;

namespace com.dorronex
{
    public class MainWebViewClient : WebViewClient
    {
        private readonly TilesActivity _activity;

        private string GetFileNameForCacheFromUrl(string url)
        {
            var path = new System.Uri(url).PathAndQuery.Replace("/", "_").Replace("?", "_").Replace("&", "_");
            path = Path.Combine(_activity.CacheDir.AbsolutePath, path);
            if (path.Length > 250)
            {
                path = path.Remove(230) + url.Aggregate(0L, (hash, c) => hash * 31 + c);
            }
            return path;
        }

        /// <summary>
        /// Any failure returns false and leaves an older cached copy, if one exists, for the caller
        /// to serve.
        /// </summary>
        private bool SafeDownloadFile(string url, string fn)
        {
            try
            {
                using (var wc = new WebClient())
                {
                    wc.Headers.Add(HttpRequestHeader.UserAgent, MainApp.GetUserAgentString());
                    var data = wc.DownloadData(url);
                    File.WriteAllBytes(fn, data);
                    File.WriteAllText(fn + ".ctype", wc.ResponseHeaders["Content-Type"]);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private WebResourceResponse GetResponseFromFile(string fn)
        {
            // Files without a .ctype sibling are treated as HTML. Parameters are stripped, so
            // "text/css; charset=UTF-8" becomes "text/css", and UTF-8 is always passed as the
            // encoding.
            var ctype = File.Exists(fn + ".ctype") ? File.ReadAllText(fn + ".ctype") : "text/html";
            if (ctype.Contains(";"))
                ctype = ctype.Remove(ctype.IndexOf(";", StringComparison.Ordinal));
            return new WebResourceResponse(ctype, "UTF-8", File.OpenRead(fn));
        }

        public MainWebViewClient(TilesActivity activity)
        {
            _activity = activity;
        }

        public override WebResourceResponse ShouldInterceptRequest(WebView view, IWebResourceRequest request)
        {
            var url = request.Url.ToString();

            // The config is answered from the cache only if the file exists; otherwise the request
            // falls through to the checks below and, failing those, to the network.
            if (url.ToLower().Contains("data/getconfig"))  //Config
            {
                var fn = Path.Combine(_activity.CacheDir.AbsolutePath, "Config");
                if (File.Exists(fn))
                    return new WebResourceResponse("application/json", "UTF-8", File.OpenRead(fn));
            }

            // These responses are downloaded again on every request; the cached copy is used only
            // when that download fails.
            if (url.Contains("wall.getById"))  // cache vk posts...
            {
                var fn = GetFileNameForCacheFromUrl(url);
                if (!SafeDownloadFile(url, fn))
                {
                    Log.Info("Cache", "File " + url + " not downloaded");
                }
                if (File.Exists(fn))
                    return GetResponseFromFile(fn);
            }

            // Static assets are downloaded only when not yet cached, so later requests for them
            // never reach the network.
            if (TilesActivity.UrlStrings.Any(part => url.IndexOf(part, StringComparison.OrdinalIgnoreCase) != -1))
            {
                var fn = GetFileNameForCacheFromUrl(url);
                if (!File.Exists(fn))
                    if (!SafeDownloadFile(url, fn))
                    {
                        Log.Info("Cache", "File " + url + " not downloaded");
                    }

                if (File.Exists(fn))
                {
                    return GetResponseFromFile(fn);
                }
            }

            // Applies only when AppHost is set and IsWpApp is false. Every request to that host is
            // downloaded again and cached, except URLs under one excluded analytics prefix.
            if (!MainApp.IsWpApp && !string.IsNullOrWhiteSpace(MainApp.AppHost) &&
                url.IndexOf(MainApp.AppHost, StringComparison.OrdinalIgnoreCase) != -1 && !url.StartsWith("https://mc.yandex.ru"))
            {
                var fn = GetFileNameForCacheFromUrl(url);  //cache media content
                if (!SafeDownloadFile(url, fn))
                {
                    Log.Info("Cache", "File " + url + " not downloaded");
                }
                if (File.Exists(fn))
                    return GetResponseFromFile(fn);
            }

            // Anything not answered above is loaded by the WebView itself.
            return base.ShouldInterceptRequest(view, request);
        }

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            // Failed subresources are ignored; only a failed page load is replaced with the error
            // page.
            if (!request.IsForMainFrame) return;

            var url = request.Url.ToString();

            // Pages under android_asset, which is also the error page's base URL, are never
            // replaced by the error page.
            if (url.Contains("android_asset"))
                return;

            // Edits the load.html text: every "refresh" becomes "refresh1", the #a rule loses
            // display:none while #img gains it, and {0} receives the HTML-encoded failed URL. Any
            // marker missing from the template is left as it is.
            var html = _activity.LoadHtml.Replace("refresh", "refresh1").Replace("#a{display:none};", "#a{};")
                .Replace("#img{}", "#img{display:none}").Replace("{0}", WebUtility.HtmlEncode(url));

            view.LoadDataWithBaseURL("file:///android_asset/", html, "text/html", "UTF-8", null);
        }

        /// <summary>
        /// Returning false keeps every navigation, link clicks included, inside this WebView.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            return false;
        }
    }

    [Activity(MainLauncher = true)]
    public class TilesActivity : Activity
    {
        // Files that don't change once published: downloaded once, then answered from the cache.
        internal static readonly string[] UrlStrings = { "/wp-content/", "/wp-includes/" };

        internal string LoadHtml { get; private set; }

        /// <summary>
        /// Returns the device's ANDROID_ID, which the notification requests send as the aid query
        /// parameter.
        /// </summary>
        internal static string GetAid(Context context)
        {
            return Settings.Secure.GetString(context.ContentResolver, Settings.Secure.AndroidId);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Read before the first LoadUrl, so OnReceivedError always has the template.
            LoadHtml = new StreamReader(Assets.Open("load.html")).ReadToEnd();
            Notifications.NotificationsService.SetService(this);
            var webView = new WebView(this);
            webView.SetWebViewClient(new MainWebViewClient(this));
            SetContentView(webView);
            // A notification tap supplies the URL as intent data; a normal launch has none and
            // opens AppUrl.
            webView.LoadUrl(Intent.DataString ?? MainApp.AppUrl);
        }
    }

    [Application(Debuggable = false, HardwareAccelerated = true)]
    public class MainApp : Application
    {
        public static Application Instance;
        /// <summary>
        /// Starts empty, so the host-caching branch in ShouldInterceptRequest stays off until
        /// something assigns it.
        /// </summary>
        internal static string AppHost = "";
        internal static string AppName = "";
        internal static string AppUrl = "http://app.example/Data/GetWordpress?appname=hostess";

        /// <summary>
        /// True for the initial AppUrl; both the notification service and the client's host-caching
        /// branch depend on it.
        /// </summary>
        public static bool IsWpApp
        {
            get { return AppUrl.Contains("GetWordpress"); }
        }

        /// <summary>
        /// The runtime uses this JNI-handle constructor to create the Application from Java; it
        /// also stores the instance in Instance.
        /// </summary>
        public MainApp(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Instance = this;
        }

        public override void OnCreate()
        {
            base.OnCreate();
        }

        internal static string GetUserAgentString()
        {
            // On API 21 with release 5.0 the version part reads "Lollipop (5.0)", because
            // concatenating the SdkInt enum uses its member name.
            return "Android; " + GetDeviceName() + "; " + GetAndroidVersion();
        }

        private static string GetAndroidVersion()
        {
            var release = Build.VERSION.Release;
            var sdkVersion = Build.VERSION.SdkInt;
            return sdkVersion + " (" + release + ")";
        }

        private static string GetDeviceName()
        {
            var manufacturer = Build.Manufacturer;
            var model = Build.Model;
            // The case-sensitive prefix check stops the maker from appearing twice: manufacturer
            // Acme with model "Acme X1" gives "Acme X1", and model "X1" gives "Acme X1" as well.
            if (model.StartsWith(manufacturer))
            {
                return Capitalize(model);
            }
            return Capitalize(manufacturer) + " " + model;
        }

        /// <summary>
        /// Uppercases only the first character. Null or empty input gives an empty string, and a
        /// string that already starts with a capital is returned unchanged.
        /// </summary>
        private static string Capitalize(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return "";
            }
            var first = s[0];
            if (char.IsUpper(first))
            {
                return s;
            }
            return char.ToUpper(first) + s.Substring(1);
        }
    }
}
