using System.IO;
using System.Linq;
using com.dorronex;
using Xunit;

namespace Tests
{
  public class CacheTests : Phone
  {
    [Fact]
    public void WpContentIsDownloadedOnceWithTheAppsUserAgentThenComesFromTheCache()
    {
      Pages["/wp-content/a.css"] = "old";
      var screen = Start("Data/GetWordpress");
      Assert.Equal("text/plain old", Get(screen, "wp-content/a.css"));
      Pages["/wp-content/a.css"] = "new";
      Dispose();
      Assert.Equal("text/plain old", Get(screen, "wp-content/a.css"));
      Assert.Equal("Android; Standin Phone; N (7.0)", Requests.Last().UserAgent);
    }

    [Fact]
    public void PostsAreDownloadedAfreshAndFallBackToTheLastCopy()
    {
      var screen = Start("Data/GetWordpress");
      Pages["/wall.getById"] = "1";
      Assert.Equal("text/plain 1", Get(screen, "wall.getById?posts=1"));
      Pages["/wall.getById"] = "2";
      Assert.Equal("text/plain 2", Get(screen, "wall.getById?posts=1"));
      Pages.Clear();
      Assert.Equal("text/plain 2", Get(screen, "wall.getById?posts=1"));
    }

    [Fact]
    public void ConfigComesFromTheCachedFileWhenItExists()
    {
      Pages["/data/getconfig"] = "net";
      var screen = Start("Data/GetWordpress");
      Assert.Equal("text/plain; charset=utf-8 net", Get(screen, "data/getconfig"));
      File.WriteAllText(Path.Combine(MainApp.Instance.CacheDir.AbsolutePath, "Config"), "{}");
      Assert.Equal("application/json {}", Get(screen, "data/getconfig"));
    }

    [Fact]
    public void AppHostIsRecachedOutsideWordPressAppsOnly()
    {
      MainApp.AppHost = "127.0.0.1";
      var screen = Start("Data/GetApp");
      Pages["/a"] = "1";
      Assert.Equal("text/plain 1", Get(screen, "a"));
      Pages["/a"] = "2";
      Assert.Equal("text/plain 2", Get(screen, "a"));
      Pages.Clear();
      Assert.Equal("text/plain 2", Get(screen, "a"));
      screen = Start("Data/GetWordpress");
      Pages["/a"] = "3";
      Assert.Equal("text/plain; charset=utf-8 3", Get(screen, "a"));
      Pages.Clear();
      Assert.Null(Get(screen, "a"));
      MainApp.AppHost = "";
    }
  }
}
