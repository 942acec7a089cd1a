// Stand-in for Android's API (Mono.Android) on a machine with no Android: see stubs/Android.App.cs.
using System.IO;
using System.Net;
using Android.Content;
using Android.Views;

namespace Android.Webkit
{
  public class WebView : View
  {
    WebViewClient client = new WebViewClient();

    public WebView(Context context) : base(context) { }
    internal string Shown { get; private set; }
    public void SetWebViewClient(WebViewClient client) { this.client = client; }
    public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) { Shown = data; }

    public void LoadUrl(string url)
    {
      var response = Request(url, true);
      if (response != null)
        using (var reader = new StreamReader(response.Data))
          Shown = reader.ReadToEnd();
    }

    // A page or a page's resource: from the client if it answers, else from the network.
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
    public string MimeType { get; set; }
    public Stream Data { get; private set; }
  }

  public class WebResourceError { }
}

namespace Android.Views
{
  public class View
  {
    public View(Context context) { }
  }
}

namespace Android.Views.InputMethods { }
