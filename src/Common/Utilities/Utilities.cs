using UnityEngine;

namespace Common.Utilities
{
    public static class Utilities
    {
        /// <summary>
        /// Vietnam's time zone, UTC+7, in whole hours.
        /// </summary>
        private const int VIETNAM_UTC_OFFSET_HOURS = 7;

        /// <summary>
        /// Loads a data asset from Resources; null when there is none at the path.
        /// </summary>
        public static T LoadScriptableObject<T>(string path) where T : Object
        {
            return Resources.Load<T>(path);
        }

        public static int GetVietNamDateTimeOffset()
        {
            return VIETNAM_UTC_OFFSET_HOURS;
        }
    }
}
