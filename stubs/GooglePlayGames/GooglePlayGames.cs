// Stand-in for Google Play Games: nobody signs in.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get { return instance; } }
        /// <summary>
        /// Unlike the plugin's Activate, this one does not set Social.Active.
        /// </summary>
        public static PlayGamesPlatform Activate() { return instance; }
        public void SignOut() { Native.NativeClient.signOut?.Invoke(); }
    }
}

namespace GooglePlayGames.Native
{
    public static class NativeClient
    {
        internal static Action signOut;
        public static void RegisterSignOutCallback(Action callback) { signOut = callback; }
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
}
