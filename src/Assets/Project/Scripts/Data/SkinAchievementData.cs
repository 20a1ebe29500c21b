/*
 * Decides which skin achievements the player has reached and builds the message shown when
 * offering a revive. The achievement definitions and message texts come from one asset, which is
 * loaded lazily from Resources and cached in a static field. Every static method reads that asset
 * through Instance. Progress for each skin comes from GameStatistics through FindCurrentCount, and
 * unlock state is kept in PlayerPrefs under keys made by GeneratePrefKey. GetUnlockedNowList
 * compares progress with targets and stores any new unlocks, while GetNearlyThereMessage uses the
 * first locked achievement that is close to its target.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SausageRun.Data;
using Assets.Project.Scripts.Utils;

namespace Assets.Project.Scripts.Data
{
    /// <summary>
    /// handles skin achievement data loading and checking
    /// </summary>
    public class SkinAchievementData : ScriptableObject
    {
        public static SkinAchievementData Instance
        {

            get
            {
                return GetInstance();
            }
        }

        /// <summary>
        /// Picks the text in three steps: first a nearly reached achievement, then a high-score
        /// message, then the standard revive text. An achievement text is formatted with the count
        /// as {0} and a plural suffix as {1}. For example, a count of 3 gives "s", while a count of
        /// 1 leaves the suffix empty.
        /// </summary>
        public static string GetNearlyThereMessage()
        {
            SkinAchievement achievement = FindNearlyThereAchievement();
            if (achievement != null)
            {
                string message = achievement.NearlyThereText.GetCurrent();
                int count = FindNearlyThereCount(achievement);
                string extras = string.Empty;
                if (count > 1)
                {
                    extras = "s";
                }
                return string.Format(message, count, extras);
            }

            string bestScoreMessage = GetBestScoreMessage();
            return bestScoreMessage ?? Instance.StandardReviveMessage.GetCurrent();
        }

        /// <summary>
        /// Returns null when neither score case applies, so the caller falls through to the
        /// standard message. The score is compared with the best first, so a best of zero with a
        /// non-negative score never reaches the division.
        /// </summary>
        static string GetBestScoreMessage()
        {
            float current = Player.Instance.score;
            int best = Player.Instance.bestScore;
            if (current >= best)
            {
                return Instance.BrokeHighScoreMessage.GetCurrent();
            }

            // Distance is the fraction of the best score still missing. For example, current 90
            // and best 100 give percent 0.9 and distance 0.1, which passes when
            // NearlyAtHighScoreDistance is 0.1 or more.
            float percent = current / best;
            float distance = 1 - percent;
            if (distance <= Instance.NearlyAtHighScoreDistance)
            {
                return Instance.NearlyAtHighScoreMessage.GetCurrent();
            }

            return null;
        }

        /// <summary>
        /// Turns the achievement's NearlyThereCount mode into the number placed in its text. An
        /// unhandled mode throws.
        /// </summary>
        static int FindNearlyThereCount(SkinAchievement achievement)
        {
            switch (achievement.NearlyThereCount)
            {
                case NearlyThereCountType.ShowCurrent:
                    return FindCurrentCount(achievement.Type);
                case NearlyThereCountType.ShowDistance:
                    return achievement.NearlyThereDistance;
                case NearlyThereCountType.ShowTarget:
                    return achievement.Target;
                case NearlyThereCountType.ShowCurrentDistance:
                    // Amount still needed: target 10 with a current count of 7 gives 3.
                    return achievement.Target - FindCurrentCount(achievement.Type);
                default:
                    {
                        throw new System.NotImplementedException("unknown nearly there achievement count requested");
                    }
            }
        }

        /// <summary>
        /// Scans Data in list order and returns the first locked achievement whose remaining amount
        /// is within its NearlyThereDistance, so list order decides which one wins when several
        /// qualify. For example, target 10, current 8 and distance 3 give remaining 2, which
        /// qualifies. A count above the target makes remaining negative, which also qualifies.
        /// </summary>
        static SkinAchievement FindNearlyThereAchievement()
        {
            foreach (var achievement in Instance.Data)
            {
                // should not be unlocked
                var skin = achievement.Type;
                bool isUnlocked = CheckUnlocked(skin); 
                if (isUnlocked)
                {
                    continue;
                }
                // shouldn't be an always show message
                if (achievement.NearlyThereDistance < 0)
                {
                    // A negative distance leaves the achievement out of this scan entirely.
                    continue;
                }
                int current = FindCurrentCount(skin);
                // should achievement remaining count fall into the distance range given
                int remaining = achievement.Target - current;
                if (remaining <= achievement.NearlyThereDistance)
                {
                    return achievement;
                }
            }

            return null;
        }

        public SkinAchievementData()
        {

        }

        public GameText StandardReviveMessage;

        public GameText BrokeHighScoreMessage;

        public GameText NearlyAtHighScoreMessage;

        /// <summary>
        /// Upper bound on the missing fraction of the best score, compared against 1 - score /
        /// best.
        /// </summary>
        public float NearlyAtHighScoreDistance;

        /// <summary>
        /// Achievement definitions. Their order decides which one FindNearlyThereAchievement
        /// returns first.
        /// </summary>
        public List<SkinAchievement> Data;

        static SkinAchievementData _instance;

        /// <summary>
        /// Reads live progress for a skin from GameStatistics. Some cases count totals across all
        /// runs, and others count only the current run or an unbroken streak. Any skin without a
        /// case throws, and the unlock check and the nearly-there scan both call this for locked
        /// entries in Data.
        /// </summary>
        public static int FindCurrentCount(SkinType skin)
        {
            switch (skin)
            {
                case SkinType.Zombie:
                    return GameStatistics.GetDeathCount();
                case SkinType.Cannibal:
                    return GameStatistics.GetObstacleDeathTotal(ObstacleType.Dicer);
                case SkinType.Bacon:
                    // One less than the days-in-a-row value that Pirate and Dino use directly.
                    return GameStatistics.GetDaysInARow() - 1;
                case SkinType.Finger:
                    return GameStatistics.GetObstacleDeathTotal(ObstacleType.Guillotine);
                case SkinType.Business:
                    return GameStatistics.GetItemsPickedUpInRun(ItemType.CoinSpecial);
                case SkinType.Rubber:
                    return GameStatistics.RanThroughInRow;
                case SkinType.Gummy:
                    return GameStatistics.GetTotalSausagePlayCount(SausageType.Weisswurst);
                case SkinType.Pirate:
                    return GameStatistics.GetDaysInARow();
                case SkinType.Ghost:
                    return GameStatistics.GetTotalRevivals();
                case SkinType.Acrobats:
                    return GameStatistics.GetTotalSausagePlayCount(SausageType.Blutwurst);
                case SkinType.MrSock:
                    return GameStatistics.GetPickupTotalCount(ItemType.Bun);
                case SkinType.BBoy:
                    return GameStatistics.GetPickupTotalCount(ItemType.Enlarge);
                case SkinType.Mummy:
                    return GameStatistics.GetTotalRevivals();
                case SkinType.Guard:
                    return CheckCurrentDeathInRowCount(ObstacleType.Hammer);
                case SkinType.Cowboy:
                    return GameStatistics.GetTotalObstaclesPassed();
                case SkinType.TubeMan:
                    return GameStatistics.GetLastScore();
                case SkinType.Viking:
                    return GameStatistics.ObstaclesPassedInRun;
                case SkinType.Fitness:
                    return GameStatistics.GetTotalSausagesPlayedWithCount();
                case SkinType.Dino:
                    return GameStatistics.GetDaysInARow();
                case SkinType.SoccerKing:
                    return GameStatistics.ObstaclesOfTypePassedInRun(ObstacleType.Cat);
                case SkinType.RacketBoy:
                    return GameStatistics.GetTotalSausagePlayCount(SausageType.HoneyBun);
                case SkinType.Quarterdog:
                    return GameStatistics.GetSuccessiveRunCountOfScore(100);
                case SkinType.CatSausage:
                    return CheckCurrentDeathInRowCount(ObstacleType.Cat);
                case SkinType.Bulk:
                    return GameStatistics.GetItemsPickedUpInRun(ItemType.Enlarge);
                case SkinType.DarkFather:
                    return GameStatistics.GetItemsPickedUpInRun(ItemType.Fridge);
                default:
                    throw new System.NotImplementedException(string.Format("{0} requested skin doesn't have current count", skin));
            }
        }

        public static SkinAchievement FindAchievement(SkinType skin)
        {
            List<SkinAchievement> data = LoadData();
            return data.FirstOrDefault(element => element.Type == skin);
        }

        /// <summary>
        /// Collects skins whose targets are met but which were not yet unlocked, and stores each
        /// one through SetUnlocked during the loop. A second call right after therefore returns
        /// none of those skins again.
        /// </summary>
        public static List<SkinType> GetUnlockedNowList()
        {
            List<SkinType> unlockedList = new List<SkinType>();

            List<SkinAchievement> data = LoadData();
            foreach (SkinAchievement achievement in data)
            {
                SkinType skin = achievement.Type;
                // check already unlocked 
                bool isUnlocked = CheckUnlocked(skin);
                if (isUnlocked)
                {
                    continue;
                }
                // check achievement-target is met
                bool shouldUnlock = CheckUnlockedNow(achievement);
                if (!shouldUnlock)
                {
                    continue;
                }
                // also set unlocked
                SetUnlocked(skin);
                // add to list
                unlockedList.Add(skin);
            }

            return unlockedList;
        }

        /// <summary>
        /// A skin counts as unlocked only when its stored value is exactly 1. A missing key is
        /// first written as 0, so calling this for any skin leaves an entry in PlayerPrefs.
        /// </summary>
        public static bool CheckUnlocked(SkinType skin)
        {
            string key = GeneratePrefKey(skin);
            if (!PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.SetInt(key, 0);
            }
            return PlayerPrefs.GetInt(key) == 1;
        }

        static bool CheckUnlockedNow(SkinAchievement achievement)
        {
            int target = achievement.Target;
            // get current value
            int current = FindCurrentCount(achievement.Type);
            return current >= target;
        }

        public static List<SkinAchievement> LoadData()
        {
            return Instance.Data;
        }

        /// <summary>
        /// Order: log the unlock, store 1 under the skin's key, write PlayerPrefs to disk, then
        /// call ItemManager.UpdateSkinAchievement.
        /// </summary>
        public static void SetUnlocked(SkinType skin)
        {
            LogFlurry.Skins_unlock(skin.ToString());
            // new pref_key
            PlayerPrefs.SetInt(GeneratePrefKey(skin), 1);
            // save
            PlayerPrefs.Save();
            // update confirmation dependencies
            ItemManager.UpdateSkinAchievement();
        }

        /// <summary>
        /// The key is the enum name plus "_unlocked", so renaming a SkinType value changes its key
        /// and loses the stored state.
        /// </summary>
        public static string GeneratePrefKey(SkinType skin)
        {
            return string.Format("{0}_unlocked", skin);
        }

        /// <summary>
        /// Gives the current death streak only when the latest death was caused by the expected
        /// obstacle, and 0 otherwise.
        /// </summary>
        public static int CheckCurrentDeathInRowCount(ObstacleType expected)
        {
            ObstacleType deathObstacle = GameStatistics.GetLastDeathCause();
            return expected == deathObstacle ? GameStatistics.GetDeathInARow() : 0;
        }

        /// <summary>
        /// Loads the asset on first use and caches it. If the load yields null, nothing is cached
        /// and the next access tries again.
        /// </summary>
        static SkinAchievementData GetInstance()
        {
            if (_instance != null)
            {
                return _instance;
            }

            _instance = Resources.Load<SkinAchievementData>("Data/SkinAchievements");
            return _instance;
        }
    }
}
