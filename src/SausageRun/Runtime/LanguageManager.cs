/*
 * For one language, shows only the TextDisplay components whose Language matches, across this
 * object and each extra root, then updates every listed SpriteDisplay.
 */
using SausageRun.Data;
using System.Collections.Generic;
using UnityEngine;


namespace SausageRun.Runtime
{
    public class LanguageManager : MonoBehaviour
    {
        public List<SpriteDisplay> SpriteList;
        public List<GameObject> RootList;

        public void ActivateLanguage(LanguageType language)
        {
            ActivateInRoot(gameObject, language);

            foreach (var element in RootList)
                ActivateInRoot(element, language);

            foreach (var element in SpriteList)
                element.Update(language);
        }

        private static void ActivateInRoot(GameObject root, LanguageType language)
        {
            // Passing true includes inactive children, so texts hidden for an earlier language are
            // still found and can be shown again.
            var texts = root.GetComponentsInChildren<TextDisplay>(true);

            foreach (var element in texts)
            {
                var activate = element.Language == language;
                element.gameObject.SetActiveCustom(activate);
                element.Text.enabled = activate;
            }
        }
    }
}
