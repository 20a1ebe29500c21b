/*
 * Fetches network time once at startup from an NTP server on a background thread and stores it in
 * Time and Milliseconds. Awake starts the thread and OnDestroy aborts it; on any exception the
 * error is logged and both fields keep their previous values.
 */
using System;
using System.Threading;
using UnityEngine;

using System.Net.Sockets;
using System.Net;

namespace SausageRun.Managers
{
    public class TimeManager : MonoBehaviour
    {
        public string NtpServer = "pool.ntp.org";
        public int ReceieveTimeout = 3000;
        public int SendTimeout = 3000;

        /// <summary>
        /// Written from the worker thread; until the request finishes, both fields hold their
        /// default values.
        /// </summary>
        public DateTime Time;
        public ulong Milliseconds;

        private Thread _timing_thread;

        public void Awake()
        {
            UnityEngine.Debug.Log("Time Manager::Creating Timing Thread");
            _timing_thread = new Thread(UpdateTime);
            // Marked as a background thread so it does not keep the process alive, and the
            // blocking DNS and socket calls stay off the main thread.
            _timing_thread.IsBackground = true;
            _timing_thread.Start();
        }

        public void OnDestroy()
        {
            UnityEngine.Debug.Log("Time Manager::Destroying Thread");
            _timing_thread.Abort();
        }

        private void UpdateTime()
        {
            var ntpData = new byte[48];
            ntpData[0] = 0x1B;
            try
            {
                var addresses = Dns.GetHostEntry(NtpServer).AddressList;
                var ip_endpoint = new IPEndPoint(addresses[0], 123);
                var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

                socket.ReceiveTimeout = ReceieveTimeout;
                socket.SendTimeout = SendTimeout;

                socket.Connect(ip_endpoint);
                socket.Send(ntpData);
                socket.Receive(ntpData);
                socket.Close();
                // Bytes 40–43 and 44–47 are the NTP transmit timestamp, read big-endian: whole
                // seconds since 1900 and a 32-bit binary fraction.
                ulong intpart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | (ulong)ntpData[43];
                ulong fractpart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | (ulong)ntpData[47];
                // The fraction is scaled by 1000 / 2^32. For example, a fractpart of 0x80000000
                // adds 500 ms, so an intpart of 10 gives 10500.
                var milliseconds = intpart * 1000 + (fractpart * 1000) / 0x100000000L;

                Time = (new DateTime(1900, 1, 1)).AddMilliseconds((Int64)milliseconds);
                Milliseconds = milliseconds;
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("Timing Exception Caught::{0}", e.Message);
            }
        }
    }
}
