/*
 * Logs a UI interaction through LogDNA whenever the Button or Toggle on the same GameObject is
 * used. It passes Location and the Name field, or the GameObject's name when Name is empty.
 * Listeners are attached in Awake, and an object with both components reports from each.
 */
using SausuageRun.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.Runtime
{
    public class DeltaUIEvent : MonoBehaviour
    {
        public string Name;
        public string Location;

        public void Awake()
        {
            RegisterToButton();
            RegisterToToggle();
        }

        private void RegisterToToggle()
        {
            var uiElement = GetComponent<Toggle>();
            if (uiElement != null)
            {
                // The toggle's new value is discarded, so turning it on or off logs the same
                // event.
                uiElement.onValueChanged.AddListener(value =>
                {
                    SendEvent();
                });
            }
        }

        private void RegisterToButton()
        {
            var uiElement = GetComponent<Button>();
            if (uiElement != null)
            {
                uiElement.onClick.AddListener(SendEvent);
            }
        }

        private void SendEvent()
        {
            var name = string.IsNullOrEmpty(Name) ? base.name : Name;
            LogDNA.uiInteraction(Location, name);
        }
    }
}
