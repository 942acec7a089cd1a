// The host: plays the phone's part for the app, as a phone starts it.
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Webkit;
using com.dorronex;

static class Program
{
  static void Main(string[] args)
  {
    MainApp.AppUrl = args[0];
    var app = new MainApp(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
    app.OnCreate();
    app.StartActivity(new Intent(app, typeof (TilesActivity)));
    var webView = (WebView) app.Showing.ContentView;
    Console.WriteLine("Main screen:\n" + webView.Shown);
    foreach (var url in args.Skip(1))
    {
      var response = webView.Request(url);
      Console.WriteLine(url + ": " + (response == null ? "no answer" : response.MimeType + "\n" + new StreamReader(response.Data).ReadToEnd()));
    }
  }
}
