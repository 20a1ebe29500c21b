/*
 * Keeps game statistics in two places: per-run counters held in static fields, which callers reset
 * between runs, and lifetime counters persisted in PlayerPrefs under string keys. Persistent
 * counters go through GetInt, which seeds a missing key with 0, and IncrementCount, which reads
 * the value and writes it back plus one. Most mutating methods raise a matching static event after
 * the write so listeners can re-check progress. The static constructor loads the recent-run score
 * history and builds the per-run item dictionary, so both exist before any member is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Project.Scripts.Utils;
using SausageRun.Data;
using SausageRun.ShopComponents;
using UnityEngine;

namespace Assets.Project.Scripts.Utils
{
    /// <summary>
    /// used for Reaching Highest Point in current Session. (Collect x amount of Coins in a Single Race. 
    /// // (Travel x Distance in a Single Race. - used for Travelling) 
    /// ----
    /// USed for Lifetime Achieved stats. (Collect x amount of Coins in lifetime.
    /// - - // (Travel Total x distance in lifetime.)  - used for Seasonal Badges.
    /// </summary>
    public static class GameStatistics
    {
        /// <summary>
        /// Per-run pickup counts. Only the CoinSpecial, Enlarge and Fridge keys exist, so
        /// incrementing or reading any other ItemType throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<ItemType, int> ItemInARow;

        public static int CurrentZoomPercentage = 100;
        public static int CurrentSpeedPercentage = 100;
        public static event System.Action OnDeathCountChanged;
        public static event System.Action OnObstacleDeathChanged;
        public static event System.Action OnDaysInARowChanged;
        public static event System.Action OnItemsPickedUpInRunChanged;
        public static event System.Action OnRanThroughInRowChanged;
        public static event System.Action OnSausageTypePlayCountChanged;
        public static event System.Action OnTotalRevivalsChanged;
        public static event System.Action OnPickUpTotalCountChanged;
        public static event System.Action OnObstacleDeathInRowChanged;
        public static event System.Action OnObstaclePassedChanged;
        public static event System.Action OnScoreChanged;
        public static event System.Action OnTotalSausagesPlayCountChanged;
        /// <summary>
        /// Number of consecutive UpdateRanThroughInRow calls made while the player was running. A
        /// call while not running or a ResetRanThroughInRow call returns it to 0.
        /// </summary>
        public static int RanThroughInRow { get; private set; }
        /// <summary>
        /// Tracks over the course of the run the SPECIAL coins have been collected
        /// </summary>
        public static int SpecialCoinsPickedupInRun { get; private set; }
        /// <summary>
        /// /Tracks the number of obstacles passed in this run
        /// </summary>
        public static int ObstaclesPassedInRun { get; private set; }

        
        /// <summary>
        /// Holds one slot per ObstacleType name, indexed by the enum's integer value. Indexing by
        /// (int)obstacleType stays in range only while the enum values run contiguously from 0.
        /// </summary>
        private static int[] mObstaclesOfTypePassedInRun = new int[System.Enum.GetNames(typeof(ObstacleType)).Length];
        public static int ObstaclesOfTypePassedInRun(ObstacleType obstacleType) { return mObstaclesOfTypePassedInRun[(int)obstacleType]; }

        // Important: never modify list outside this class, the list is volatile, should be the most recent runs at all time
        private const int MAX_RUNS_TO_STORE = 10;
        /// <summary>
        /// Stores the newest score first and holds at most MAX_RUNS_TO_STORE entries. It is
        /// persisted as a semicolon-joined string under LAST_RUNS_SCORE_KEY.
        /// </summary>
        private static List<float> mLastRunsScore = new List<float>();
        private const string LAST_RUNS_SCORE_KEY = "last_runs_score";

        static GameStatistics()
        {
            LoadLastRunsScore();
            ResetItemsPickedUpInRun();
        }

        public static int GetCurrentScore()
        {
            return Mathf.RoundToInt(Player.Instance.score);
        }

        /// <summary>
        /// Returns the number of SkinShop skins that ItemManager reports as available, and throws
        /// when SkinShop.Instance is not set.
        /// </summary>
        public static int GetPlayerLevel()
        {
            if (SkinShop.Instance == null)
            {
                throw new System.NullReferenceException("shop is null");
            }

            var list = SkinShop.Instance.SkinList;

            return list.Count(element => ItemManager.isAvailable(element.type));
        }


        /// <summary>
        /// Dates are written with DateTime.ToString and read with DateTime.Parse, so both follow
        /// the current culture.
        /// </summary>
        public static void UpdateDailyRunCount()
        {
            // On the first call ever, today's date is stored so the comparison below finds no
            // change.
            if (!PlayerPrefs.HasKey(pref_key.daily_run_date))
            {
                PlayerPrefs.SetString(pref_key.daily_run_date, DateTime.Today.ToString());
            }

            var last_date = DateTime.Parse(PlayerPrefs.GetString(pref_key.daily_run_date));
            var today = DateTime.Today;

            // When the stored date differs from today, the count restarts at 0 and today is
            // saved before this run is added.
            if (today != last_date)
            {
                PlayerPrefs.SetInt(pref_key.daily_run_count, 0);
                PlayerPrefs.SetString(pref_key.daily_run_date, today.ToString());
            }

            // Example: the third run today takes the count from 2 to 3. The first run on a new day
            // goes from 0 to 1 after the reset above.
            IncrementCount(pref_key.daily_run_count);
        }

        public static int GetCurrentDayRun()
        {
            return GetInt(pref_key.daily_run_count);
        }


        public static void ResetRanThroughInRow()
        {
            RanThroughInRow = 0;
        }

        /// <summary>
        /// Example: three calls while running give 1, 2, 3, and a call while not running drops the
        /// value to 0. The event fires in either case.
        /// </summary>
        public static void UpdateRanThroughInRow()
        {
            RanThroughInRow = Player.Instance.IsRunning ? (RanThroughInRow + 1) : 0;

            if (OnRanThroughInRowChanged != null)
            {
                OnRanThroughInRowChanged();
            }
        }


        /// <summary>
        /// Causes are grouped by LockObstacleType first, so a DoubleBurner death after a Burner
        /// death counts as the same cause. On a mismatch the streak is set to 0, not 1, so two
        /// deaths in a row to the same group leave it at 1.
        /// </summary>
        public static void UpdateLastDeathCause(ObstacleType cause)
        {
            cause = LockObstacleType(cause);

            var last_death_cause = GetLastDeathCause();

            if (cause == last_death_cause)
            {
                IncrementCount(pref_key.death_in_a_row);

                if (OnObstacleDeathInRowChanged != null)
                {
                    OnObstacleDeathInRowChanged();
                }
            }
            else
            {
                PlayerPrefs.SetInt(pref_key.death_in_a_row, 0);
            }

            PlayerPrefs.SetInt(pref_key.death_cause, (int)cause);
        }

        public static int GetDeathInARow()
        {
            return GetInt(pref_key.death_in_a_row);
        }

        /// <summary>
        /// Seeds a missing key with -1 and casts the stored int directly to ObstacleType.
        /// </summary>
        public static ObstacleType GetLastDeathCause()
        {
            if (!PlayerPrefs.HasKey(pref_key.death_cause))
            {
                PlayerPrefs.SetInt(pref_key.death_cause, -1);
            }

            return (ObstacleType)PlayerPrefs.GetInt(pref_key.death_cause);
        }

        public static int GetTotalSausagePlayCount(SausageType sausage)
        {
            return GetInt(pref_key.sausage_play_count(sausage));
        }

        public static void IncrementSausagePlayCount(SausageType sausage)
        {
            IncrementCount(pref_key.sausage_play_count(sausage));

            if (OnSausageTypePlayCountChanged != null)
            {
                OnSausageTypePlayCountChanged();
            }
        }



        public static void SetLastScore(int score)
        {
            PlayerPrefs.SetInt(pref_key.last_score, score);

            if (OnScoreChanged != null)
            {
                OnScoreChanged();
            }
        }

        public static int GetLastScore()
        {
            return GetInt(pref_key.last_score);
        }

        public static int GetDaysInARow()
        {
            return GetInt(pref_key.days_in_a_row);
        }

        /// <summary>
        /// Works in whole days between the stored last_date and today. With 0 days, nothing
        /// changes. With 1 day, the streak goes up by one and the event fires. Any other
        /// difference, including a negative one, restarts the streak at 1. Whenever the difference
        /// is non-zero, last_date is rewritten to today. On the first call, both keys are seeded,
        /// so the difference is 0 and the method returns.
        /// </summary>
        public static void UpdateDaysInARow()
        {
            if (!PlayerPrefs.HasKey(pref_key.last_date))
            {
                PlayerPrefs.SetString(pref_key.last_date, DateTime.Today.ToString());
            }

            if (!PlayerPrefs.HasKey(pref_key.days_in_a_row))
            {
                PlayerPrefs.SetInt(pref_key.days_in_a_row, 1);
            }

            var last_date = GetLastDate();
            var today = DateTime.Today;
            var day_of_diff = (today - last_date);

            var days = day_of_diff.Days;

            if (days == 0)
            {
                return;
            }

            PlayerPrefs.SetString(pref_key.last_date, DateTime.Today.ToString());

            if (days == 1)
            {
                IncrementCount(pref_key.days_in_a_row);

                if (OnDaysInARowChanged != null)
                {
                    OnDaysInARowChanged();
                }
            }
            else
            {
                PlayerPrefs.SetInt(pref_key.days_in_a_row, 1);
            }
        }

        /// <summary>
        /// Throws when the key is missing or holds text that DateTime.Parse cannot read.
        /// UpdateDaysInARow seeds the key before calling this.
        /// </summary>
        public static DateTime GetLastDate()
        {
            var output = PlayerPrefs.GetString(pref_key.last_date);
            var final_date = DateTime.Parse(output);
            return final_date;
        }



        /// <summary>
        /// Example: DoubleVerticalSaw is grouped as VerticalSaw and counted under
        /// "verticalsaw_death_count". The getter applies the same grouping, so reads find the keys
        /// that writes used.
        /// </summary>
        public static void IncrementObstacleDeathTotal(ObstacleType type)
        {
            type = LockObstacleType(type);

            var key = type.ToString().ToLower() + "_death_count";

            IncrementCount(key);

            if (OnObstacleDeathChanged != null)
            {
                OnObstacleDeathChanged();
            }
        }

        public static int GetObstacleDeathTotal(ObstacleType type)
        {
            type = LockObstacleType(type);
            var key = type.ToString().ToLower() + "_death_count";

            return GetInt(key);
        }

        /// <summary>
        /// Example: with ten stored scores, the new score goes to index 0 and the oldest, now at
        /// index 10, is removed. The list is saved after every report.
        /// </summary>
        public static void ReportScoreInCurrentRun(float score)
        {
            mLastRunsScore.Insert(0, score);

            if (mLastRunsScore.Count > MAX_RUNS_TO_STORE)
            {
                mLastRunsScore.RemoveRange(MAX_RUNS_TO_STORE, mLastRunsScore.Count - MAX_RUNS_TO_STORE);
            }

            SaveLastRunsScore();
        }

        /// <summary>
        /// Counts back from the newest run and stops at the first score below the threshold.
        /// Example: history [120, 90, 150] with threshold 100 gives 1, because 90 ends the streak
        /// even though 150 qualifies.
        /// </summary>
        public static int GetSuccessiveRunCountOfScore(float score)
        {
            var count = 0;

            for (int i = 0; i < mLastRunsScore.Count; i++)
            {
                if (mLastRunsScore[i] >= score)
                {
                    count++;
                }
                else
                {
                    break;
                }
            }

            return count;
        }

        /// <summary>
        /// Folds double, triple and inverted-double variants onto one base type for death
        /// statistics, and passes unlisted types through unchanged. IncrementObstaclePassed does
        /// not use this grouping, so per-type pass counts stay separate.
        /// </summary>
        private static ObstacleType LockObstacleType(ObstacleType type)
        {
            switch (type)
            {
                case ObstacleType.VerticalSaw:
                case ObstacleType.DoubleVerticalSaw:
                    return ObstacleType.VerticalSaw;

                case ObstacleType.InvertedVerticalSaw:
                case ObstacleType.InvertedDoubleVerticalSaw:
                    return ObstacleType.InvertedVerticalSaw;

                case ObstacleType.Burner:
                case ObstacleType.DoubleBurner:
                case ObstacleType.TripleBurner:
                    return ObstacleType.Burner;

                case ObstacleType.Guillotine:
                case ObstacleType.DoubleGuillotine:
                case ObstacleType.TripleGuillotine:
                    return ObstacleType.Guillotine;

                default:
                    return type;
            }
        }


        /// <summary>
        /// The lifetime key is the lower-cased enum name followed by "_pickup_count".
        /// </summary>
        public static void IncrementPickupTotalCount(ItemType type)
        {
            var key = type.ToString().ToLower() + "_pickup_count";

            IncrementCount(key);

            if (OnPickUpTotalCountChanged != null)
            {
                OnPickUpTotalCountChanged();
            }
        }

        public static int GetPickupTotalCount(ItemType type)
        {
            var key = type.ToString().ToLower() + "_pickup_count";

            return GetInt(key);
        }

        public static void IncrementTotalRevivals()
        {
            IncrementCount("totalRevivals");

            if (OnTotalRevivalsChanged != null)
            {
                OnTotalRevivalsChanged();
            }
        }

        public static int GetTotalRevivals()
        {
            return GetInt("totalRevivals");
        }

        /// <summary>
        /// Also runs from the static constructor. Replacing the dictionary restores the three
        /// tracked keys, each at 0.
        /// </summary>
        public static void ResetItemsPickedUpInRun()
        {
            ItemInARow = new Dictionary<ItemType, int>()
            {
                {ItemType.CoinSpecial,0},
                {ItemType.Enlarge,0},
                {ItemType.Fridge,0}
            };
        }

        public static void IncrementItemPickedUpInRun(ItemType type)
        {
            ItemInARow[type]++;

            if (OnItemsPickedUpInRunChanged != null)
            {
                OnItemsPickedUpInRunChanged();
            }
        }

        public static int GetItemsPickedUpInRun(ItemType type)
        {
            return ItemInARow[type];
        }






        /// <summary>
        /// Clears the run total and every per-type slot, and leaves the lifetime
        /// totalObstaclesPassed key untouched.
        /// </summary>
        public static void ResetObstaclesPassedInRun()
        {
            ObstaclesPassedInRun = 0;
            for (int i = 0; i < mObstaclesOfTypePassedInRun.Length; i++) mObstaclesOfTypePassedInRun[i] = 0;
        }

        /// <summary>
        /// Each pass updates three counters: the persisted lifetime total, the run total and the
        /// run count for this exact type. It then raises the event and, when
        /// GameplayUI.ObstacleCounter is set, writes the run total into that text.
        /// </summary>
        public static void IncrementObstaclePassed(ObstacleType obstacleType)
        {
            IncrementCount("totalObstaclesPassed");
            ++ObstaclesPassedInRun;
            ++mObstaclesOfTypePassedInRun[(int)obstacleType];

            if (OnObstaclePassedChanged != null)
            {
                OnObstaclePassedChanged();
            }

            if (GameplayUI.ObstacleCounter != null)
            {
                GameplayUI.ObstacleCounter.text = string.Format("ob::{0}", ObstaclesPassedInRun);
            }
        }

        public static int GetTotalObstaclesPassed()
        {
            return GetInt("totalObstaclesPassed");
        }

        /// <summary>
        /// Counts the SausageType values whose played_with flag equals 1. Checking a type also
        /// writes 0 for its flag when the flag is absent.
        /// </summary>
        public static int GetTotalSausagesPlayedWithCount()
        {
            var sausage_types = System.Enum.GetValues(typeof(SausageType));

            var total_played_with = sausage_types.Cast<SausageType>().Count(CheckPlayedWith);

            return total_played_with;
        }

        public static bool CheckPlayedWith(SausageType sausage)
        {
            var key = string.Format("played_with_{0}", sausage);

            if (!PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.SetInt(key, 0);
            }

            return PlayerPrefs.GetInt(key) == 1;
        }

        /// <summary>
        /// Repeated calls leave the flag at 1, so each type counts once in
        /// GetTotalSausagesPlayedWithCount.
        /// </summary>
        public static void SetPlayedSausageType(SausageType sausage)
        {
            var key = string.Format("played_with_{0}", sausage);

            PlayerPrefs.SetInt(key, 1);

            if (OnTotalSausagesPlayCountChanged != null)
            {
                OnTotalSausagesPlayCountChanged();
            }
        }


        public static void IncrementDeathCount()
        {
            IncrementCount(StringHelper.deathCount);

            if (OnDeathCountChanged != null)
            {
                OnDeathCountChanged();
            }
        }

        public static int GetDeathCount()
        {
            return GetInt(StringHelper.deathCount);
        }

        #region Utilities

        /// <summary>
        /// A missing key counts as 0, so the first call stores 1.
        /// </summary>
        static void IncrementCount(string pref_key)
        {
            var count = GetInt(pref_key);
            PlayerPrefs.SetInt(pref_key, count + 1);
        }

        /// <summary>
        /// A read alone creates the PlayerPrefs entry when it is missing.
        /// </summary>
        static int GetInt(string pref_key)
        {
            if (!PlayerPrefs.HasKey(pref_key))
            {
                PlayerPrefs.SetInt(pref_key, 0);
            }

            return PlayerPrefs.GetInt(pref_key);
        }

        /// <summary>
        /// Splits on ';' into at most MAX_RUNS_TO_STORE parts and parses each part as a float with
        /// the current culture. If any part fails to parse, the exception is swallowed and
        /// mLastRunsScore keeps its previous contents, which is an empty list at startup.
        /// </summary>
        private static void LoadLastRunsScore()
        {
            var data = PlayerPrefs.GetString(LAST_RUNS_SCORE_KEY, string.Empty);

            var parts = data.Split(new char[] { ';' }, MAX_RUNS_TO_STORE);

            var lastRunsScore = new List<float>();

            try
            {
                lastRunsScore.AddRange(parts.Select(float.Parse));
                mLastRunsScore = lastRunsScore;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Joins scores newest first with ';', the format LoadLastRunsScore reads back.
        /// float.ToString formats with the current culture.
        /// </summary>
        private static void SaveLastRunsScore()
        {
            var data = string.Join(";", mLastRunsScore.Select(x => x.ToString()).ToArray());

            PlayerPrefs.SetString(LAST_RUNS_SCORE_KEY, data);
        }

        /// <summary>
        /// Fixed PlayerPrefs key names. sausage_play_count builds one key per type from the enum
        /// name, so Smoked gives "Smoked_play_count".
        /// </summary>
        public static class pref_key
        {
            public const string last_date = "last_date";
            public const string days_in_a_row = "days_in_a_row";
            public const string last_score = "last_score";
            public const string death_in_a_row = "death_in_a_row";
            public const string death_cause = "death_cause";
            public const string daily_run_date = "daily_run_date";
            public const string daily_run_count = "daily_run_count";

            public static string sausage_play_count(SausageType sausage) { return string.Format("{0}_play_count", sausage); }
        }

        #endregion
    }
}
