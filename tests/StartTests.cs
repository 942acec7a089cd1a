using Xunit;

namespace Tests
{
  public class StartTests : Phone
  {
    [Fact]
    public void MainScreenShowsTheAppPageOrTheUrlOfItsIntent()
    {
      Pages["/Data/GetWordpress"] = "main";
      Pages["/news"] = "news";
      Assert.Equal("main", Start("Data/GetWordpress?appname=hostess").Shown);
      Assert.Equal("news", Start("Data/GetWordpress", "news").Shown);
    }

    [Fact]
    public void MainScreenShowsTheErrorPageWhenNoServerAnswers()
    {
      Dispose();
      var shown = Start("Data/GetWordpress?appname=hostess&a=1").Shown;
      Assert.Contains("Data/GetWordpress?appname=hostess&amp;a=1", shown);
      Assert.Contains("refresh1", shown);
      Assert.Contains("#a{}", shown);
      Assert.Contains("#img{display:none}", shown);
    }
  }
}
