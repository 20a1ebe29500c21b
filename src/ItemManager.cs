/*
 * Keeps the player's unlocked sausage types and skins, current selections and skin-trial values in
 * PlayerPrefs, under keys built by StringHelper. The static constructor runs on first use of the
 * class: it makes sure the Smoked sausage and Default skin are unlocked and selected, then pushes
 * sausage and skin achievement progress. unlock writes the unlocked state and recomputes
 * achievements, while block only writes the locked state. Each property getter saves a default
 * value when its key is missing, and every PlayerPrefs write here is followed by Save.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SausuageRun.Data;
using SausuageRun.Utilities;
using SausageRun.Data;
using Assets.Project.Scripts.Helpers;
using Assets.Project.Scripts.Data;

public static class ItemManager
{
    /// <summary>
    /// Fixed ordered lists filled in the static constructor; the counting and unlock loops below
    /// read SkinData.Instance.SkinList, not skinList.
    /// </summary>
    public static SausageType[] playerList;
    public static SkinType[] skinList;

    static ItemManager()
    {
        playerList = new SausageType[] {
            SausageType.Smoked,
            SausageType.Weisswurst,
            SausageType.Blutwurst
        };

        skinList = new SkinType[] {
            SkinType.Default,
            SkinType.Ninja,
            SkinType.Fitness,
            SkinType.PotatoHead,
            SkinType.Business,
            SkinType.Bacon,

            SkinType.Carrot,
            SkinType.Cowboy,
            SkinType.Knight,
            SkinType.Plumber,
            SkinType.Robot,
            SkinType.Skeleton,

            SkinType.Zombie,
            SkinType.Chocolate,

            SkinType.Viking,

            SkinType.Ghost,
        };

        //Make sure the first Sausage Type is Unlocked from the start
        if (!isAvailable(SausageType.Smoked))
        {
            // The selection is reset only when Smoked is not yet unlocked, so a saved choice
            // survives later loads.
            unlock(SausageType.Smoked);
            currentType = SausageType.Smoked;
        }

        //Make sure the default skin is Unlocked from the start
        if (!isAvailable(SkinType.Default))
        {
            // Same rule for skins: the Default skin is selected only when it was not already
            // unlocked.
            unlock(SkinType.Default);
            currentSkin = SkinType.Default;
        }

        //Progress Achievement if needed
        float progress = 0f;

        // Here each extra sausage adds 0.5: Weisswurst alone gives 0.5, and both give 1.0.
        if (isAvailable(SausageType.Weisswurst))
            progress += 0.5f;

        if (isAvailable(SausageType.Blutwurst))
            progress += 0.5f;

        AchievementManager.unlock(AchievementType.SAUSAGE_PARTY, progress);

        //Update Skin Achievement
        UpdateSkinAchievement();
    }

    /// <summary>
    /// When the key is missing, the getter stores 0, unlocks Smoked and returns Smoked, so the
    /// first read has side effects.
    /// </summary>
    public static SausageType currentType
    {
        get
        {
            SausageType type = SausageType.Smoked;

            if (PlayerPrefs.HasKey(StringHelper.selectedType))
            {
                type = (SausageType)PlayerPrefs.GetInt(StringHelper.selectedType);
            }
            else
            {
                PlayerPrefs.SetInt(StringHelper.selectedType, 0);
                PlayerPrefs.Save();

                unlock(SausageType.Smoked);
            }

            return type;
        }
        set
        {
            PlayerPrefs.SetInt(StringHelper.selectedType, (int)value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Follows the same pattern as currentType: a missing key stores 0, unlocks Default and returns
    /// Default.
    /// </summary>
    public static SkinType currentSkin
    {
        get
        {
            SkinType skin = SkinType.Default;

            if (PlayerPrefs.HasKey(StringHelper.selectedSkin))
            {
                skin = (SkinType)PlayerPrefs.GetInt(StringHelper.selectedSkin);
            }
            else
            {
                PlayerPrefs.SetInt(StringHelper.selectedSkin, 0);
                PlayerPrefs.Save();

                unlock(SkinType.Default);
            }

            return skin;
        }
        set
        {
            PlayerPrefs.SetInt(StringHelper.selectedSkin, (int)value);
            PlayerPrefs.Save();
        }
    }

    //Try a Skin
    public static SkinType trialSkin
    {
        get
        {
            // None means no skin is on trial; a missing key is saved as None on first read.
            SkinType skin = SkinType.None;

            if (PlayerPrefs.HasKey(StringHelper.trialSkin))
            {
                skin = (SkinType)PlayerPrefs.GetInt(StringHelper.trialSkin);
            }
            else
            {
                PlayerPrefs.SetInt(StringHelper.trialSkin, (int)SkinType.None);
                PlayerPrefs.Save();
            }

            return skin;
        }
        set
        {
            PlayerPrefs.SetInt(StringHelper.trialSkin, (int)value);
            PlayerPrefs.Save();
        }
    }

    //Last Skin
    public static SkinType lastSkin
    {
        get
        {
            SkinType skin = SkinType.None;

            if (PlayerPrefs.HasKey(StringHelper.lastSkin))
            {
                skin = (SkinType)PlayerPrefs.GetInt(StringHelper.lastSkin);
            }
            else
            {
                PlayerPrefs.SetInt(StringHelper.lastSkin, (int)SkinType.None);
                PlayerPrefs.Save();
            }

            return skin;
        }
        set
        {
            PlayerPrefs.SetInt(StringHelper.lastSkin, (int)value);
            PlayerPrefs.Save();
        }
    }

    //Last Trial Skin
    public static SkinType lastTrialSkin
    {
        get
        {
            SkinType skin = SkinType.None;

            if (PlayerPrefs.HasKey(StringHelper.lastTrialSkin))
            {
                skin = (SkinType)PlayerPrefs.GetInt(StringHelper.lastTrialSkin);
            }
            else
            {
                PlayerPrefs.SetInt(StringHelper.lastTrialSkin, (int)SkinType.None);
                PlayerPrefs.Save();
            }

            return skin;
        }
        set
        {
            PlayerPrefs.SetInt(StringHelper.lastTrialSkin, (int)value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Stored as a plain int; a missing key is read as 0 and saved as 0.
    /// </summary>
    public static int trialCount
    {
        get
        {
            int count = 0;
            if (PlayerPrefs.HasKey(StringHelper.trialCount))
                count = PlayerPrefs.GetInt(StringHelper.trialCount);
            else
            {
                PlayerPrefs.SetInt(StringHelper.trialCount, 0);
                PlayerPrefs.Save();
            }

            return count;
        }
        set
        {
            PlayerPrefs.SetInt(StringHelper.trialCount, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Follows the same pattern as trialCount, defaulting to 0.
    /// </summary>
    public static int trialCooldown
    {
        get
        {
            int count = 0;
            if (PlayerPrefs.HasKey(StringHelper.trialCooldown))
                count = PlayerPrefs.GetInt(StringHelper.trialCooldown);
            else
            {
                PlayerPrefs.SetInt(StringHelper.trialCooldown, 0);
                PlayerPrefs.Save();
            }

            return count;
        }
        set
        {
            PlayerPrefs.SetInt(StringHelper.trialCooldown, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// True only for the skin currently stored as trialSkin; with no trial active that value is
    /// None.
    /// </summary>
    public static bool IsTrialSkin(SkinType type)
    {
        return type == trialSkin;
    }

    /// <summary>
    /// Counts the SkinData skins that isAvailable reports as unlocked and sends all-or-nothing
    /// progress to three achievements. For example, 7 unlocked out of 16 gives Shopper 1, Hoarder 1
    /// and Collector 0.
    /// </summary>
    public static void UpdateSkinAchievement()
    {
        var count = 0;
        var list = SkinData.Instance.SkinList;

        foreach (var element in list)
        {
            count += isAvailable(element.Type) ? 1 : 0;
        }

        float progress;

        //Shopper
        progress = count >= 3 ? 1 : 0;
        AchievementManager.unlock(AchievementType.SHOPPER, progress);

        //Hoarder
        progress = count >= 6 ? 1 : 0;
        AchievementManager.unlock(AchievementType.HOARDER, progress);

        //Collector
        progress = count >= list.Count ? 1 : 0;
        // Collector needs every listed skin, including the achievement-based ones that isAvailable
        // checks through SkinAchievementData.
        AchievementManager.unlock(AchievementType.COLLECTOR, progress);
    }

    //Check if the Sausage Type is available
    public static bool isAvailable(SausageType type)
    {
        // A sausage is available only when its key exists and holds Unlocked; a missing key counts
        // as locked.
        var key = StringHelper.GetSausageKey(type);
        return PlayerPrefs.HasKey(key) && PlayerPrefs.GetInt(key) == (int)SausageUnlockState.Unlocked;
    }

    public static bool isAvailable(SkinType type)
    {
        var key = StringHelper.GetSkinKey(type);

        // A stored key takes precedence over achievement data, so block can lock a skin earned by
        // achievement; only a missing key defers to SkinAchievementData.
        if (PlayerPrefs.HasKey(key))
            return PlayerPrefs.GetInt(key) == (int)SkinUnlockState.Unlocked;

        return SkinAchievementData.CheckUnlocked(type);
    }

    public static void unlock(SausageType type)
    {
        var key = StringHelper.GetSausageKey(type);
        PlayerPrefs.SetInt(key, (int)SausageUnlockState.Unlocked);
        PlayerPrefs.Save();

        // Progress is 0.33, plus 0.33 if Weisswurst is unlocked and 0.34 if Blutwurst is; with
        // both, 0.33 + 0.33 + 0.34 = 1.0.
        float progress = 0.33f;

        if (isAvailable(SausageType.Weisswurst))
            progress += 0.33f;

        if (isAvailable(SausageType.Blutwurst))
            progress += 0.34f;

        AchievementManager.unlock(AchievementType.SAUSAGE_PARTY, progress);
    }

    public static void unlock(SkinType type)
    {
        // The Default skin is skipped for the levelUp call, so its unlock at startup does not
        // trigger it.
        if (type != SkinType.Default)
        {
            LogDNA.levelUp(type);
        }

        Assets.Project.Scripts.Utils.LogFlurry.Skins_unlock(type.ToString());

        var key = StringHelper.GetSkinKey(type);
        PlayerPrefs.SetInt(key, (int)SkinUnlockState.Unlocked);
        PlayerPrefs.Save();

        UpdateSkinAchievement();
    }

    /// <summary>
    /// Writes the same stored state and updates achievements like unlock(SkinType), but without its
    /// two logging calls.
    /// </summary>
    public static void unlockEaster(SkinType type)
    {
        var key = StringHelper.GetSkinKey(type);
        PlayerPrefs.SetInt(key, (int)SkinUnlockState.Unlocked);
        PlayerPrefs.Save();

        UpdateSkinAchievement();
    }

    /// <summary>
    /// Writes Locked rather than deleting the key, and does not recompute achievements.
    /// </summary>
    public static void block(SausageType type)
    {
        var key = StringHelper.GetSausageKey(type);
        PlayerPrefs.SetInt(key, (int)SausageUnlockState.Locked);
        PlayerPrefs.Save();
    }


    public static void block(SkinType type)
    {
        var key = StringHelper.GetSkinKey(type);
        PlayerPrefs.SetInt(key, (int)SkinUnlockState.Locked);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Locks only the two extra sausages; Smoked stays unlocked.
    /// </summary>
    public static void lockGameModes()
    {
        if (isAvailable(SausageType.Blutwurst))
            block(SausageType.Blutwurst);

        if (isAvailable(SausageType.Weisswurst))
            block(SausageType.Weisswurst);
    }

    /// <summary>
    /// Locks every listed skin except Default, writing only those currently available.
    /// </summary>
    public static void lockAllSkins()
    {
        if (isAvailable(SkinType.Ninja))
            block(SkinType.Ninja);

        if (isAvailable(SkinType.Bacon))
            block(SkinType.Bacon);

        if (isAvailable(SkinType.Business))
            block(SkinType.Business);

        if (isAvailable(SkinType.Fitness))
            block(SkinType.Fitness);

        if (isAvailable(SkinType.PotatoHead))
            block(SkinType.PotatoHead);

        if (isAvailable(SkinType.Carrot))
            block(SkinType.Carrot);

        if (isAvailable(SkinType.Cowboy))
            block(SkinType.Cowboy);

        if (isAvailable(SkinType.Knight))
            block(SkinType.Knight);

        if (isAvailable(SkinType.Plumber))
            block(SkinType.Plumber);

        if (isAvailable(SkinType.Robot))
            block(SkinType.Robot);

        if (isAvailable(SkinType.Skeleton))
            block(SkinType.Skeleton);

        if (isAvailable(SkinType.Zombie))
            block(SkinType.Zombie);

        if (isAvailable(SkinType.Chocolate))
            block(SkinType.Chocolate);

        if (isAvailable(SkinType.Viking))
            block(SkinType.Viking);

        if (isAvailable(SkinType.Ghost))
            block(SkinType.Ghost);
    }

    public static void unlockGameModes()
    {
        if (!isAvailable(SausageType.Blutwurst))
            unlock(SausageType.Blutwurst);

        if (!isAvailable(SausageType.Weisswurst))
            unlock(SausageType.Weisswurst);
    }

    /// <summary>
    /// Coin-based skins go through unlock, which also logs and updates achievements;
    /// achievement-based skins are marked in SkinAchievementData instead. A skin with neither flag
    /// is left unchanged.
    /// </summary>
    public static void unlockAllSkins()
    {
        var list = SkinData.Instance.SkinList;

        for (var i = 0; i < list.Count; i++)
        {
            var element = list[i];
            if (element.IsCoinBased)
                unlock(element.Type);

            if(element.IsAchievementBased)
                SkinAchievementData.SetUnlocked(element.Type);
        }
    }

    /// <summary>
    /// Returns the locked skins that are neither achievement-based nor IAP, in SkinData order; the
    /// array is empty when none are left.
    /// </summary>
    public static SkinType[] getCoinBasedLockedSkins()
    {
        var list = new List<SkinType>();

        var data = SkinData.Instance.SkinList;
        for(var i = 0; i < data.Count; i++)
        {
            var element = data[i];
            var type = element.Type;

            if (isAvailable(type))
                continue;

            if (element.IsAchievementBased)
                continue;

            if (element.IsIAP)
                continue;

            list.Add(type);
        }

        return list.ToArray();
    }
}
