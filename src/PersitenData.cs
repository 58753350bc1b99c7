using UnityEngine;

namespace Sydelio.Common.Data
{
    /// <summary>
    /// Clears the saved game: one key, or every key.
    /// </summary>
    public static class PersitenData
    {
        public static void DeleteAllData()
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
            PlayerPrefs.Save();
        }
    }
}
