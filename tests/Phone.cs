using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Android.Content;
using Android.Runtime;
using Android.Webkit;
using com.dorronex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
  // The phone's part, as the host program plays it, against a server on 127.0.0.1 that answers a path
  // with its entry in Pages as text (else 404) and keeps each request.
  public class Phone : IDisposable
  {
    static int port = new Random().Next(20000, 60000);
    readonly HttpListener listener = new HttpListener();
    protected readonly Dictionary<string, string> Pages = new Dictionary<string, string>();
    protected readonly List<HttpListenerRequest> Requests = new List<HttpListenerRequest>();
    protected readonly string Url = "http://127.0.0.1:" + port++ + "/";

    public Phone()
    {
      listener.Prefixes.Add(Url);
      listener.Start();
      new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
      try
      {
        while (true)
        {
          var context = listener.GetContext();
          Requests.Add(context.Request);
          string page;
          context.Response.ContentType = "text/plain; charset=utf-8";
          if (Pages.TryGetValue(context.Request.Url.AbsolutePath, out page))
            context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(page), 0, Encoding.UTF8.GetByteCount(page));
          else context.Response.StatusCode = 404;
          context.Response.Close();
        }
      }
      catch (Exception)
      {
      }
    }

    // A fresh start of the app, on a clean data folder.
    protected static MainApp Boot(string appUrl)
    {
      if (Directory.Exists(Context.DataDir)) Directory.Delete(Context.DataDir, true);
      MainApp.AppUrl = appUrl;
      var app = new MainApp(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
      app.OnCreate();
      return app;
    }

    protected WebView Start(string appPath, string dataPath = null)
    {
      var app = Boot(Url + appPath);
      var intent = new Intent(app, typeof (TilesActivity));
      if (dataPath != null) intent.SetData(Android.Net.Uri.Parse(Url + dataPath));
      app.StartActivity(intent);
      return (WebView) app.Showing.ContentView;
    }

    protected string Get(WebView screen, string path)
    {
      var response = screen.Request(Url + path);
      if (response == null) return null;
      using (var reader = new StreamReader(response.Data)) return response.MimeType + " " + reader.ReadToEnd();
    }

    public void Dispose()
    {
      listener.Close();
    }
  }
}
