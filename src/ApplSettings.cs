using System;
using Android.App;
using Android.Content;

namespace com.dorronex
{
    internal static class ApplSettings
    {
        public static string GetData(string key, string defaultValue)
        {
            return Application.Context.GetSharedPreferences("settings", FileCreationMode.Private).GetString(key, defaultValue);
        }

        public static void SaveData(string key, string value)
        {
            Application.Context.GetSharedPreferences("settings", FileCreationMode.Private).Edit().PutString(key, value).Apply();
        }

        public static DateTime GetDateTime(string key)
        {
            return DateTime.FromBinary(long.Parse(GetData(key, DateTime.MinValue.ToBinary().ToString())));
        }

        public static void SaveDateTime(string key, DateTime value)
        {
            SaveData(key, value.ToBinary().ToString());
        }
    }
}
