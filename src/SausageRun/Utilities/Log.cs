/*
 * Console logging helpers: Message formats with string.Format and writes through Debug.Log, and
 * Debug forwards to Message only in development builds.
 */
using System.Text;
using System.Diagnostics;
using UnityEngine;


namespace SausageRun.Utilities
{
    public static class Log
    {
        public static void VolumeRequest(string type, bool enable,
            bool is_enabled, float volume)
        {
            if (!UnityEngine.Debug.isDebugBuild)
            {
                return;
            }

            var msg = new StringBuilder();
            msg.AppendFormat("Audio Manager::Generate Volume::{0}\n", type);
            msg.AppendFormat("\tEnable::{0}\n", enable);
            msg.AppendFormat("\tIs Enabled::{0}\n", is_enabled);
            msg.AppendFormat("\tVolume::{0}", volume);
        }

        /// <summary>
        /// Calls are dropped at compile time unless DEVELOPMENT_BUILD is defined where the caller
        /// is compiled; isDebugBuild then checks again at run time.
        /// </summary>
        [Conditional("DEVELOPMENT_BUILD")]
        public static void Debug(string format, params object[] args)
        {
            if (UnityEngine.Debug.isDebugBuild)
            {
                Message(format, args);
            }
        }

        public static void Message(string format, params object[] args)
        {
            // Throws FormatException when format refers to an index beyond args.
            var message = string.Format(format, args);
            UnityEngine.Debug.Log(message);

        }
    }
}
