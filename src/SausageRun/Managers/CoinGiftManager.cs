/*
 * Runs the free coin gift flow. ShowGiftBox sets the gift amount and opens the panel. OpenGiftBox
 * picks an animator trigger depending on whether a rewarded video can be offered. GiveGift pays
 * out, sets the cooldown and locks the interface. RequestVideoForDoubleGift starts a video, and
 * GiveDoubleGift pays the doubled amount. CurrentCoinsGiftValue is set in ShowGiftBox and read by
 * the later steps, and isGivingDoubleCoins blocks a second double request.
 */
using UnityEngine;
using Assets.Project.Scripts.Utils;
using SausageRun.Data;

using RewardedVideoType = SausageRun.Data.RewardedVideoType;
using SausuageRun.Utilities;
using SausageRun.Runtime;
using TabTale.Plugins.PSDK;

namespace SausageRun.Managers
{
    public class CoinGiftManager : BaseBehavior
    {
        /// <summary>
        /// Set in Awake, so the last instance to wake is the one used.
        /// </summary>
        public static CoinGiftManager Instance { get; private set; }
        public Animator Animator;

        public string NormalCollectionTrigger;
        public string DoubleCollectionTrigger;

        public string OpenBoxNoVideoTrigger;
        public string OpenBoxWithVideoTrigger;

        public bool IsDouble { get; private set; }
        public int CurrentCoinsGiftValue { get; private set; }

        public GameplayUI FlowManager { get { return GameplayUI.Instance;} }
        public ForegroundUI UI { get { return FlowManager.ui; } }
        public float WaitPeriod { get { return GameplayUI.CoinGiftWaitPeriod; } }
        /// <summary>
        /// Depends on IsDouble, so GiveDoubleGift must set it before calling GiveGift.
        /// </summary>
        public string CollectionTrigger { get { return IsDouble ? DoubleCollectionTrigger : NormalCollectionTrigger; } }
        public PSDKManager PSDK { get { return PSDKManager.Instance;} }
        public PsdkEventSystem PSDKEvent { get { return TabTale.Plugins.PSDK.PsdkSingleton<PsdkEventSystem>.Instance; } }
        
        private bool isGivingDoubleCoins;
        
        /// <summary>
        /// Hides the gift animation object and brings the free-coins display back.
        /// </summary>
        public void Cancel()
        {
            Animator.gameObject.SetActive(false);
            FreeCoinsDisplay.Instance.Show();
        }

        public void Awake()
        {
            Debug.Log("Coin Gift Manager::Waking Up");
            Instance = this;
        }

        public void ShowGiftBox()
        {
            if(GameplayUI.lockInterface)
                return;

            if(!InternetManager.Instance.IsConnected)
            {
                UI.warningDialog.show(GameTextData.Instance.rvError.GetCurrent());
                return;
            }
            
            IsDouble = false;
            isGivingDoubleCoins = false;

            // Players with fewer than 10 coins get 60. Otherwise Random.Range with int bounds
            // gives 30 to 59, since the upper bound is excluded.
            CurrentCoinsGiftValue = Player.coins < 10 ? 60 : Random.Range(30,60);
            UI.freeCoinsPanel.activate(CurrentCoinsGiftValue);
            FreeCoinsDisplay.Instance.Hide();
        }

        public void OpenGiftBox()
        {
            IsDouble = false;

            var trigger = SelectOpenTrigger();
            Animator.SetTrigger(trigger);

            if (trigger == OpenBoxWithVideoTrigger)
            {
                // An impression is logged only when the video option was actually shown.
                SausuageRun.Utilities.LogDNA.rvCoinsFree(RVType.Impression);
            }
        }

        public void RequestVideoForDoubleGift()
        {
            if (GameplayUI.lockInterface || isGivingDoubleCoins)
                return;

            if (!InternetManager.Instance.IsConnected)
            {
                UI.warningDialog.show(GameTextData.Instance.rvError.GetCurrent());
                return;
            }

            FlowManager.RewardedVideoType = RewardedVideoType.DoubleGift;
            // The gift type is stored on the flow manager before the video is requested. If the
            // video cannot be shown, a warning appears instead.
            if( !PSDK.showRewardVideo())
            {
                UI.warningDialog.show(GameTextData.Instance.rvError.GetCurrent());
                return;
            }
            LogDNA.rvCoinsFree(RVType.Clicked);
            
            // While the video runs, this stops coroutines tagged with the flow manager's GUID,
            // hides banners and shows the loading indicator.
            MovementEffects.Timing.KillCoroutines(FlowManager.GUID);
            PSDK.hideBanners();
            UI.loadingIndicator.SetLoggedActive(true);
            
        }

        public void GiveDoubleGift()
        {
            IsDouble = true;
            isGivingDoubleCoins = true;

            // The label shows the doubled amount, and GiveGift doubles the payout through
            // IsDouble. For example, 45 shows +90 and pays 90 coins.
            int doubleCoins = CurrentCoinsGiftValue * 2;
            UI.freeCoinsPanel.label.text = string.Format("+{0}", doubleCoins);
            GiveGift();
            LogDNA.rvCoinsFree(RVType.Watched);
        }

        public void GiveGift()
        {
          
            // lockInterface stops a second payout, because GiveGift sets it to true before
            // crediting.
            if(GameplayUI.lockInterface)
                return;
            
            Debug.Log("Coin Gift Manager::Giving Gift");
            GameplayUI.lockInterface = true;
            FlowManager.firstPlay = false;
            // The next gift becomes available WaitPeriod hours after the current UTC time from
            // UnbiasedTime.
            FlowManager.freeCoinsCooldown = UnbiasedTime.Instance.UtcNow().AddHours(WaitPeriod);
            Animator.SetTrigger(CollectionTrigger);

            int multiplier = IsDouble ? 2 : 1;
            Player.coins += CurrentCoinsGiftValue * multiplier;

            FreeCoinsDisplay.Instance.Show();
            AttemptVibrate();
            LogFlurry.Daily_bonus_collected();
        }

        /// <summary>
        /// Calls to this method are compiled in only when UNITY_ANDROID or UNITY_IOS is defined.
        /// Either symbol is enough.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_ANDROID"), System.Diagnostics.Conditional("UNITY_IOS")]
        private void AttemptVibrate()
        {
            if(GameplayUI.isVibrateEnabled)
                Handheld.Vibrate();
        }

        /// <summary>
        /// Without internet or a ready rewarded video the no-video animation plays. Otherwise the
        /// box opens with the video option.
        /// </summary>
        private string SelectOpenTrigger()
        {
            if (!InternetManager.Instance.IsConnected)
            {
                return OpenBoxNoVideoTrigger;
            }

            if (!Singleton<PSDKManager>.Instance.IsRewardVideoReady())
            {
                return OpenBoxNoVideoTrigger;
            }

            return OpenBoxWithVideoTrigger;
        }
    }
}
