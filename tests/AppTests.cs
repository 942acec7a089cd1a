/*
 * Runs MainApp against a local HttpListener that answers from the pages table with status 200, or
 * 404 for other paths, and keeps every request it receives. Each test boots the app afresh through
 * Boot, which wipes the app's data directory and points AppUrl at the listener. The test then
 * drives the app as the host program does: showing TilesActivity, requesting URLs through its
 * WebView, firing the alarm and sending notification intents. Changing a page after a first
 * request shows whether the next answer came from the network or from the cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Webkit;
using com.dorronex;
using com.dorronex.Notifications;
using Xunit;

namespace Tests
{
  public class AppTests : IDisposable
  {
    /// <summary>
    /// Static and incremented once per instance, so each test object gets its own address; if
    /// Random gives 25000, the first instance listens on port 25000 and the next on 25001.
    /// </summary>
    static int port = new Random().Next(20000, 32000);
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, string> pages = new Dictionary<string, string>();
    readonly List<HttpListenerRequest> requests = new List<HttpListenerRequest>();
    readonly string url = "http://127.0.0.1:" + port++ + "/";

    public AppTests()
    {
      pages["/Data/GetNotify"] = "{url:'',title:'Акция',preview:'" + url + "p',nextdays:2}";
      pages["/Data/GetWordpressComments"] = "{ID:42,url:'" + url + "c',title:'Ответ',preview:'" + url + "p'}";
      pages["/p"] = "picture";
      pages["/c"] = "comment";
      listener.Prefixes.Add(url);
      listener.Start();
      new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
      try
      {
        // GetContext throws once Dispose closes the listener, and the empty catch below ends the
        // loop that way.
        while (true)
        {
          var context = listener.GetContext();
          requests.Add(context.Request);
          string page;
          context.Response.StatusCode = pages.TryGetValue(context.Request.Url.AbsolutePath, out page) ? 200 : 404;
          context.Response.ContentType = "text/plain; charset=utf-8";
          // On a 404, page is null, which StreamWriter writes as nothing, so the body is empty.
          using (var writer = new StreamWriter(context.Response.OutputStream)) writer.Write(page);
        }
      }
      catch (Exception)
      {
      }
    }

    public void Dispose()
    {
      listener.Close();
    }

    MainApp Boot(string appPath)
    {
      // Deleting DataDir removes cached files and saved preferences left by an earlier test;
      // AppUrl and AppHost are static, so both are reset too.
      if (Directory.Exists(Context.DataDir)) Directory.Delete(Context.DataDir, true);
      MainApp.AppUrl = url + appPath;
      MainApp.AppHost = "";
      var app = new MainApp(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
      app.OnCreate();
      return app;
    }

    WebView Start(string appPath)
    {
      var app = Boot(appPath);
      app.StartActivity(new Intent(app, typeof (TilesActivity)));
      return (WebView) app.Showing.ContentView;
    }

    string Get(WebView screen, string path)
    {
      var response = screen.Request(url + path);
      if (response == null) return null;
      return response.MimeType + " " + new StreamReader(response.Data).ReadToEnd();
    }

    static Dictionary<int, Notification> Fire()
    {
      // Throws if nothing set the alarm's operation. The dictionary returned is the app's own
      // Posted, so clearing it clears what the app has posted.
      MainApp.Instance.Alarm.Operation.Send();
      return MainApp.Instance.Notifier.Posted;
    }

    [Fact]
    public void MainScreenShowsTheAppPage()
    {
      pages["/Data/GetWordpress"] = "main";
      Assert.Equal("main", Start("Data/GetWordpress?a=1").Shown);
    }

    [Fact]
    public void MainScreenShowsTheErrorPageWhenNoServerAnswers()
    {
      // Closing the listener first makes every request fail, so the app shows its error page.
      Dispose();
      var shown = Start("Data/GetWordpress?a=1&b=2").Shown;
      Assert.Contains("\"refresh1\" content=\"10\">\n<style>#img{display:none}#a{};", shown);
      Assert.Contains("Data/GetWordpress?a=1&amp;b=2<br>", shown);
    }

    [Fact]
    public void WpContentIsDownloadedOnceWithTheAppsUserAgentThenComesFromTheCache()
    {
      pages["/wp-content/a.css"] = "a";
      var screen = Start("Data/GetWordpress");
      Assert.Equal("text/plain a", Get(screen, "wp-content/a.css"));
      pages["/wp-content/a.css"] = "b";
      Assert.Equal("text/plain a", Get(screen, "wp-content/a.css"));
      Assert.Equal("Android; Standin Phone; N (7.0)", requests.Last().UserAgent);
    }

    [Fact]
    public void PostsAndTheAppHostOutsideWordPressAreDownloadedAfreshElseTakenFromTheCache()
    {
      var screen = Start("Data/GetApp");
      foreach (var path in new[] { "wall.getById", "a" })
      {
        pages["/" + path] = "1";
        Assert.Equal("text/plain 1", Get(screen, path));
        pages["/" + path] = "2";
        Assert.Equal("text/plain 2", Get(screen, path));
        pages.Remove("/" + path);
        Assert.Equal("text/plain 2", Get(screen, path));
        // The loop runs twice: wall.getById with AppHost empty, then a with AppHost set to the
        // listener's address.
        MainApp.AppHost = "127.0.0.1";
      }
      MainApp.AppUrl += "GetWordpress";
      // Page /a was removed, so WebClient gets a 404, throws a WebException and Request returns
      // null: once AppUrl ends in GetWordpress, the cached copy is not used.
      Assert.Null(Get(screen, "a"));
    }

    [Fact]
    public void ConfigComesFromTheCachedFileWhenItExists()
    {
      pages["/data/getconfig"] = "net";
      var screen = Start("Data/GetWordpress");
      Assert.Equal("text/plain; charset=utf-8 net", Get(screen, "data/getconfig"));
      File.WriteAllText(Path.Combine(MainApp.Instance.CacheDir.AbsolutePath, "Config"), "{}");
      Assert.Equal("application/json {}", Get(screen, "data/getconfig"));
    }

    [Fact]
    public void TheAlarmPostsTheAnnouncementAndTheCommentOnceAndATapOpensIt()
    {
      Start("Data/GetWordpress");
      var posted = Fire();
      Assert.Equal("Акция", posted[1].Title);
      var comment = posted[42];
      Assert.Equal("Хозяюшка. Советы на каждый день", comment.Text);
      Assert.Equal(Resource.Layout.NotificationView, comment.ContentView.LayoutId);
      Assert.Equal("Ответ", comment.ContentView.Views[Resource.Id.notification_text]);
      Assert.Equal("picture", Encoding.UTF8.GetString(((Bitmap) comment.ContentView.Views[Resource.Id.notification_image]).Bytes));
      // Exactly two requests carry the aid query parameter with the fixed id that Secure.GetString
      // returns.
      Assert.Equal(2, requests.Count(r => r.QueryString["aid"] == "3f6c2a9e51b8d704"));
      comment.ContentIntent.Send();
      Assert.Equal("comment", ((WebView) MainApp.Instance.Showing.ContentView).Shown);
      posted.Clear();
      requests.Clear();
      // A second alarm posts nothing and makes a single request.
      Assert.Empty(Fire());
      Assert.Single(requests);
    }

    [Fact]
    public void BootSchedulesTheServiceAgainInWordPressAppsOnly()
    {
      new BootReceiver().OnReceive(Boot("Data/GetApp"), new Intent(Intent.ActionBootCompleted));
      Assert.Null(MainApp.Instance.Alarm.Operation);
      new BootReceiver().OnReceive(Boot("Data/GetWordpress"), new Intent(Intent.ActionBootCompleted));
      Assert.Equal(3600000, MainApp.Instance.Alarm.Interval);
      Assert.Equal(2, Fire().Count);
    }

    [Fact]
    public void AnEmptyAnnouncementPostsNothingAndOlderAndroidGetsTheCommentsViewsOnTheNotification()
    {
      pages["/Data/GetNotify"] = "";
      Build.VERSION.SdkInt = BuildVersionCodes.Lollipop;
      Start("Data/GetWordpress");
      var posted = Fire();
      // SdkInt is a static field shared by all tests, so it is restored before any assertion can
      // fail.
      Build.VERSION.SdkInt = BuildVersionCodes.N;
      Assert.Equal(new[] { 42 }, posted.Keys);
      Assert.NotNull(posted[42].BigContentView);
      Assert.Same(posted[42].BigContentView, posted[42].ContentView);
    }
  }
}
