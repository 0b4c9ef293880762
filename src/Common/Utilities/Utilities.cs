using UnityEngine;

namespace Common.Utilities
{
    public static class Utilities
    {
        /// <summary>
        /// Loads a data asset from Resources; null when there is none at the path.
        /// </summary>
        public static T LoadScriptableObject<T>(string path) where T : Object
        {
            return Resources.Load<T>(path);
        }

        /// <summary>
        /// Vietnam's time zone, UTC+7, in whole hours.
        /// </summary>
        public static int GetVietNamDateTimeOffset()
        {
            return 7;
        }
    }
}
