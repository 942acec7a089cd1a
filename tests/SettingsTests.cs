using System;
using System.IO;
using Android.Content;
using Android.Runtime;
using com.dorronex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
  public class SettingsTests
  {
    [Fact]
    public void DateReadsBackTheSameAndIsMinValueWhenNeverSaved()
    {
      if (Directory.Exists(Context.DataDir)) Directory.Delete(Context.DataDir, true);
      new MainApp(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
      Assert.Equal(DateTime.MinValue, ApplSettings.GetDateTime("nextDate"));
      var date = DateTime.Now.AddDays(3);
      ApplSettings.SaveDateTime("nextDate", date);
      Assert.Equal(date, ApplSettings.GetDateTime("nextDate"));
    }
  }
}
