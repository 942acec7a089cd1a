/*
 * Polls the app's server for notifications in the background. SetService arms an hourly wake-up
 * alarm that starts NotificationsService, and BootReceiver arms it again after a reboot. Each
 * start of the service makes up to two requests, each built from MainApp.AppUrl plus the device's
 * aid. One asks for a general notice, limited by a saved next date; the other asks for the latest
 * comment, skipped when its saved ID is unchanged. Both pass their JSON fields to CreateNotify,
 * which downloads the preview image and posts a notification that reopens TilesActivity on the
 * given URL. All of this runs only while MainApp.IsWpApp is true.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using System.Net;
using Android.Widget;
using Newtonsoft.Json.Linq;
using Java.Interop;

namespace com.dorronex.Notifications
{
  [Service]
  public class NotificationsService : Service
  {
    /// <summary>
    /// The PendingIntent always names the same component with request code 0 and no extras, so
    /// repeated calls from boot and from every TilesActivity launch replace the existing alarm
    /// rather than adding another. The first run is due at once and then about hourly, and
    /// ElapsedRealtimeWakeup wakes the device for it.
    /// </summary>
    public static void SetService(Context context)
    {
      if (!MainApp.IsWpApp) return;
      var intent = new Intent(context, typeof (NotificationsService));
      var pintent = PendingIntent.GetService(context, 0, intent, 0);
      var alarm = (AlarmManager) context.GetSystemService(AlarmService);
      alarm.SetRepeating(AlarmType.ElapsedRealtimeWakeup, SystemClock.ElapsedRealtime(), AlarmManager.IntervalHour, pintent);
    }

    public override StartCommandResult OnStartCommand(Intent i, StartCommandFlags flags, int startId)
    {
      if (MainApp.IsWpApp)
        try
        {
          // The notice request is throttled: it runs only once the current time is past the date
          // saved under nextDate, which the server's nextdays value pushes forward.
          if (DateTime.Now > ApplSettings.GetDateTime("nextDate"))
          {
            using (var wc = new WebClient())
            {
              wc.Headers.Add(HttpRequestHeader.UserAgent, MainApp.GetUserAgentString());
              var notifyUrl = MainApp.AppUrl.Replace("GetWordpress", "GetNotify");
              // With the initial AppUrl this gives .../Data/GetNotify?appname=hostess&aid=<Android
              // ID>; a URL without a query would get ?aid= instead.
              notifyUrl = notifyUrl.Contains("?") ? notifyUrl + "&aid=" + TilesActivity.GetAid(ApplicationContext) : notifyUrl + "?aid=" +
                                                                                                  TilesActivity.GetAid(
                                                                                                    ApplicationContext);
              var response = wc.DownloadString(notifyUrl);
              if (!string.IsNullOrWhiteSpace(response))
              {
                var jnotify = JObject.Parse(response);
                if (jnotify["url"] != null)
                {
                  var url = jnotify["url"].ToString();
                  var title = jnotify["title"].ToString();
                  var preview = jnotify["preview"].ToString();
                  CreateNotify(title, url, preview, wc);
                }
                if (jnotify["nextdays"] != null)
                {
                  // With nextdays 3 the next notice check is allowed three days from now; a value
                  // that isn't an integer throws and ends the whole pass in the catch below, so
                  // the comments request is skipped too.
                  var nextdate = DateTime.Now.AddDays(Int32.Parse(jnotify["nextdays"].ToString()));
                  ApplSettings.SaveDateTime("nextDate", nextdate);
                }
              }
            }
          }

          // Unlike the notice, the comments request runs on every start of the service.
          using (var wc = new WebClient())
          {
            wc.Headers.Add(HttpRequestHeader.UserAgent, MainApp.GetUserAgentString());
            var commentsUrl = MainApp.AppUrl.Replace("GetWordpress", "GetWordpressComments");
            commentsUrl = commentsUrl.Contains("?") ? commentsUrl + "&aid=" + TilesActivity.GetAid(ApplicationContext) : commentsUrl + "?aid=" +
                                                                                                TilesActivity.GetAid(
                                                                                                  ApplicationContext);
            var response = wc.DownloadString(commentsUrl);
            if (!string.IsNullOrWhiteSpace(response))
            {
              var jnotify = JObject.Parse(response);
              if (jnotify["url"] != null)
              {
                var id = jnotify["ID"].ToString();
                // Only an ID different from the one stored under lastId (default "0") is posted,
                // and that ID becomes the notification id, so each new comment gets its own
                // notification while the notice always reuses id 1.
                if (id != ApplSettings.GetData("lastId", "0"))
                {
                  var url = jnotify["url"].ToString();
                  var title = jnotify["title"].ToString();
                  var preview = jnotify["preview"].ToString();
                  CreateNotify(title, url, preview, wc, Int32.Parse(id));
                  // Saved only after CreateNotify returns, so if the image download or posting
                  // throws, the same comment is tried again on the next start.
                  ApplSettings.SaveData("lastId", id);
                }
              }
            }
          }
        }
        catch (Exception)
        {
        }
      // Reached whether the work succeeded or threw; the service stops after one pass, and the
      // next alarm starts it again.
      StopSelf(startId);
      return StartCommandResult.Sticky;
    }

    /// <summary>
    /// Takes the caller's WebClient, so the preview image is fetched with the same User-Agent
    /// header as the JSON request.
    /// </summary>
    private static void CreateNotify(string title, string url, string preview, WebClient wc, int id = 1)
    {
      var builder = new Notification.Builder(Application.Context).SetAutoCancel(true)
        .SetContentTitle(title)
        .SetContentText("Хозяюшка. Советы на каждый день")
        .SetSmallIcon(Resource.Drawable.Icon);
      if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
      {
        builder.SetVisibility(NotificationVisibility.Public);
      }
      // Tapping opens TilesActivity with the post URL as intent data, which its OnCreate loads in
      // place of AppUrl.
      var notificationIntent = new Intent(Application.Context, typeof (TilesActivity));
      notificationIntent.AddFlags(ActivityFlags.SingleTop);
      notificationIntent.AddFlags(ActivityFlags.ClearTask);
      notificationIntent.SetData(Android.Net.Uri.Parse(url));
      var contentIntent = PendingIntent.GetActivity(Application.Context, 0, notificationIntent, PendingIntentFlags.OneShot);
      builder.SetContentIntent(contentIntent);
      var bytes = wc.DownloadData(preview);
      var bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
      var views = new RemoteViews(Application.Context.PackageName, Resource.Layout.NotificationView);
      views.SetTextViewText(Resource.Id.notification_text, title);
      views.SetImageViewBitmap(Resource.Id.notification_image, bitmap);
      // From Android N the custom layout goes through DecoratedCustomViewStyle; older versions get
      // it assigned to the built notification below, with the expanded view only from JellyBean,
      // where BigContentView exists.
      if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
      {
        builder.SetStyle(new Notification.DecoratedCustomViewStyle())
          .SetCustomContentView(views).SetCustomBigContentView(views);
      }
      var notification = builder.Build();
      if (Build.VERSION.SdkInt < BuildVersionCodes.N)
      {
        notification.ContentView = views;
        if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
        {
          notification.BigContentView = views;
        }
      }
      notification.Flags |= NotificationFlags.AutoCancel;
      var notificationMgr = (NotificationManager) Application.Context.GetSystemService(Context.NotificationService);
      notificationMgr.Notify(id, notification);
    }

    /// <summary>
    /// Returning null makes this a started-only service that nothing can bind to.
    /// </summary>
    public override IBinder OnBind(Intent intent)
    {
      return null;
    }
  }

  /// <summary>
  /// Alarms set with AlarmManager are cleared by a reboot, so the hourly check is armed again once
  /// boot completes.
  /// </summary>
  [BroadcastReceiver]
  [IntentFilter(new[] {Intent.ActionBootCompleted})]
  internal class BootReceiver : BroadcastReceiver
  {
    public override void OnReceive(Context context, Intent intent)
    {
      if (intent.Action == Intent.ActionBootCompleted)
      {
        NotificationsService.SetService(context);
      }
    }
  }
}
