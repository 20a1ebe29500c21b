/*
 * A debug menu that exists only in debug builds. Awake deactivates it and its toggle button in
 * other builds; in debug builds it loads the "Debug-Panel" prefab from Resources as a child,
 * initializes the language button, and hides the toggle from play start until game over. Start
 * highlights the A/B group button matching the stored double_coins_group index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SausageRun.Runtime.DebugUI;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.Runtime
{
    public class DebugMenu : MonoBehaviour
    {
        public GameObject ToggleButton;
        private static DebugMenu _instance;

        public static DebugMenu Instance { get { return GetInstance(); } }
        public Runtime.DebugUI.DebugPanel Panel { get; private set; }
        public DebugLanguageButton LanguageButton { get { return Panel.LanguageButton; } }
        public List<Button> ABGroupButtons { get { return Panel.ABGroupButtons; } }

        public void ShowPanel()
        {
            Panel.gameObject.SetActive(true);
        }

        public void Awake()
        {
            gameObject.SetActiveCustom(Debug.isDebugBuild);
            ToggleButton.SetActiveCustom(Debug.isDebugBuild);
            if (!Debug.isDebugBuild)
            {
                return;
            }
            // Set only in debug builds; in other builds Instance throws before this field is read.
            _instance = this;
            var panel = Instantiate(Resources.Load<GameObject>("Debug-Panel"), transform, false);
            Panel = panel.GetComponent<DebugPanel>();
            Panel.transform.SetParent(transform);

            LanguageButton.Initialize();

            Singleton<GameplayUI>.Instance.PlayStarting += (sender, args) => {
                ToggleButton.SetActiveCustom(false);
            };
            Singleton<GameplayUI>.Instance.GameOverStarting += (sender, args) => {
                ToggleButton.SetActiveCustom(true);
            };
        }

        public void Start()
        {
            if (!Debug.isDebugBuild)
            {
                return;
            }

            // GetInt returns 0 for a missing key, so group 0 is highlighted by default; a stored 2
            // looks for "PiggyBankGroup-2".
            var group_index = PlayerPrefs.GetInt("double_coins_group");
            var button_name = string.Format ("PiggyBankGroup-{0}", group_index);
            var groupButton = ABGroupButtons.FirstOrDefault(element=> element.name == button_name);
            if (groupButton != null) {
                groupButton.GetComponent<Image>().color = Color.yellow;
            }
        }

        /// <summary>
        /// Throws in non-debug builds; in debug builds it returns null until Awake has run.
        /// </summary>
        private static DebugMenu GetInstance()
        {
            if (!Debug.isDebugBuild)
            {
                throw new NotImplementedException("attempting to reach debug menu from production build");
            }

            return _instance;
        }
    }
}
