using System;
using System.Globalization;
using UnityEngine;

namespace Sydelio.Common.Data
{
    /// <summary>
    /// PlayerPrefs for the values that are not plain ints: strings, bools and dates, each under its
    /// key. A bool is kept as the string "True" or "False" and a date as its ticks, so a plain
    /// PlayerPrefs.GetInt of the same key reads its default.
    /// </summary>
    public static class SecurePlayerPrefs
    {
        public static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            if (!PlayerPrefs.HasKey(key))
                return defaultValue;
            return bool.TryParse(PlayerPrefs.GetString(key), out var value) ? value : defaultValue;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetString(key, value.ToString());
        }

        /// <summary>
        /// The date stored under key, or DateTime.MinValue when none is.
        /// </summary>
        public static DateTime GetDateTime(string key)
        {
            return GetDateTime(key, DateTime.MinValue);
        }

        public static DateTime GetDateTime(string key, DateTime defaultValue)
        {
            if (!PlayerPrefs.HasKey(key))
                return defaultValue;
            return long.TryParse(PlayerPrefs.GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var ticks)
                ? new DateTime(ticks)
                : defaultValue;
        }

        public static void SetDateTime(string key, DateTime value)
        {
            PlayerPrefs.SetString(key, value.Ticks.ToString(CultureInfo.InvariantCulture));
        }
    }
}
