using System.Collections.Generic;
using UnityEngine;
using SausuageRun.Data;

namespace SausageRun.Data
{
    /// <summary>
    /// timed limited period iap data
    /// </summary>
    [System.Serializable]
    public class TimedIAP
    {
        /// <summary>
        /// When set, the offer counts as expired whatever is stored in prefs.
        /// </summary>
        public bool IsObsolete;

        // the internal ref name that is equal to the key of "pproduct_names"
        public string NameRef;

        // popup headline.
        public GameText Title;

        // popup subtitle
        public GameText Subtitle;

        // popup background
        public Color BackgroundColor;

        // icon frame color
        public Color IconFrameColor;

        // the period of the IAP that the timer is active for
        public int Hours;

        // once after purchase for the user player has cooldown time before he can buy it again
        public int CooldownPeriod;

        // the timer visuals
        public OfferPopupTimer.Visuals Timer;

        // list of icons such as: characters, machinery etc...
        public List<OfferPopupIcon.Visuals> Icons;

        /// <summary>
        /// the names of the particle systems under MiniMachieneSausageEffectHolder/Offer (Clone)
        /// by this select the effects
        /// </summary>
        public List<string> EffectNames;

        /// <summary>
        /// which items are unlocked by the player after the purchase based on the IAP?
        /// </summary>
        public IAPReward Reward;

        // stor id iap
        public SausuageRun.Data.IAP IAP;

        // ofer title visuals
        public OfferTitle.Visuals TitleVisuals;

        // button icon visual
        public OfferButtonIcon.Visuals IconVisuals;

        //button coin visual
        public List<OfferButtonCoin.Visuals> CoinVisuals;

        //button star visual
        public List<OfferButtonStar.Visuals> StarVisuals;

        // the star color to display on the offer popup
        public Color StarColorOnPopup;

        /// <summary>
        /// generates the key that stores the expiry state
        /// </summary>
        public string GenerateExpiredKey()
        {
            // NameRef must be unique across offers, or they share one expiry flag.
            return NameRef + "_expired";
        }

        /// <summary>
        /// player has purchased the IAP
        /// </summary>
        public bool IsExpired()
        {
            if(IsObsolete)
            {
                return true;
            }

            string key = GenerateExpiredKey();
            // A missing key counts as not expired.
            return PlayerPrefs.HasKey(key) && PlayerPrefs.GetInt(key) == boolAsIntFlag;
        }

        /// <summary>
        /// sets the current IAP status to expired
        /// </summary>
        public void SetExpired()
        {
            // Does not call PlayerPrefs.Save, so the flag is persisted only when prefs are saved
            // elsewhere.
            string key = GenerateExpiredKey();
            PlayerPrefs.SetInt(key, boolAsIntFlag);
        }

        const int boolAsIntFlag = 1;
    }
}
