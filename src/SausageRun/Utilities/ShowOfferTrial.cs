/*
 * Starts a new trial only when none is running, the equipped skin is not None and trialCooldown
 * exceeds 25. It picks at random among the coin-based locked skins that appear in skinList.
 */
using System.Collections.Generic;
using System.Linq;
using SausageRun.Data;
using UnityEngine;

namespace SausageRun.Utilities
{
    // Selects the current skin to offer the player to try
    // Disables UI elements if none was selected
    public static class ShowOfferTrial
    {
        public static bool Perform(GameplayUI controller)
        {
            if (ItemManager.trialSkin != SkinType.None)
            {
                return false;
            }

            if ((ItemManager.currentSkin != ItemManager.trialSkin) && (ItemManager.trialCooldown > 25))
            {
                SkinType[] items = ItemManager.getCoinBasedLockedSkins();
                var locked = new List<SkinType>();
                foreach (var type in items)
                {
                    if (!ItemManager.skinList.Contains(type)) continue;

                    locked.Add(type);
                }
                if (locked.Count == 0) return false;

                // With more than one candidate, the last trial skin is removed, so [A, B] with A
                // as the last trial leaves only B. A single candidate is kept even if it was the
                // last one.
                if (locked.Count > 1)
                {
                    locked = locked.Where(item => item != ItemManager.lastTrialSkin).ToList();
                }

                int selected = BetterRandom.between(0, locked.Count - 1);
                SkinType selected_skin_type = locked[selected];

                if (!ItemManager.skinList.Contains(selected_skin_type)) return false;

                ItemManager.trialSkin = selected_skin_type;
                // Cooldown and use count restart at zero for the new trial.
                ItemManager.trialCooldown = 0;
                ItemManager.trialCount = 0;

                controller.offerTrial();

                return true;
            }

            ((Component)controller.ui.fade).gameObject.SetActiveCustom(false);
            return false;
        }
    }
}
