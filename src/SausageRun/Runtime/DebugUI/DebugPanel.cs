/*
 * Debug-panel actions for UI buttons that change game state directly: piggy bank activation, the
 * A/B group in PlayerPrefs, the timed-offer deadline, ads, skin locks, coins, the daily run count
 * and the free-coins cooldown. Each method stands alone, and the toggling ones mark their state by
 * tinting the sender's Image yellow.
 */
using System.Collections.Generic;
using System.Linq;
using SausageRun.Data;
using SausageRun.Managers;
using SausageRun.Utilities;
using SausuageRun.Data;
using SausuageRun.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.Runtime.DebugUI
{
	public class DebugPanel : MonoBehaviour
	{
		public bool HideShare;

		public DebugLanguageButton LanguageButton;
		public List<Button> ABGroupButtons;

		public void ActivatePiggy()
		{
			PiggyBankManager.Instance.Activate();
		}

		public void SetGroupId(Button sender)
		{
			// The group id is the last character of the button's name, so a button named "Group2"
			// gives 2; int.Parse throws when that character is not a digit.
			var id = int.Parse(sender.name.Last().ToString());
			PlayerPrefs.SetInt("double_coins_group", id);
			// The stored piggy bank selection is cleared whenever the group changes.
			MerchandiseData.ResetSelectedPiggyBankName();

			// All group buttons are whitened before the chosen one is tinted, so only one shows as
			// selected.
			foreach (var button in ABGroupButtons)
			{
				button.GetComponent<Image>().color = Color.white;
			}

			sender.GetComponent<Image>().color = Color.yellow;
		}

		public void ResetTimedOffer()
		{
			// With no active offer there is no deadline to move, so nothing happens.
			if (!TimedOfferManager.Instance.HasActiveOffer)
				return ;

			var key = TimedOfferManager.Instance.OfferDeadlineKey;
			// The deadline becomes ten seconds from now and is reloaded, so the active offer runs
			// out almost at once.
			var time = UnbiasedTime.Instance.UtcNow().AddSeconds(10);
			Prefs.SetTimeUtc(key, time);
			TimedOfferManager.Instance.ReloadDeadline();
		}

		public void ToggleShareHide(Button sender)
		{
			HideShare = !HideShare;

			// Change button color to yellow if true, white if false
			sender.GetComponent<Image>().color = HideShare ? Color.yellow : Color.white;
		}

		public void DisableAds()
		{
			Singleton<PSDKManager>.Instance.hideBanners();
			PSDKManager.noAds = true;
		}

		public void LockAllSkins()
		{
			var list = SkinData.Instance.SkinList;
			// The default skin is left out, so it stays unlocked.
			foreach (var skin in list.Where(element => element.Type != SkinType.Default))
			{
				ItemManager.block(skin.Type);
			}
		}

		public void UnlockAllSkins()
		{
			ItemManager.unlockAllSkins();
		}

		public void AddCoins(int amount)
		{
			// The argument is scaled by ten, so AddCoins(5) adds 50 coins.
			Player.coins += amount * 10;
		}

		public void ResetDayRun()
		{
			PlayerPrefs.SetInt("daily_run_count", 0);
		}

		public void ResetFreeCoinsTime()
		{
			// The cooldown is set ten hours in the past, then the display is hidden and shown
			// again so its panels move once more.
			Singleton<GameplayUI>.Instance.freeCoinsCooldown = UnbiasedTime.Instance.UtcNow().AddHours(-10);
			FreeCoinsDisplay.Instance.Hide();
			FreeCoinsDisplay.Instance.Show();
		}
	}
}
