// Stand-in for Android's API (Mono.Android) on a machine with no Android: see stubs/Android.App.cs.
// Build describes a stand-in device; SdkInt can be set to run the code for older Android.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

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

  public class Bundle { }

  public interface IBinder { }

  public enum StartCommandResult { Sticky = 1 }

  public enum StartCommandFlags { }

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
      public static string GetString(ContentResolver resolver, string name) { return name == AndroidId ? "3f6c2a9e51b8d704" : null; }
    }
  }
}

namespace Android.Graphics
{
  public class Bitmap
  {
    internal byte[] Bytes;
  }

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
    public RemoteViews(string packageName, int layoutId) { LayoutId = layoutId; }
    public int LayoutId { get; private set; }
    public void SetTextViewText(int viewId, string text) { Views[viewId] = text; }
    public void SetImageViewBitmap(int viewId, Bitmap bitmap) { Views[viewId] = bitmap; }
  }
}
