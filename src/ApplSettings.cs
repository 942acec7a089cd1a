/*
 * Keeps string settings in the "settings" shared preferences and stores a DateTime there as the
 * decimal text of its ToBinary value.
 */
using System;
using Android.App;
using Android.Content;

namespace com.dorronex
{
    internal static class ApplSettings
    {
        private static ISharedPreferences Preferences
        {
            get { return Application.Context.GetSharedPreferences("settings", FileCreationMode.Private); }
        }

        public static string GetData(string key, string defaultValue)
        {
            return Preferences.GetString(key, defaultValue);
        }

        public static void SaveData(string key, string value)
        {
            Preferences.Edit().PutString(key, value).Apply();
        }

        public static DateTime GetDateTime(string key)
        {
            // A key never saved reads as DateTime.MinValue, because the default is that value's
            // own binary form; text that is not a long number makes long.Parse throw.
            return DateTime.FromBinary(long.Parse(GetData(key, DateTime.MinValue.ToBinary().ToString())));
        }

        public static void SaveDateTime(string key, DateTime value)
        {
            SaveData(key, value.ToBinary().ToString());
        }
    }
}
