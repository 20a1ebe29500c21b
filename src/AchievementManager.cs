/*
 * Tracks achievement progress in PlayerPrefs and reports it through Unity's Social API. Counter
 * achievements (coins, score) add to a running total per achievement key and turn it into a 0–1
 * fraction. Set-style achievements (obstacle and skin deaths) mark one flag per kind and report
 * the share of flags that are set. Every path ends in the three-argument unlock, which scales the
 * fraction to a percentage, skips a value already recorded under the result key and reports the
 * rest. Nothing is stored or reported while the local user is not authenticated.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;



public static class AchievementManager
{
    /// <summary>
    /// Adds this run's rounded score to the SURVIVOR total and, for the zombie skin only, also to
    /// WALKING_DEAD.
    /// </summary>
    public static void UpdateScoreProgress()
    {
        int score = Mathf.RoundToInt(Singleton<Player>.Instance.score);
        saveScoreProgress(AchievementType.SURVIVOR, score);
        if (Singleton<Player>.Instance.skinType == SkinType.Zombie)
            saveScoreProgress(AchievementType.WALKING_DEAD, score);
    }

    /// <summary>
    /// Reports full completion: progress 1 becomes 100 after scaling.
    /// </summary>
    public static void unlock(AchievementType type)
    {
        if (type == AchievementType.NONE) return;
        unlock(type, 1);
    }

    public static void unlock(AchievementType type, float progress)
    {
        if (type == AchievementType.NONE) return;
        unlock(type, progress, false);
    }

    public static void unlock(AchievementType type, float progress, bool ceilToInt)
    {
        if (type == AchievementType.NONE) return;

        if (!Social.localUser.authenticated) return;

        // Progress arrives as a fraction from 0 to 1 and is reported as a percentage; ceilToInt
        // rounds a fractional percent up to the next whole one.
        if (ceilToInt)
            progress = Mathf.CeilToInt(progress * 100);
        else
            progress *= 100;

        string keyResult = StringHelper.GetAchievementResultKey(type);
        string achievementId = StringHelper.GetAchievementKey(type);
        // Only a changed value is reported; a call with the same percentage as the one last stored
        // does nothing.
        if (!PlayerPrefs.HasKey(keyResult) || PlayerPrefs.GetFloat(keyResult) != progress)
        {
            // The value is stored before reporting so repeated calls do not report it again. A
            // failed report clears it, so a later call reports it again.
            PlayerPrefs.SetFloat(keyResult, progress);
            Social.ReportProgress (achievementId, progress, (bool success) => {
                if (success)
                    PlayerPrefs.SetFloat(keyResult, progress);
                else
                    PlayerPrefs.DeleteKey(keyResult);
                PlayerPrefs.Save();
            });
        }
    }

    /// <summary>
    /// Adds progress to a running total saved under the achievement key; only ROI and CARDIO turn
    /// that total into a report, while other types just accumulate.
    /// </summary>
    public static void setCoinProgress(AchievementType type, int progress)
    {
        if(type == AchievementType.NONE) return;
        int keySave = 0;
        string key = StringHelper.GetAchievementKey(type);
        if (PlayerPrefs.HasKey(key))
            keySave = PlayerPrefs.GetInt(key);
        int total = keySave + progress;
        PlayerPrefs.SetInt(key, total);
        PlayerPrefs.Save();
        switch (type)
        {
            case AchievementType.ROI:
                // Integer division gives one percent per 5 coins, so 500 completes ROI; for
                // example, a total of 250 gives 250/5 = 50, which becomes 0.5 and is reported as
                // 50.
                unlock(AchievementType.ROI, Mathf.Clamp(0.01f * (total / 5), 0 , 1), true);
            break;
            case AchievementType.CARDIO:
                // Every 3 counts as one percent, so a total of 300 completes CARDIO.
                unlock(AchievementType.CARDIO, Mathf.Clamp(0.01f * (total / 3), 0, 1), true);
            break;
        }
    }

    /// <summary>
    /// Reports the stored total plus score in the same way as saveScoreProgress but does not write
    /// the sum back, so the stored total stays as it was.
    /// </summary>
    public static void setScoreProgress(AchievementType type, int score)
    {
        if (type == AchievementType.NONE) return;
        int keySave = 0;
        string key = StringHelper.GetAchievementKey(type);
        if (PlayerPrefs.HasKey(key))
            keySave = PlayerPrefs.GetInt(key);
        switch (type)
        {
            case AchievementType.WALKING_DEAD:
                unlock(AchievementType.WALKING_DEAD, Mathf.Clamp(0.01f * ((keySave + score) / 10), 0, 1), true);
                break;
            case AchievementType.SURVIVOR:
                unlock(AchievementType.SURVIVOR, Mathf.Clamp(0.01f * ((keySave + score) / 20), 0, 1), true);
                break;
        }
    }
    /// <summary>
    /// Persists the new total before reporting; WALKING_DEAD completes at 1000 accumulated score
    /// (10 per percent) and SURVIVOR at 2000 (20 per percent).
    /// </summary>
    public static void saveScoreProgress(AchievementType type, int score)
    {
        if (type == AchievementType.NONE) return;
        int keySave = 0;
        string key = StringHelper.GetAchievementKey(type);
        if (PlayerPrefs.HasKey(key))
            keySave = PlayerPrefs.GetInt(key);
        PlayerPrefs.SetInt(key, keySave+score);
        PlayerPrefs.Save();
        switch (type)
        {
            case AchievementType.WALKING_DEAD:
                unlock(AchievementType.WALKING_DEAD, Mathf.Clamp(0.01f * ( (keySave + score)  / 10), 0, 1), true);
                break;
            case AchievementType.SURVIVOR:
                unlock(AchievementType.SURVIVOR, Mathf.Clamp(0.01f * ((keySave + score) / 20), 0, 1), true);
                break;
        }
    }

    public static void setDeathProgress(ObstacleType type)
    {
        // Variants are folded into their base obstacle so each base kind owns one flag; kinds
        // outside this list are not counted at all.
        switch (type) {
            case ObstacleType.InvertedVerticalSaw:
                type = ObstacleType.VerticalSaw;
                break;
            case ObstacleType.InvertedDoubleVerticalSaw:
                type = ObstacleType.DoubleVerticalSaw;
                break;
            case ObstacleType.TripleBurner:
            case ObstacleType.DoubleBurner:
                type = ObstacleType.Burner;
                break;
            case ObstacleType.TripleGuillotine:
            case ObstacleType.DoubleGuillotine:
                type = ObstacleType.Guillotine;
                break;
            case ObstacleType.Guillotine:
            case ObstacleType.Slicer:
            case ObstacleType.VerticalSaw:
            case ObstacleType.Dicer:
            case ObstacleType.DoubleVerticalSaw:
            case ObstacleType.Burner:
            case ObstacleType.Hammer:
            case ObstacleType.RotatingKnives:
                break;
            default: return;
        }
        // The flag is indexed by the enum value, so achievObstacleKeys needs an entry at each base
        // type's position.
        PlayerPrefs.SetInt(StringHelper.achievObstacleKeys[(int)type], 1);
        PlayerPrefs.Save();
        int totalObst = 0;
        for (int i = 0; i < StringHelper.achievObstacleKeys.Length; i++)
        {
            if (PlayerPrefs.HasKey(StringHelper.achievObstacleKeys[i]) && PlayerPrefs.GetInt(StringHelper.achievObstacleKeys[i]) == 1)
            {
                totalObst++;
            }
        }
        // Share of flagged kinds, reported without rounding; for example, 3 set out of 8 keys
        // gives 0.375, reported as 37.5.
        float prog = (float)totalObst / (float)StringHelper.achievObstacleKeys.Length;
        unlock( AchievementType.DIE_HARD, prog);
    }

    public static void setDeathProgress(SkinType type)
    {
        string key = StringHelper.GetAchievSkinKey(type);
        // An empty key means this skin does not count toward BARBECUE.
        if (string.IsNullOrEmpty(key))
        {
            return;
        }
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.Save();
        int totalSkin = 0;
        // The count casts 0..count-1 to SkinType, so only skins at the first enum values can be
        // counted.
        for(int i = 0; i < StringHelper.AchievSkinKeyCount(); i ++)
        {
            SkinType s = (SkinType)i;
            string skinKey = StringHelper.GetAchievSkinKey(s);
            if (PlayerPrefs.HasKey(skinKey) && PlayerPrefs.GetInt(skinKey) == 1)
            {
                totalSkin++;
            }
        }
        float prog = (float)totalSkin / (float)StringHelper.AchievSkinKeyCount();
        unlock(AchievementType.BARBECUE, prog);
    }
}
