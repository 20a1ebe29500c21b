/*
 * Reports skin-achievement progress to LogDNA whenever a GameStatistics counter changes. Awake
 * first restores the last reported counts from PlayerPrefs, then subscribes one static handler per
 * statistic; each handler passes the skins that statistic drives to ProcessSkinAchievements. That
 * method reports a skin only when its count, capped at the target, rises above the stored value,
 * and it saves the dictionary when anything was reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Project.Scripts.Data;
using Assets.Project.Scripts.Utils;
using SausuageRun.Utilities;
using SausageRun.Data;
using UnityEngine;

public class SkinAchievementReporter : MonoBehaviour
{
    void Awake()
    {
        // Loading comes before subscribing so the first reports compare against saved values
        // instead of an empty dictionary.
        LoadProgressions();
        GameStatistics.OnDeathCountChanged += OnDeathCountChanged;
        GameStatistics.OnObstacleDeathChanged += OnObstacleDeathChanged;
        GameStatistics.OnDaysInARowChanged += OnDaysInARowChanged;
        GameStatistics.OnItemsPickedUpInRunChanged += OnItemsPickedUpInRunChanged;
        GameStatistics.OnRanThroughInRowChanged += OnRanThroughInRowChanged;
        GameStatistics.OnSausageTypePlayCountChanged += OnSausageTypePlayCountChanged;
        GameStatistics.OnTotalRevivalsChanged += OnTotalRevivalsChanged;
        GameStatistics.OnPickUpTotalCountChanged += OnPickUpTotalCountChanged;
        GameStatistics.OnObstacleDeathInRowChanged += OnObstacleDeathInRowChanged;
        GameStatistics.OnObstaclePassedChanged += OnObstaclePassedChanged;
        GameStatistics.OnScoreChanged += OnScoreChanged;
        GameStatistics.OnTotalSausagesPlayCountChanged += OnTotalSausagesPlayCountChanged;
    }

    static void OnDeathCountChanged()
    {
        ProcessSkinAchievements(SkinType.Zombie);
    }

    static void OnObstacleDeathChanged()
    {
        ProcessSkinAchievements(SkinType.Cannibal, SkinType.Finger);
    }

    static void OnDaysInARowChanged()
    {
        ProcessSkinAchievements(SkinType.Bacon, SkinType.Pirate, SkinType.Dino);
    }

    static void OnItemsPickedUpInRunChanged()
    {
        ProcessSkinAchievements(SkinType.Business, SkinType.Bulk, SkinType.DarkFather);
    }

    static void OnRanThroughInRowChanged()
    {
        ProcessSkinAchievements(SkinType.Rubber);
    }

    static void OnSausageTypePlayCountChanged()
    {
        ProcessSkinAchievements(SkinType.Gummy, SkinType.Acrobats, SkinType.RacketBoy);
    }

    static void OnTotalRevivalsChanged()
    {
        ProcessSkinAchievements(SkinType.Ghost, SkinType.Mummy);
    }

    static void OnPickUpTotalCountChanged()
    {
        ProcessSkinAchievements(SkinType.MrSock, SkinType.BBoy);
    }

    static void OnObstacleDeathInRowChanged()
    {
        ProcessSkinAchievements(SkinType.Guard, SkinType.CatSausage);
    }

    static void OnObstaclePassedChanged()
    {
        ProcessSkinAchievements(SkinType.Cowboy, SkinType.Viking, SkinType.SoccerKing);
    }

    static void OnScoreChanged()
    {
        ProcessSkinAchievements(SkinType.TubeMan, SkinType.Quarterdog);
    }

    static void OnTotalSausagesPlayCountChanged()
    {
        ProcessSkinAchievements(SkinType.Fitness);
    }

    static void ProcessSkinAchievements(params SkinType[] skins)
    {
        bool was_sth_reported = false;
        foreach (SkinType skin in skins)
        {
            SkinAchievement achievement = SkinAchievementData.FindAchievement(skin);
            if (achievement != null)
            {
                int current = SkinAchievementData.FindCurrentCount(skin);
                // To avoid sending events when count was the same
                current = Math.Min(current, achievement.Target);
                int last_reported = 0;
                // A skin never reported reads as 0, so a count of 0 is never sent.
                smReportedProgressions.TryGetValue(skin, out last_reported);
                if (current > last_reported)
                {
                    was_sth_reported = true;
                    LogDNA.reportAchievementProgression(
                        achievement.SkinName, achievement.Target, current
                    );
                    smReportedProgressions[skin] = current;
                }
            }
        }

        // Saved once per batch, not once per skin.
        if (was_sth_reported) SaveProgressions();
    }

    private const string REPORTED_PROGRESSIONS_KEY = "reported_progressions";

    /// <summary>
    /// Last reported count per skin, already capped at each achievement's target.
    /// </summary>
    static Dictionary<SkinType, int> smReportedProgressions = new Dictionary<SkinType, int>();

    static void LoadProgressions()
    {
        Dictionary<SkinType, int> progressions = new Dictionary<SkinType, int>();
        // Stored as alternating name and count, such as "Zombie;3;Ghost;1"; an empty preference
        // splits into a single empty string.
        string[] data = PlayerPrefs.GetString(REPORTED_PROGRESSIONS_KEY, string.Empty).Split(';');
        try {
            for (int i = 0; i < data.Length; i += 2) {
                // An unknown name, a bad number or an odd item count throws, and the catch then
                // keeps the previous dictionary, because it is replaced only after the whole loop
                // succeeds.
                progressions[SkinTypeFromSkinName(data[i])] = int.Parse(data[i + 1]);
            }
            smReportedProgressions = progressions;
        } catch (Exception) {
        }
    }

    static void SaveProgressions()
    {
        // Each entry becomes "Name;count", and the entries are joined with ';' into a flat list of
        // pairs.
        var serializationValue = string.Join(
            ";", smReportedProgressions.Select(
                x => x.Key.ToString() + ";" + x.Value.ToString()
            ).ToArray()
        );
        PlayerPrefs.SetString(REPORTED_PROGRESSIONS_KEY, serializationValue);
    }

    static SkinType SkinTypeFromSkinName(string skinName)
    {
        // Scans every SkinType value for an achievement whose SkinName equals the stored name; no
        // match throws, which the catch in LoadProgressions absorbs.
        foreach (SkinType skin in Enum.GetValues(typeof(SkinType))) {
            var achievement = SkinAchievementData.FindAchievement(skin);
            if (achievement != null && achievement.SkinName == skinName) return skin;
        }
        throw new NotImplementedException(string.Format(
            "Skin not recognized {0}", skinName
        ));
    }
}
