// The host: plays the phone, starting the app and handing it a phone's events.
using System;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Webkit;
using com.dorronex;
using com.dorronex.Notifications;

static class Program
{
  static void Main(string[] args)
  {
    // args[0] is the app's URL; each further argument is requested through the screen, and a null
    // response prints as "-".
    MainApp.AppUrl = args[0];
    var app = new MainApp(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
    app.OnCreate();
    app.StartActivity(new Intent(app, typeof (TilesActivity)));
    var screen = (WebView) app.Showing.ContentView;
    Console.WriteLine(screen.Shown);
    foreach (var url in args.Skip(1))
    {
      var response = screen.Request(url);
      Console.WriteLine(url + ": " + (response == null ? "-" : response.MimeType + "\n" + new StreamReader(response.Data).ReadToEnd()));
    }
    // Stops when no alarm was set; otherwise Send runs the alarm's operation once, as if it had
    // gone off.
    if (app.Alarm.Operation == null) return;
    app.Alarm.Operation.Send();
    foreach (var posted in app.Notifier.Posted)
      Console.WriteLine("Notification " + posted.Key + ": " + posted.Value.Title + " / " + posted.Value.Text);
    if (app.Notifier.Posted.Count == 0) return;
    // Sending the content intent of the final entry in Posted acts as a tap on that notification.
    app.Notifier.Posted.Last().Value.ContentIntent.Send();
    Console.WriteLine("Tapped:\n" + ((WebView) app.Showing.ContentView).Shown);
    // A new MainApp plus the boot broadcast acts as a restart; Interval stays 0 unless
    // SetRepeating ran.
    app = new MainApp(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
    new BootReceiver().OnReceive(app, new Intent(Intent.ActionBootCompleted));
    Console.WriteLine("Rebooted, alarm every " + app.Alarm.Interval + " ms");
  }
}
