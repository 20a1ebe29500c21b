/*
 * Polls the device's network reachability every frame and raises Connected or Disconnected only
 * when the state changes, treating ForceOff as offline. Generate creates the host object, and
 * Awake publishes it as Instance.
 */
using System;
using UnityEngine;

namespace SausageRun.Managers
{
    public class InternetManager : MonoBehaviour
    {
        public static InternetManager Instance { get; private set; }
        public bool IsConnected;
        public bool WasConnected;

        public bool ForceOff;
        public event EventHandler Connected;
        public event EventHandler Disconnected;

        public static void Generate()
        {
            var gameobject = new GameObject("Internet-Manager");
            gameobject.AddComponent<InternetManager>();
        }

        public void Awake()
        {
            IsConnected = Application.internetReachability != NetworkReachability.NotReachable;
            // Starting at false means the first Update that sees a connection raises Connected.
            WasConnected = false;
            Instance = this;
        }

        public void Update()
        {
            IsConnected = !ForceOff && Application.internetReachability != NetworkReachability.NotReachable;

            if (IsConnected && !WasConnected)
                Raise(Connected);

            if (!IsConnected && WasConnected)
                Raise(Disconnected);

            WasConnected = IsConnected;
        }

        private void Raise(EventHandler handler)
        {
            // Handlers receive this manager and null event arguments.
            if (handler != null)
                handler(this, null);
        }
    }
}
