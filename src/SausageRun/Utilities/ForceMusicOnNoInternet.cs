/*
 * Calls ToggleMusic(true) when the device reports no network reachability, an AudioManager
 * instance exists and music is enabled.
 */
using UnityEngine;

namespace SausageRun.Utilities
{
    public static class ForceMusicOnNoInternet
    {
        public static void Perform()
        {
            // Returns early while the device has a network connection.
            if (Application.internetReachability != NetworkReachability.NotReachable)
                return;

            var audioMgr = AudioManager.Instance != null && AudioManager.isMusicEnabled;
            if (audioMgr)
                AudioManager.Instance.ToggleMusic(true);
        }
    }
}
