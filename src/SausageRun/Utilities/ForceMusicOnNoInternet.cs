using UnityEngine;

namespace SausageRun.Utilities
{
    public static class ForceMusicOnNoInternet
    {
        public static void Perform()
        {
            // Returns early when the device has no network connection.
            if (Application.internetReachability == NetworkReachability.NotReachable)
                return;

            var audioMgr = AudioManager.Instance != null && AudioManager.isMusicEnabled;
        }
    }
}
