// Stand-in for Android's API (Mono.Android) on a machine with no Android: only what the app and its host
// call, doing what a phone does. Its state (alarms, notifications, the activity showing) belongs to the
// Application instance; the app's data folder (cache, preferences) lies under the system temp folder.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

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
    public Intent Intent { get; set; }
    internal View ContentView { get; private set; }
    protected virtual void OnCreate(Bundle savedInstanceState) { }
    public void SetContentView(View view) { ContentView = view; }
    internal void Create() { OnCreate(null); }
  }

  public abstract class Service : Context
  {
    public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) { return StartCommandResult.Sticky; }
    public abstract IBinder OnBind(Intent intent);
  }

  public class ApplicationAttribute : Attribute
  {
    public bool Debuggable { get; set; }
    public bool HardwareAccelerated { get; set; }
  }

  public class ActivityAttribute : Attribute
  {
    public bool MainLauncher { get; set; }
  }

  public class ServiceAttribute : Attribute { }

  public class IntentFilterAttribute : Attribute
  {
    public IntentFilterAttribute(string[] actions) { }
  }

  public class PendingIntent
  {
    Context context;
    Intent intent;
    bool service;

    public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
    {
      return new PendingIntent { context = context, intent = intent, service = true };
    }

    public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
    {
      return new PendingIntent { context = context, intent = intent };
    }

    public void Send()
    {
      if (service) context.StartService(intent);
      else context.StartActivity(intent);
    }
  }

  public enum PendingIntentFlags { OneShot = 1073741824 }

  public class AlarmManager
  {
    internal long Interval;
    internal PendingIntent Operation;

    public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
    {
      Interval = intervalMillis;
      Operation = operation;
    }
  }

  public enum AlarmType { ElapsedRealtimeWakeup = 2 }

  public class Notification
  {
    internal string Title, Text;
    public PendingIntent ContentIntent { get; set; }
    public RemoteViews ContentView { get; set; }
    public RemoteViews BigContentView { get; set; }
    public NotificationFlags Flags { get; set; }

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

  [Flags]
  public enum NotificationFlags { AutoCancel = 16 }

  public enum NotificationVisibility { Public = 1 }

  public class NotificationManager
  {
    internal readonly Dictionary<int, Notification> Posted = new Dictionary<int, Notification>();
    public void Notify(int id, Notification notification) { Posted[id] = notification; }
  }
}

namespace Android.Runtime
{
  public enum JniHandleOwnership { DoNotTransfer = 0 }
}

namespace Java.IO
{
  public class File
  {
    public File(string path) { AbsolutePath = path; }
    public string AbsolutePath { get; private set; }
  }
}

namespace Java.Lang { }
namespace Java.Interop { }
namespace Android.Gms.Ads { }
