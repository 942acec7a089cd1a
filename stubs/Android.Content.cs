// Stand-in for Android's API (Mono.Android) on a machine with no Android: see stubs/Android.App.cs.
using System;
using System.IO;
using Android.App;
using Android.Content.Res;

namespace Android.Content
{
  public abstract class Context
  {
    public const string AlarmService = "alarm";
    public const string NotificationService = "notification";
    internal static readonly string DataDir = Path.Combine(Path.GetTempPath(), "com.dorronex.hostess");

    public Context ApplicationContext { get { return Application.Context; } }
    public string PackageName { get { return "com.dorronex.hostess"; } }
    public ContentResolver ContentResolver { get { return new ContentResolver(); } }
    public AssetManager Assets { get { return new AssetManager(); } }

    public Java.IO.File CacheDir
    {
      get { return new Java.IO.File(Directory.CreateDirectory(Path.Combine(DataDir, "cache")).FullName); }
    }

    public object GetSystemService(string name)
    {
      var app = (Application) Application.Context;
      return name == AlarmService ? (object) app.Alarm : app.Notifier;
    }

    public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
    {
      return new SharedPreferences { Dir = Directory.CreateDirectory(Path.Combine(DataDir, "shared_prefs", name)).FullName };
    }

    public void StartActivity(Intent intent)
    {
      var activity = (Activity) Activator.CreateInstance(intent.Component);
      activity.Intent = intent;
      ((Application) Application.Context).Showing = activity;
      activity.Create();
    }

    public void StartService(Intent intent)
    {
      ((Service) Activator.CreateInstance(intent.Component)).OnStartCommand(intent, 0, 1);
    }
  }

  public class Intent
  {
    public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";

    public Intent(string action) { Action = action; }
    public Intent(Context packageContext, Type type) { Component = type; }
    public string Action { get; private set; }
    internal Type Component { get; private set; }
    public Android.Net.Uri Data { get; private set; }
    public string DataString { get { return Data == null ? null : Data.ToString(); } }
    public Intent AddFlags(ActivityFlags flags) { return this; }
    public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
  }

  [Flags]
  public enum ActivityFlags { ClearTask = 32768, SingleTop = 536870912 }

  public abstract class BroadcastReceiver
  {
    public abstract void OnReceive(Context context, Intent intent);
  }

  public class BroadcastReceiverAttribute : Attribute { }

  public class ContentResolver { }

  public enum FileCreationMode { Private = 0 }

  public interface ISharedPreferences
  {
    string GetString(string key, string defValue);
    ISharedPreferencesEditor Edit();
  }

  public interface ISharedPreferencesEditor
  {
    ISharedPreferencesEditor PutString(string key, string value);
    void Apply();
  }

  // A file a key, written at once.
  class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
  {
    internal string Dir;

    public string GetString(string key, string defValue)
    {
      var fn = Path.Combine(Dir, key);
      return File.Exists(fn) ? File.ReadAllText(fn) : defValue;
    }

    public ISharedPreferencesEditor Edit() { return this; }
    public ISharedPreferencesEditor PutString(string key, string value) { File.WriteAllText(Path.Combine(Dir, key), value); return this; }
    public void Apply() { }
  }
}

namespace Android.Content.Res
{
  public class AssetManager
  {
    public Stream Open(string fileName) { return File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName)); }
  }
}

namespace Android.Content.PM { }
