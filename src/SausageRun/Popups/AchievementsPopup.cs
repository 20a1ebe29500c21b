/*
 * Rebuilds the skin achievement list each time the popup is shown. The previous clones are
 * destroyed first. Then one clone of a hidden template button is made per achievement: locked ones
 * first, with a tinted locked icon, a hidden name and a progress bar, followed by unlocked ones
 * with the normal icon and a full bar. Clones are tracked in _generated so the next Show can
 * remove them. Show does nothing during gameplay, and Hide resets the popup timer on GameplayUI.
 */
using System;
using System.Collections.Generic;
using Assets.Project.Scripts.Data;
using SausageRun.UI;
using UnityEngine;


namespace SausageRun.Popups
{
    public class AchievementsPopup : MonoBehaviour
    {
        public bool Visible;
        public AchievementButton ButtonPrefab;

        /// <summary>
        /// Clones created by the last Show. The list is created lazily in RefreshButtons, which
        /// Show calls before generating any button.
        /// </summary>
        private List<GameObject> _generated;

        public void Show()
        {
            if(GameplayUI.Instance.CurrentState == Data.GameState.InGame) return;
            Debug.Log("Achievement Popup::Showing");
            Visible = true;
            RefreshButtons();
            GameplayUI.Instance.TimedPopupActive = false;
            // The template stays in the scene as the parent reference for its clones but is hidden
            // so it does not appear as an entry.
            ButtonPrefab.gameObject.SetActiveCustom(false);
            
            var data = SausageRun.Data.SkinData.Instance;
            var achievements = SkinAchievementData.LoadData();

            // render locked skins
            var unlockedAchievements = GenerateLockedButtons(data, achievements);

            // render unlocked skins
            foreach(var unlockedAchievement in unlockedAchievements)
            {
                var clone = GenerateAchievementButton(unlockedAchievement);
                var skinType = unlockedAchievement.Type;
                var info = data.GetInfo(skinType);

                var behaviour = clone.GetComponent<AchievementButton>();
                behaviour.Icon.sprite = info.IconPack.GetNormal(Singleton<Player>.Instance.playerType);
                behaviour.Icon.color = Color.white;

                behaviour.SkinNameDisplay.text = info.Name.GetCurrent();
                behaviour.AchievementTextDisplay.text = unlockedAchievement.Requirement.GetCurrent();

                var target = unlockedAchievement.Target;

                // Unlocked entries show the target on both sides, for example 10/10.
                behaviour.CounterText.text = string.Format("{0}/{1}", target, target);
                behaviour.Bar.localScale = new Vector3(1, 1, 1);

            }


            gameObject.SetActiveCustom(true);
        }

        public void Hide()
        {
            // A popup that is already hidden is left alone, so the achievement popup timer is
            // reset only when a visible popup closes.
            if (!gameObject.activeSelf) return;
            GameplayUI.Instance.AchievementPopupTimePassed = 0f;
            Debug.Log("Achievement Popup::Hiding");
            Visible = false;
            gameObject.SetActiveCustom(false);
        }


  private List<SkinAchievement> GenerateLockedButtons(SausageRun.Data.SkinData skin_data, List<SkinAchievement> achievement_data)
        {
            var unlockedAchievements = new List<SkinAchievement>();

            // check to see if we've got any skin achievements
            // each element represents one skin with potential for partial progress
            foreach (var element in achievement_data)
            {
                var skinType = element.Type;

                bool stillProgressing = !SkinAchievementData.CheckUnlocked(skinType);

                if (!stillProgressing)
                {
                    unlockedAchievements.Add(element);
                    continue;
                }

                var clone = GenerateAchievementButton(element);
                var info = skin_data.GetInfo(skinType);

                var behaviour = clone.GetComponent<AchievementButton>();
                behaviour.Icon.sprite = info.IconPack.GetLocked(Singleton<Player>.Instance.playerType);
                behaviour.Icon.color = skin_data.AchievementLockedTint;

                behaviour.SkinNameDisplay.text = "???";
                behaviour.AchievementTextDisplay.text = element.Requirement.GetCurrent();

                var target = element.Target;
                var current = SkinAchievementData.FindCurrentCount(skinType);
                // Clamped so progress past the target fills the bar exactly. For example, 12
                // against a target of 10 shows 10/10 with scale 1.
                current = current >= target ? target : current;
                behaviour.CounterText.text = string.Format("{0}/{1}", current, target);
                // The float cast avoids integer division, so 3 of 10 gives 0.3 rather than 0.
                var bar_scale = (float) current / target;
                behaviour.Bar.transform.localScale = new Vector3(bar_scale, 1.0f, 1.0f);
            }

            return unlockedAchievements;

        }


        private GameObject GenerateAchievementButton(SkinAchievement achievement)
        {
            var skinType = achievement.Type;
            // Each clone is placed under the template's own parent so it joins the same layout,
            // and is named after its skin type.
            var clone = Instantiate(this.ButtonPrefab.gameObject, this.ButtonPrefab.transform.parent);
            clone.SetActiveCustom(true);
            clone.name = skinType.ToString();
            _generated.Add(clone);
            return clone;
        }

        void RefreshButtons()
        {
            if(_generated == null) _generated = new List<GameObject>();
            foreach (var element in _generated)
            {
                // Unity defers Destroy until the end of the frame. The list is cleared right after
                // so stale references are not reused.
                Destroy(element);
            }
            _generated.Clear();
        }
    }
}
