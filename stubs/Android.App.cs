// Stand-in for Android's API (Mono.Android): only what the app and its host call, doing what a phone does.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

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
    public Res.AssetManager Assets { get { return new Res.AssetManager(); } }

    public Java.IO.File CacheDir
    {
      get { return new Java.IO.File { AbsolutePath = Directory.CreateDirectory(Path.Combine(DataDir, "cache")).FullName }; }
    }

    public object GetSystemService(string name)
    {
      var app = (Application) Application.Context;
      // Any name but the alarm service gives the notification manager here, where Android gives
      // null for a name that is not a system service.
      return name == AlarmService ? (object) app.Alarm : app.Notifier;
    }

    public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
    {
      return new SharedPreferences { Dir = Directory.CreateDirectory(Path.Combine(DataDir, "shared_prefs", name)).FullName };
    }

    public void StartActivity(Intent intent)
    {
      // The activity is built and its OnCreate runs before StartActivity returns, unlike Android,
      // which starts activities later.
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
    public readonly string Action;
    internal readonly Type Component;
    public string DataString;

    public Intent(string action) { Action = action; }
    public Intent(Context packageContext, Type type) { Component = type; }
    public Intent AddFlags(ActivityFlags flags) { return this; }
    public Intent SetData(Android.Net.Uri data) { DataString = data.ToString(); return this; }
  }

  public enum ActivityFlags { ClearTask, SingleTop }

  public abstract class BroadcastReceiver
  {
    public abstract void OnReceive(Context context, Intent intent);
  }

  public class BroadcastReceiverAttribute : Attribute { }
  public class ContentResolver { }

  public enum FileCreationMode { Private }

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

  class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
  {
    internal string Dir;

    public string GetString(string key, string defValue)
    {
      var fn = Path.Combine(Dir, key);
      return File.Exists(fn) ? File.ReadAllText(fn) : defValue;
    }

    public ISharedPreferencesEditor Edit() { return this; }
    /// <summary>
    /// PutString writes the file at once and Edit hands back the same object, so Apply does
    /// nothing; on Android, edits take effect only when applied or committed.
    /// </summary>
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

namespace Android.App
{
  public class Application : Context
  {
    static Application current;
    internal readonly AlarmManager Alarm = new AlarmManager();
    internal readonly NotificationManager Notifier = new NotificationManager();
    internal Activity Showing;

    public Application(IntPtr javaReference, JniHandleOwnership transfer) { current = this; }
    public static Context Context { get { return current; } }
    public virtual void OnCreate() { }
  }

  public class Activity : Context
  {
    public Intent Intent;
    internal View ContentView;
    protected virtual void OnCreate(Bundle savedInstanceState) { }
    public void SetContentView(View view) { ContentView = view; }
    internal void Create() { OnCreate(null); }
  }

  public abstract class Service : Context
  {
    public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) { return StartCommandResult.Sticky; }
    public abstract IBinder OnBind(Intent intent);
    public void StopSelf(int startId) { }
  }

  public class ApplicationAttribute : Attribute { public bool Debuggable, HardwareAccelerated; }
  public class ActivityAttribute : Attribute { public bool MainLauncher; }
  public class ServiceAttribute : Attribute { }
  public class IntentFilterAttribute : Attribute { public IntentFilterAttribute(string[] actions) { } }

  public class PendingIntent
  {
    Action send;

    public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
    {
      // Request codes and flags are ignored, so a OneShot intent can be sent again here, unlike
      // Android.
      return new PendingIntent { send = () => context.StartService(intent) };
    }

    public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
    {
      return new PendingIntent { send = () => context.StartActivity(intent) };
    }

    public void Send() { send(); }
  }

  public enum PendingIntentFlags { OneShot }

  public class AlarmManager
  {
    public const long IntervalHour = 3600000;
    internal long Interval;
    internal PendingIntent Operation;

    public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
    {
      // The alarm is only recorded and never fires here; on Android it would send the operation at
      // the trigger time and then every interval.
      Interval = intervalMillis;
      Operation = operation;
    }
  }

  public enum AlarmType { ElapsedRealtimeWakeup }

  public class Notification
  {
    internal string Title, Text;
    public PendingIntent ContentIntent;
    public RemoteViews ContentView, BigContentView;
    public NotificationFlags Flags;

    public class Builder
    {
      readonly Notification notification = new Notification();

      public Builder(Context context) { }
      public Builder SetAutoCancel(bool autoCancel) { return this; }
      public Builder SetContentTitle(string title) { notification.Title = title; return this; }
      public Builder SetContentText(string text) { notification.Text = text; return this; }
      public Builder SetSmallIcon(int icon) { return this; }
      public Builder SetVisibility(NotificationVisibility visibility) { return this; }
      public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
      public Builder SetStyle(Style style) { return this; }
      public Builder SetCustomContentView(RemoteViews views) { notification.ContentView = views; return this; }
      public Builder SetCustomBigContentView(RemoteViews views) { notification.BigContentView = views; return this; }
      public Notification Build() { return notification; }
    }

    public abstract class Style { }
    public class DecoratedCustomViewStyle : Style { }
  }

  public enum NotificationFlags { AutoCancel }
  public enum NotificationVisibility { Public }

  public class NotificationManager
  {
    internal readonly Dictionary<int, Notification> Posted = new Dictionary<int, Notification>();
    public void Notify(int id, Notification notification) { Posted[id] = notification; }
  }
}

namespace Android.Runtime
{
  public enum JniHandleOwnership { DoNotTransfer }
}

namespace Java.IO
{
  public class File { public string AbsolutePath; }
}

namespace Java.Lang { }
namespace Java.Interop { }
namespace Android.Content.PM { }
namespace Android.Gms.Ads { }
namespace Android.Views.InputMethods { }
