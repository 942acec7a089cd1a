// Stand-in for Android's API (Mono.Android), as stubs/Android.App.cs; Build is a stand-in device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Webkit
{
  public class WebView : View
  {
    WebViewClient client = new WebViewClient();

    public WebView(Context context) { }
    internal string Shown;
    public void SetWebViewClient(WebViewClient client) { this.client = client; }
    /// <summary>
    /// Only the data is kept; the base URL, MIME type, encoding and history URL are ignored, where
    /// Android renders the data against the base URL.
    /// </summary>
    public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) { Shown = data; }

    public void LoadUrl(string url)
    {
      // LoadUrl fetches the page and keeps its text before it returns, unlike Android's WebView,
      // which loads in the background.
      var response = Request(url, true);
      if (response != null) Shown = new StreamReader(response.Data).ReadToEnd();
    }

    // A page or its resource: from the client, else the network.
    internal WebResourceResponse Request(string url, bool isForMainFrame = false)
    {
      var request = new WebResourceRequest { Url = Android.Net.Uri.Parse(url), IsForMainFrame = isForMainFrame };
      var response = client.ShouldInterceptRequest(this, request);
      if (response != null) return response;
      try
      {
        using (var wc = new WebClient())
          return new WebResourceResponse(null, "UTF-8", new MemoryStream(wc.DownloadData(url))) { MimeType = wc.ResponseHeaders["Content-Type"] };
      }
      catch (WebException)
      {
        client.OnReceivedError(this, request, new WebResourceError());
        return null;
      }
    }
  }

  public class WebViewClient
  {
    public virtual WebResourceResponse ShouldInterceptRequest(WebView view, IWebResourceRequest request) { return null; }
    public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
    public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) { return false; }
  }

  public interface IWebResourceRequest
  {
    Android.Net.Uri Url { get; }
    bool IsForMainFrame { get; }
  }

  class WebResourceRequest : IWebResourceRequest
  {
    public Android.Net.Uri Url { get; set; }
    public bool IsForMainFrame { get; set; }
  }

  public class WebResourceResponse
  {
    public WebResourceResponse(string mimeType, string encoding, Stream data) { MimeType = mimeType; Data = data; }
    public string MimeType;
    public readonly Stream Data;
  }

  public class WebResourceError { }
}

namespace Android.Views
{
  public class View { }
}

namespace Android.OS
{
  public static class Build
  {
    public static string Manufacturer = "standin";
    public static string Model = "Phone";

    public static class VERSION
    {
      public static BuildVersionCodes SdkInt = BuildVersionCodes.N;
      public static string Release = "7.0";
    }
  }

  public enum BuildVersionCodes { JellyBean = 16, Lollipop = 21, N = 24 }
  public enum StartCommandResult { Sticky }
  public enum StartCommandFlags { }
  public class Bundle { }
  public interface IBinder { }

  public static class SystemClock
  {
    public static long ElapsedRealtime() { return Environment.TickCount64; }
  }
}

namespace Android.Util
{
  public static class Log
  {
    public static void Info(string tag, string msg) { Console.WriteLine(tag + ": " + msg); }
  }
}

namespace Android.Net
{
  public class Uri
  {
    string uriString;
    public static Uri Parse(string uriString) { return new Uri { uriString = uriString }; }
    public override string ToString() { return uriString; }
  }
}

namespace Android.Provider
{
  public static class Settings
  {
    public static class Secure
    {
      public const string AndroidId = "android_id";
      /// <summary>
      /// Any setting name gives the same fixed text here; on Android the value depends on the name
      /// asked for.
      /// </summary>
      public static string GetString(ContentResolver resolver, string name) { return "3f6c2a9e51b8d704"; }
    }
  }
}

namespace Android.Graphics
{
  public class Bitmap { internal byte[] Bytes; }

  public static class BitmapFactory
  {
    public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
    {
      return new Bitmap { Bytes = new ArraySegment<byte>(data, offset, length).ToArray() };
    }
  }
}

namespace Android.Widget
{
  public class RemoteViews
  {
    internal readonly Dictionary<int, object> Views = new Dictionary<int, object>();
    public readonly int LayoutId;
    public RemoteViews(string packageName, int layoutId) { LayoutId = layoutId; }
    public void SetTextViewText(int viewId, string text) { Views[viewId] = text; }
    public void SetImageViewBitmap(int viewId, Bitmap bitmap) { Views[viewId] = bitmap; }
  }
}
