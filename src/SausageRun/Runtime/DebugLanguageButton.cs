/*
 * A debug-build-only button that cycles the game language through every LanguageType value and
 * shows the current one on its label. Initialize hides it outside debug builds and wires the
 * click; each click sets GameplayUI.Language, activates that language in LanguageManager and
 * updates the text.
 */
using System;
using SausageRun.Data;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.Runtime
{
    public class DebugLanguageButton : MonoBehaviour
    {
        public void Initialize()
        {
            gameObject.SetActiveCustom(Debug.isDebugBuild);
            if (!gameObject.activeSelf)
            {
                return;
            }

            GetComponent<Button>().onClick.AddListener(HandleUnityAction);
            var text = GetComponent<Button>().GetComponentInChildren<Text>(true);
            text.text = Singleton<GameplayUI>.Instance.Language.ToString();
        }

        private void HandleUnityAction()
        {
            var next = FindNextLanguage();
            Singleton<GameplayUI>.Instance.Language = next;
            Singleton<GameplayUI>.Instance.GetComponent<LanguageManager>().ActivateLanguage(next);
            var text = GetComponent<Button>().GetComponentInChildren<Text>(true);
            text.text = next.ToString();
        }

        private LanguageType FindNextLanguage()
        {
            var values = Enum.GetValues(typeof(LanguageType));
            var enums = new System.Collections.Generic.List<LanguageType>();
            foreach (var v in values)
            {
                enums.Add((LanguageType)v);
            }
            var value = (int) Singleton<GameplayUI>.Instance.Language;
            // Wraps around by list length; with three values, current 2 gives index 0. The int
            // value is used as a list index, so this expects the enum numbered 0 to n-1 in
            // declaration order.
            var index = (value + 1) % enums.Count;
            return enums[index];
        }
    }
}
