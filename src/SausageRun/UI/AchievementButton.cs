/*
 * Holds the parts of one achievement entry. The name and requirement labels are reached through
 * their TextDisplayPack, so text goes to the currently active Text.
 */
using Assets.Project.Scripts.Data;
using SausageRun.Data;
using SausageRun.Runtime;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.UI
{
    public class AchievementButton : MonoBehaviour
    {
        public Text SkinName;
        public Text AchievementText;
        public Text CounterText;
        public RectTransform Bar;
        public Image Icon;

        public Text SkinNameDisplay
        {
            get { return SkinName.GetComponent<TextDisplayPack>().GetCurrent(); }
        }

        public Text AchievementTextDisplay
        {
            get { return AchievementText.GetComponent<TextDisplayPack>().GetCurrent(); }
        }
    }
}
