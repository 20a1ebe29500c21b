/*
 * Picks the first unexpired timed IAP offer, gives it a deadline saved in PlayerPrefs, and drives
 * its popup and menu button. Selection needs an internet connection and a time from UnbiasedTime,
 * and it is skipped while a cooldown counter is positive; Awake decrements that counter and
 * removing an offer sets it to 2. Update expires the current offer once its deadline passes, then
 * tries the next offer and refreshes the piggy bank UI. Connectivity events hide the UI when
 * offline, and reselect or show it when back online.
 */
using System;
using System.Collections.Generic;
using SausageRun.Components.Popups;
using SausageRun.Data;
using SausageRun.UI;
using SausageRun.Utilities;
using SausuageRun.Data;
using SausuageRun.Utilities;
using UnityEngine;

namespace SausageRun.Managers
{
    public class TimedOfferManager : MonoBehaviour
    {
        public TimedOfferPopup Popup;
        public OfferMenuButton Button;

        /// <summary>
        /// Set to 1 when the popup opens from the time trigger; ResetOfferShownInSession writes 0.
        /// </summary>
        private const string _shown_in_session = "shown_in_session";
        private const string _cooldown_key = "timed_popup_cooldown";
        /// <summary>
        /// Keys are the offer's NameRef followed by this string; for example "StarterPack" gives
        /// "StarterPack_deadline".
        /// </summary>
        private const string _deadline_key_prefix = "_deadline";
        private const string _popup_shown_key_prefix = "_shown";

        public static TimedOfferManager Instance { get; private set; }
        public bool Initialized { get; private set; }
        public TimedIAP CurrentOffer { get; private set; }
        public DateTime Deadline { get; private set; }
        /// <summary>
        /// Turns negative once the deadline has passed; GenerateTimeString clamps the parts to
        /// zero.
        /// </summary>
        public TimeSpan TimeLeft { get { return Deadline - UnbiasedTime.Instance.UtcNow(); } }
        public bool HasActiveOffer { get { return CurrentOffer != null; } }
        public string TimeLeftString { get { return GenerateTimeString(); } }
        public string OfferDeadlineKey { get { return GenerateOfferDeadlineKey(this.CurrentOffer); } }
        public string OfferShownOnceKey { get { return GenerateShownOnceKey(); } }
        /// <summary>
        /// Reading this creates the key with 0 if it is missing.
        /// </summary>
        public bool OfferShownTimedInSession { get { return CheckTimedShownInSession(); } }
        public void ResetOfferShownInSession()
        {
            PlayerPrefs.SetInt(_shown_in_session, 0);
        }

        public void LogButtonPressed()
        {
            LogDNA.uiInteraction("Menu", "Timed Offer Button");
        }

        public void ReloadDeadline()
        {
            if (HasActiveOffer)
            {
                Deadline = GetDeadline(OfferDeadlineKey);
            }
        }

        public void Update()
        {
            if (!HasActiveOffer)
            {
                return;
            }

            // Runs only with an active offer, because CheckOfferExpiration reads CurrentOffer.
            CheckOfferExpiration();
        }

        public void RemoveCurrentAndAttemptNext()
        {
            Button.Hide();
            // The offer is marked expired before SelectNextOffer so selection skips it; the
            // cooldown of 2 set just before then keeps SelectNextOffer from choosing anything
            // until the counter reaches zero.
            CurrentOffer.SetExpired();
            ResetCooldown();
            SelectNextOffer();
        }

        public void UpdateCooldown()
        {
            // Without a key there is no cooldown. Example: a stored 2 becomes 1, and a stored 1
            // drops to 0, which deletes the key and ends the cooldown.
            if (!PlayerPrefs.HasKey(_cooldown_key))
            {
                return;
            }

            var current = GetCooldownPeriod();
            current -= 1;
            if (current <= 0)
            {
                PlayerPrefs.DeleteKey(_cooldown_key);
            }
            else
            {
                SetCooldown(current);
            }
        }

        public void ResetCooldown()
        {
            SetCooldown(2);
        }

        public bool CheckPopupShownAtLeastOnce()
        {
            // Once initialized, this may select an offer first, so the answer reflects the current
            // candidate.
            if (Initialized && !HasActiveOffer) {
                SelectNextOffer();
            }
            return HasActiveOffer && PlayerPrefs.HasKey(OfferShownOnceKey);
        }

        public void Awake()
        {
            Initialized = false;
            // Initialized stays false until InitializeManager finishes its wait.
            Instance = this;
            UpdateCooldown();
        }

        public void Start()
        {
            InternetManager.Instance.Connected += HandleInternetConnected;
            InternetManager.Instance.Disconnected += HandleInternetDisconnected;
            Button.UpdateElements(false);
            // Offline at start, initialization waits for HandleInternetConnected to start it.
            if (InternetManager.Instance.IsConnected)
            {
                StartCoroutine(InitializeManager());
            }
        }

        public void OnDestroy()
        {
            InternetManager.Instance.Connected -= HandleInternetConnected;
            InternetManager.Instance.Disconnected -= HandleInternetDisconnected;
        }

        private System.Collections.IEnumerator InitializeManager()
        {
            // Yields one frame at a time until UnbiasedTime has a time, since deadlines are
            // measured against it.
            while (!UnbiasedTime.Instance.TimeSet)
            {
                yield return 0;
            }

            Initialized = true;
            SelectNextOffer();
        }

        public void SelectNextOffer()
        {
            // Cleared first, so each early return (offline, no candidate, in cooldown) leaves no
            // active offer.
            CurrentOffer = null;

            if (!InternetManager.Instance.IsConnected)
            {
                return;
            }

            var pick = SelectFirstAvailableOffer();
            if (pick == null)
            {
                return;
            }

            // The cooldown is checked after the search, so candidates whose saved deadline has
            // passed are still marked expired during cooldown.
            if (InCoolDownPeriod())
                return;

            CurrentOffer = pick;
            if (CurrentOffer == null)
            {
                return;
            }
            Button.ResetVisuals();
            Popup.ResetVisuals();
            Deadline = CalculateDeadline();

            PiggyBankManager.Instance.RefreshElements();
        }

        public void AttemptPopupFromTime()
        {
            if (!HasActiveOffer && Initialized)
            {
                SelectNextOffer();
            }
            if (!HasActiveOffer) {
                return;
            }

            LogDNA.timedOfferEnteredFromPopup(CurrentOffer);
            PlayerPrefs.SetInt(_shown_in_session, 1);
            Popup.Show();
        }

        public void AttemptPopup()
        {
            if (!HasActiveOffer) {
                return;
            }

            LogDNA.timedOfferEnteredFromClick(this.CurrentOffer);
            Popup.Show();
        }

        /// <summary>
        /// A saved deadline is reused, so an offer's timer carries across sessions. A new one is
        /// set to now plus Hours, saved, and then read back through GetDeadline, so both paths
        /// return the stored value.
        /// </summary>
        private DateTime CalculateDeadline()
        {
            if (PlayerPrefs.HasKey(OfferDeadlineKey))
            {
                return GetDeadline(this.OfferDeadlineKey);
            }

            // No existing value for this key, establish deadline time, persist, and recalculate.
            var deadline = UnbiasedTime.Instance.UtcNow().AddHours(CurrentOffer.Hours);
            Prefs.SetTimeUtc(OfferDeadlineKey, deadline);
            return GetDeadline(this.OfferDeadlineKey);
        }

        /// <summary>
        /// Walks the offers in FindTimed order. StarterPack is expired once the golden-skins check
        /// passes, and any candidate whose saved deadline has passed is expired; the first survivor
        /// is returned, and one with no saved deadline counts as fresh.
        /// </summary>
        private TimedIAP SelectFirstAvailableOffer()
        {
            var candidates = MerchandiseData.Instance.FindTimed();
            foreach (var candidate in candidates)
            {
                if (candidate.NameRef == "StarterPack" && CheckGoldenSkins())
                {
                    candidate.SetExpired();
                }

                if (candidate.IsExpired())
                {
                    continue;
                }

                var deadlineKey = GenerateOfferDeadlineKey(candidate);
                if (PlayerPrefs.HasKey(deadlineKey))
                {
                    var deadline = GetDeadline(deadlineKey);
                    var delta = deadline - UnbiasedTime.Instance.UtcNow();
                    if (delta.TotalSeconds < 0)
                    {
                        candidate.SetExpired();
                        continue;
                    }
                }
                return candidate;
            }
            return null;
        }

        private DateTime GetDeadline(string key)
        {
            // The value is a number of file-time ticks read with DateTime.FromFileTimeUtc; a
            // string that isn't a number makes long.Parse throw.
            var ticks = PlayerPrefs.GetString(key);
            var numericTicks = long.Parse(ticks);
            return DateTime.FromFileTimeUtc(numericTicks);
        }

        public bool InCoolDownPeriod()
        {
            var current = GetCooldownPeriod();
            return current > 0;
        }

        private int GetCooldownPeriod()
        {
            return PlayerPrefs.HasKey(_cooldown_key) ? PlayerPrefs.GetInt(_cooldown_key) : 0;
        }

        private void SetCooldown(int value)
        {
            PlayerPrefs.SetInt(_cooldown_key, value);
        }

        private string GenerateShownOnceKey()
        {
            // With no current offer the key is just "_shown".
            var offerName = this.CurrentOffer == null ? string.Empty : this.CurrentOffer.NameRef;
            return offerName + _popup_shown_key_prefix;
        }

        private string GenerateOfferDeadlineKey(TimedIAP offer)
        {
            return offer.NameRef + _deadline_key_prefix;
        }

        private void HandleInternetConnected(object sender, EventArgs args)
        {
            // With no offer yet, this either reselects or restarts initialization;
            // StopAllCoroutines keeps only one InitializeManager waiting.
            if (!HasActiveOffer) {
                if (Initialized) {
                    SelectNextOffer();
                } else {
                    StopAllCoroutines();
                    StartCoroutine(InitializeManager());
                }
            }
            // When no offer exists, even right after the attempt above, the piggy bank button gets
            // the spot instead.
            if (!HasActiveOffer)
            {
                PiggyBankManager.Instance.AttemptShowButton();
                return;
            }

            // The deadline is reloaded from prefs and checked, and the button shows only if the
            // offer is still valid.
            ReloadDeadline();
            CheckOfferExpiration();

            if (HasActiveOffer)
            {
                Button.Show();
            }
            else
            {
                PiggyBankManager.Instance.AttemptShowButton();
            }
        }

        private void HandleInternetDisconnected(object sender, EventArgs args)
        {
            // Only hides the UI; the current offer stays selected for when the connection returns.
            if (Popup.Visible)
            {
                Popup.Hide();
            }

            if (Button.Visible)
            {
                Button.Hide();
            }
        }

        private void CheckOfferExpiration()
        {
            // With the popup open, expiry waits, so the offer is not removed while the player is
            // looking at it.
            if (Popup.Visible)
            {
                return;
            }

            // The offer is removed when its time is up or when it has been marked expired
            // elsewhere.
            if (TimeLeft.TotalSeconds > 0 && !CurrentOffer.IsExpired())
            {
                return;
            }

            RemoveCurrentAndAttemptNext();
            PiggyBankManager.Instance.RefreshElements();
        }

        private string GenerateTimeString()
        {
            var mask = GameTextData.Instance.offerTimeMask.GetCurrent();

            // Example: 1 day, 3 h and 20 min left fills the mask with 1, 3 and 20; after the
            // deadline all three parts are 0.
            var days = TimeLeft.Days < 0 ? 0 : TimeLeft.Days;
            var hours = TimeLeft.Hours < 0 ? 0 : TimeLeft.Hours;
            var minutes = TimeLeft.Minutes < 0 ? 0 : TimeLeft.Minutes;
            return string.Format(mask, days, hours, minutes);
        }

        private bool CheckGoldenSkins()
        {
            return CheckPopup();
        }
        private bool CheckPopup()
        {
            // True only when all three listed skins are available and the golden skins popup has
            // been shown.
            return ItemManager.isAvailable(SkinType.Potus) && 
                ItemManager.isAvailable(SkinType.Vlad) && 
                ItemManager.isAvailable(SkinType.KimNukeOn) && 
                GoldenSkinsPurchasePopup.CheckWasShown();
        }

        private bool CheckTimedShownInSession()
        {
            if (!PlayerPrefs.HasKey(_shown_in_session))
            {
                PlayerPrefs.SetInt(_shown_in_session, 0);
            }

            return PlayerPrefs.GetInt(_shown_in_session) == 1;
        }
    }
}
