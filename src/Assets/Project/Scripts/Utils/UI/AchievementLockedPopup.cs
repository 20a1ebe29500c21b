/*
 * Fills a popup for a still-locked skin with its name, icon, requirement text and an optional
 * progress line, then shows it. Each Text field carries a TextDisplayPack whose GetCurrent picks
 * the Text that actually receives the string.
 */
using System;
using Assets.Project.Scripts.Data;
using SausageRun.ShopComponents;
using SausageRun.Runtime;
using SausageRun.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Project.Scripts.Utils.UI
{
    public class AchievementLockedPopup : MonoBehaviour
    {
        public Text SkinName;
        public Image SkinIcon;
        public Text Requirements;
        public Text Optional;

        public void Show(SkinFrame skin_frame)
        {
            Text skin_name = SkinName.GetComponent<TextDisplayPack>().GetCurrent();
            skin_name.text = skin_frame.SkinName;
            SkinIcon.sprite = skin_frame.GetIcon();
            SkinAchievement achievement = SkinAchievementData.FindAchievement(skin_frame.type);
            Text requirements = Requirements.GetComponent<TextDisplayPack>().GetCurrent();
            requirements.text = achievement.Requirement.GetCurrent();
            Text optional = Optional.GetComponent<TextDisplayPack>().GetCurrent();
            optional.text = GenerateOptionalText(achievement);
            gameObject.SetActiveCustom(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public static string GenerateOptionalText(SkinAchievement achievement)
        {
            // A blank optional template gives an empty line instead of a formatted count.
            if (string.IsNullOrEmpty(achievement.Optional.GetCurrent()))
            {
                return string.Empty;
            }
            int current = SkinAchievementData.FindCurrentCount(achievement.Type);
            // The template's {0} takes the current progress, so a template of "{0} of 50" with a
            // count of 12 gives "12 of 50".
            return string.Format(achievement.Optional.GetCurrent(), current);
        }
    }
}
